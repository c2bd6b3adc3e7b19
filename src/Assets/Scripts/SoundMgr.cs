/***
 * 
 *      Title：
 *        主题： 声音管理类
 *        Description：
 *                描述：
 *        Date：2020-05-13
 *        Version：1.3
 * 
 * *****/
using UnityEngine;

/// <summary>
/// Plays background music and sound effects through three AudioSources. The sound and vibration
/// flags are stored in GamePref rather than here.
/// </summary>
public class SoundMgr : Singleton<SoundMgr>
{
    #region 变量
    /// <summary>
    /// bg plays the looping music, playoneShot plays menu and game effects, and playoneShotTire
    /// plays only tire sounds, so the tire sounds can be stopped on their own.
    /// </summary>
    public AudioSource bg, playoneShot, playoneShotTire;//音效
    public AudioClip[] audioClips,audioClipsGame,audioClipsTire;//音效片段
    public AudioClip mainbg, gamebg;//背景声音
    /// <summary>
    /// There is no local copy: reads and writes go through GamePref, so the setting is saved with
    /// the player's data.
    /// </summary>
    public bool soundIsON//游戏声音开关
    {
        get { return Singleton<GamePref>.Instance.sound; }
        set { Singleton<GamePref>.Instance.sound = value; }
    }
    public bool vibrateIsON//游戏震动开关
    {
        get { return Singleton<GamePref>.Instance.vibrate; }
        set { Singleton<GamePref>.Instance.vibrate = value; }
    }
    #endregion
    #region MonoBehaviour
    private void Start()
    {
        // Passing false applies the stored settings without flipping them.
        OnSoundChange(false);//始化声音开关
        OnVibrateChange(false);//初始化震动开关
    }
    #endregion
    #region 背景音乐
    /// <summary>
    /// 背景(开启或者关闭)
    /// </summary>
    /// <param name="change"></param>
    public void OnSoundChange(bool change = true)
    {
        if (change)
        {
            soundIsON = !soundIsON;
        }
        // Muting all three sources silences music and effects together, while clips keep playing
        // muted.
        bg.mute = !soundIsON;
        playoneShot.mute = !soundIsON;
        playoneShotTire.mute = !soundIsON;
    }
    /// <summary>
    /// 震动(开启或者关闭)
    /// </summary>
    /// <param name="change"></param>
    public void OnVibrateChange(bool change = true)
    {
        if (change)
        {
            // Only the flag changes; this class triggers no vibration.
            vibrateIsON = !vibrateIsON;
        }
    }
    /// <summary>
    /// 播放音效SoundType
    /// </summary>
    /// <param name="type"></param>
    public void OverridePlayOneShot(SoundType type)
    {
        // The enum value is used as an array index, so audioClips must be in the same order as
        // SoundType, and AudioTypes indexes audioClipsGame the same way.
        playoneShot.PlayOneShot(audioClips[(int)type]);
    }
    public void OverridePlayOneShot(AudioTypes type)
    {
        playoneShot.PlayOneShot(audioClipsGame[(int)type]);
    }
    /// <summary>
    /// 播放音车轮摩擦声
    /// </summary>
    public void OverridePlayOneShot()
    {
        // The integer Random.Range excludes 9, so the index is 0 to 8 and audioClipsTire needs at
        // least nine clips.
        int i = Random.Range(0, 9);
        playoneShotTire.PlayOneShot(audioClipsTire[i]);
    }
    public void onStopTire()
    {
        playoneShotTire.Stop();
    }
    public void onStop()
    {
        playoneShot.Stop();
    }
    /// <summary>
    /// 切换背景
    /// </summary>
    /// <param name="main"></param>
    public void ChangeBg(bool main)
    {
        // Swaps the clip and restarts bg, so music always begins from the start after a switch.
        bg.clip = main ? mainbg : gamebg;
        bg.Play();
    }
    #endregion
}
