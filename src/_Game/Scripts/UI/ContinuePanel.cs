/*
 * Offers a continue after a failed run. Init shows how many points remain to the next goal: the
 * next endless reward threshold, or the level's target score. ContinueButtonPressed resumes the
 * run only from the SDK's reward callback. NoButtonPressed requests an interstitial ad and passes
 * the run to EndGameScript's endless or defeat result. DelayToShowNo keeps the decline button
 * disabled during a three-second countdown.
 */
using System.Collections;
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;

public class ContinuePanel : RGMonoBehaviour
{
    private GameMode mode
    {
        get { return Singleton<MainScence>.Instance.gameMode; }
    }

    public EndGameScript endGameScript;

    public Button confirmButton;

    public Button noThanksButton;

    public Text endLessLeft;

    public Text levelLeft;

    public LevelProgress levelProgress;


    private void Start()
    {
        // Listeners are added once in Start, so Init can run many times without adding them again.
        confirmButton.onClick.AddListener(ContinueButtonPressed);
        noThanksButton.onClick.AddListener(NoButtonPressed);
    }

    public void Init()
    {
        Singleton<GameManager>.Instance.levelProgress.OnShow(false);
        base.gameObject.SetActive(true);
        // Only the remaining-score label for the current mode is shown.
        endLessLeft.transform.parent.gameObject.SetActive((mode == GameMode.ENDLESS) ? true : false);
        levelLeft.transform.parent.gameObject.SetActive((mode == GameMode.LEVEL) ? true : false);
        if (mode == GameMode.ENDLESS)
        {
            gameReward curReward = Singleton<GameManager>.Instance.getCurgameRewards();
            gameReward nextReward = Singleton<GameManager>.Instance.getNextgameRewards();
            if (curReward == null)
            {
                // The points still needed for the next endless reward. Once the score passes the
                // last threshold, this value is zero or negative.
                endLessLeft.text = (nextReward.rewardScores - Singleton<GameManager>.Instance.Score).ToString();
            }
            else
            {
                endLessLeft.text = (nextReward.rewardScores - Singleton<GameManager>.Instance.Score).ToString();
            }
            levelProgress.setCurCarPos(false);
        } 
        else
        {
            int left = Singleton<GameManager>.Instance.curLevelData.score - Singleton<GameManager>.Instance.Score;
            // Clamped at 0, so a score above the level target shows 0 rather than a negative
            // number.
            levelLeft.text = (left < 0 ? 0 : left).ToString();
            levelProgress.setCurCarPos(true);
        }
    }

    private void ContinueButtonPressed()
    {
        // The code in this callback runs only when the SDK invokes it, so the panel stays open
        // until then.
        Singleton<SDKManager>.Instance.OnRewardShow(delegate
            {
                StopAllCoroutines();
                base.gameObject.SetActive(false);
                endGameScript.gameObject.SetActive(false);
                Singleton<GameManager>.Instance.levelProgress.OnShow(true);
                Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.HappySuccess);
                Singleton<GameManager>.Instance.ResumeGame();
                // Marks the continue as used, so the next failure goes straight to the result
                // panel.
                Singleton<GameManager>.Instance.IsContinueUsed = true;
            });

    }

    private void NoButtonPressed()
    {
        StopAllCoroutines();
        base.gameObject.SetActive(false);
        Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        if(Singleton<MainScence>.Instance.gameMode == GameMode.ENDLESS)
        {
            endGameScript.OnGameEndlessOver();
        } 
        else
        {
            endGameScript.OnGameDefeat();
        }
    }

    public IEnumerator DelayToShowNo()
    {
        var txt = noThanksButton.GetComponent<Text>();
        yield return new WaitForEndOfFrame();
        // The decline button stays disabled while it counts 3, 2, 1 one second apart, then shows
        // its label and becomes clickable.
        noThanksButton.interactable = false;
        txt.text = "3";
        yield return new WaitForSeconds(1f);
        txt.text = "2";
        yield return new WaitForSeconds(1f);
        txt.text = "1";
        yield return new WaitForSeconds(1f);
        txt.text = "不了";
        noThanksButton.interactable = true;
    }
}
