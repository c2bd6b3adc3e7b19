/*
 * Settings window with sound and vibration toggles; each option has an image pair where index 0 is
 * shown when it is on and index 1 when it is off. UpdateState syncs both pairs from SoundMgr at
 * Start. Each button flips its option through SoundMgr, then re-reads the flag to update its pair.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置面板
/// </summary>
public class SettingWindows : WindowsBase
{
    /// <summary>
    /// 背景音乐按钮
    /// </summary>
    public Button soundButton;
    /// <summary>
    /// 震动按钮
    /// </summary>
    public Button vibrateButton;
    /// <summary>
    /// 背景音乐 On/Off
    /// </summary>
    public Image[] soundOnOff;
    /// <summary>
    /// 震动 On/Off
    /// </summary>
    public Image[] vibrateOnOff;

    /// <summary>
    /// Does not call base.Start, so only close is wired here and confirm gets no listener from this
    /// class.
    /// </summary>
    protected override void Start()
    {
        UpdateState();
        close.onClick.AddListener(OnClose);

        soundButton.onClick.AddListener(() =>
        {
            SoundMgr.Instance.OnSoundChange(true);
            bool on = SoundMgr.Instance.soundIsON;
            soundOnOff[0].gameObject.SetActive(on);
            soundOnOff[1].gameObject.SetActive(!on);
        });

        vibrateButton.onClick.AddListener(() =>
        {
            SoundMgr.Instance.OnVibrateChange(true);
            bool on = SoundMgr.Instance.vibrateIsON;
            vibrateOnOff[0].gameObject.SetActive(on);
            vibrateOnOff[1].gameObject.SetActive(!on);
      
        });
    }
    /// <summary>
    /// Requests an interstitial ad before base.OnClose starts the hide animation.
    /// </summary>
    public override void OnClose()
    {
        SDKManager.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        base.OnClose();
    }

    private void UpdateState()
    {
        bool soundON = SoundMgr.Instance.soundIsON;
        soundOnOff[0].gameObject.SetActive(soundON);
        soundOnOff[1].gameObject.SetActive(!soundON);
        bool vibrateON = SoundMgr.Instance.vibrateIsON;
        vibrateOnOff[0].gameObject.SetActive(vibrateON);
        vibrateOnOff[1].gameObject.SetActive(!vibrateON);
    }
}
