/*
 * Shows the level-mode win or defeat panel, computes the coin reward, grants one diamond and
 * handles the follow-up buttons. Both panels get the same reward and level texts, but only the
 * chosen panel is scaled in. The button handlers credit value through CollectReward before leaving
 * or retrying.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class OnLevelOver : MonoBehaviour
{

    [SerializeField] private Transform defeatPanel;
    [SerializeField] private Transform winPanel;

    [SerializeField] private Text winReward;
    [SerializeField] private Text defeatReward;

    [SerializeField] private Text claimedDiamoundWin;
    [SerializeField] private Text claimedDiamoundlose;

    [SerializeField] private Text dlevelIndex;
    [SerializeField] private Text wlevelIndex;

    // 金币
    System.Numerics.BigInteger value = 100;
    public void onGameOver(bool win)
    {
       // Integer division raises the multiplier by one every ten levels. Levels 0-9 give 1 and
       // 10-19 give 2; level 25 gives 35/10 = 3, so the reward is 3 units plus 100.
       value = (Singleton<GamePref>.Instance.level+10)/10 * Singleton<CarManager>.Instance.getUnitReward(false) + 100;

        dlevelIndex.text = "第 " + Singleton<GamePref>.Instance.level + " 关";
        wlevelIndex.text = "第 " + Singleton<GamePref>.Instance.level + " 关";

        // The diamond is granted on a defeat as well as on a win.
        Singleton<GameManager>.Instance.Diamound += 1;
        Singleton<DiamoundController>.Instance.OnDioChanged();

        claimedDiamoundlose.text = "" + Singleton<GameManager>.Instance.Diamound;
        claimedDiamoundWin.text = "" + Singleton<GameManager>.Instance.Diamound;

        winReward.text = CommonConvert.StringFormat(value);
        defeatReward.text = CommonConvert.StringFormat(value);

        gameObject.SetActive(true);
        if (win)
        {
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.Victory);
             winReward.text = CommonConvert.StringFormat(value);
            winPanel.localScale = Vector2.zero;
            winPanel.gameObject.SetActive(true);
            winPanel.DOScale(Vector2.one, 0.8f).SetEase(DG.Tweening.Ease.InOutCubic).OnComplete(() =>
            {
                winPanel.localScale = Vector2.one;
                
            });

            // A win while the guid flag is set ends that flow through GuidMgr.
            if(Singleton<GamePref>.Instance.guid)
            {
                Singleton<GuidMgr>.Instance.OnGuidEnd();
            }
        }
        else
        {
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.Lose);
            defeatReward.text = CommonConvert.StringFormat(value);
            defeatPanel.localScale = Vector2.zero;
            defeatPanel.gameObject.SetActive(true);
            defeatPanel.DOScale(Vector2.one, 0.8f).SetEase(DG.Tweening.Ease.InOutCubic).OnComplete(() =>
            {
                defeatPanel.localScale = Vector2.one;
            });
        }
    }

    private void CollectReward(int mul)
    {
        Singleton<CoinController>.Instance.OnCoinChanged(value * mul);
    }

    public void OnClickHome()
    {
        // Home credits the coins and shows the main scene but loads no scene, unlike the endless
        // panel.
        CollectReward(1);
        Singleton<MainScence>.Instance.Show();
    }
    public void OnClickRetry()
    {
        // Coins are credited before the power check, so they are kept even when there is not
        // enough power.
        CollectReward(1);

       if(Singleton<PowerManager>.Instance.Power > 0)
       {
           Singleton<PowerManager>.Instance.OnPowerChanged(-1);
            Singleton<MainScence>.Instance.gameStart = true;
            Singleton<LoadingMgr>.Instance.LoadScene("GameScene");
            // Unlike the endless panel, a paid retry here also requests an interstitial ad.
            Singleton<SDKManager>.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
            Singleton<CarFactory>.Instance.UpdatePlayerCarAttribute();
       }
       else
       {
            Singleton<MainScence>.Instance.gameStart = false;
            Singleton<MainScence>.Instance.Show();
            Singleton<WindowsManager>.Instance.Show(WindowType.POWER, null);
             Singleton<OnShowMsg>.Instance.onShowMsg("体力不足", 0.5f, 0.7f);
       }
        
    }

    public void OnClickCollectX3()
    {
        // The doubled credit runs only inside the reward-ad callback. The main scene is shown
        // right after the request, without waiting for that callback.
        Singleton<SDKManager>.Instance.OnRewardShow(() =>
        {
            CollectReward(2);
        });
        Singleton<MainScence>.Instance.Show();
    }

}
