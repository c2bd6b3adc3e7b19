/*
 * Shows the end-of-run panels. GameManager calls one entry method, which activates this object and
 * shows the continue, endless game-over or level result panel. The result entries also hide the
 * level progress bar and count toward a full-screen ad shown every third time.
 */
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class EndGameScript : RGMonoBehaviour
{
    public levelData data
    {
        get
        {
            return Singleton<ConfigMgr>.Instance.levelDatas[Singleton<GamePref>.Instance.level - 1];
        }
    }

    [SerializeField] private ContinuePanel continuePanel;

    [SerializeField] private OnEndlessOver endlessOverPanel;

    [SerializeField] private OnLevelOver levelOverPanel;

    private static int TimeCount = 0;

    public void OnContinue()
    {
        continuePanel.Init();
        gameObject.SetActive(true);
        // The coroutine runs on this object, and StartCoroutine needs an active object, so the
        // object is activated first.
        StartCoroutine(continuePanel.DelayToShowNo());
    }

    public void OnGameEndlessOver()
    {

        ShowEndGameAD();
        gameObject.SetActive(true);
        endlessOverPanel.onGameOver(Singleton<GameManager>.Instance.Score, CarUserDataManager.Instance.HighScore);
        Singleton<GameManager>.Instance.levelProgress.OnShow(false);
    }

    public void OnGameWin()
    {
        ShowEndGameAD();
        gameObject.SetActive(true);
        levelOverPanel.onGameOver(true);
        // A win adds one to the saved level.
        GameManager.OnLevelChanged(true);
        Singleton<GameManager>.Instance.levelProgress.OnShow(false);
    }

    public void OnGameDefeat()
    {
        ShowEndGameAD();
        gameObject.SetActive(true);
        levelOverPanel.onGameOver(false);
        Singleton<GameManager>.Instance.levelProgress.OnShow(false);
    }

    private void ShowEndGameAD()
    {
        // TimeCount is static and scene loads do not reset it, so an ad is requested on the 3rd,
        // 6th, 9th and later calls. The channel check chooses between a full-screen video request
        // and a reward show with an empty callback.
        if (++TimeCount % 3 != 0) return;
        if(Singleton<SDKManager>.Instance.channel != "233")
        {
            Singleton<SDKManager>.Instance.RequestAds(AdType.ShowFullScreenVideo, 1001);
        } 
        else
        {
            Singleton<SDKManager>.Instance.OnRewardShow(delegate {});
        }
    }
}
