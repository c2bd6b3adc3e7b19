/// <summary>
/// 回调信息类
/// </summary>
public class callBackInfo
{
    /// <summary>
    /// All three fields are plain strings, and nothing here parses them.
    /// </summary>
    public string type;
    public string param;
    public string msg;
}
