/// <summary>
/// 游戏界面音效 (SoundMgr.audioClipsGame 的下标)
/// </summary>
public enum AudioTypes
{
    RubyCollect,
    Explosion,
    LevelUp,
    HappySuccess,
    GameEnd,
    Victory,
    Lose,
    StartCount,
    RopeFling
}
