/// <summary>
/// Comments the ThrowCommentHandler can throw.
/// </summary>
public enum ThrowComment
{
    Perfect,
    Tips_10Level
}
