/// <summary>
/// 主界面音效 (SoundMgr.audioClips 的下标)
/// </summary>
public enum SoundType
{
    BUTTON,
    REWARD,
    COMBINE
}
