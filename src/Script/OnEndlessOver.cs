/*
 * Shows the endless-mode result panel, credits its rewards and handles the player's next choice.
 * onGameOver computes the coin value, grants one diamond and pops the panel in. The button
 * handlers credit the coins through CollectReward, then go home or retry.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class OnEndlessOver : MonoBehaviour
{

    [SerializeField] private Text rewardText;
    [SerializeField] private Text cur;
    [SerializeField] private Text best;

    [SerializeField] private Text claimedDiamound;

    // 金币
    System.Numerics.BigInteger value;

    public void onGameOver(int score, int bestscore)
    {

        gameReward gt = Singleton<GameManager>.Instance.getCurgameRewards();
        // If no reward threshold has been reached, the reward is the base 100 coins. Otherwise it
        // is the threshold's multiplier times the unit reward, plus 100.
        if (gt == null)
        {
            value = 100;
        }
        else
        {
            value = gt.rewardCoinMuls * Singleton<CarManager>.Instance.getUnitReward(false) + 100;
        }

        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.Victory);
        cur.text = "当前:" + score;
        best.text = "最好:" + bestscore;

        Singleton<GameManager>.Instance.Diamound += 1;

        Singleton<DiamoundController>.Instance.OnDioChanged();

        claimedDiamound.text = ""+ Singleton<GameManager>.Instance.Diamound;

        rewardText.text = CommonConvert.StringFormat(value);
        // Starting from zero scale lets the 0.8 s tween grow the panel in, and the completion
        // callback pins the final scale.
        transform.localScale = Vector2.zero;
        gameObject.SetActive(true);
        transform.DOScale(Vector2.one, 0.8f).SetEase(DG.Tweening.Ease.InOutCubic).OnComplete(() =>
        {
            transform.localScale = Vector2.one;
        });
    }

    private void CollectReward(int mul)
    {
        Singleton<CoinController>.Instance.OnCoinChanged(value * mul);
    }


    public void OnClickHome()
    {
        CollectReward(1);
        Singleton<MainScence>.Instance.Show();
        Singleton<LoadingMgr>.Instance.LoadScene("GameScene");
    }
    public void OnClickRetry()
    {
        // Coins are credited before the power check, so both branches keep them.
        CollectReward(1);
        if (Singleton<PowerManager>.Instance.Power > 0)
        {
            Singleton<PowerManager>.Instance.OnPowerChanged(-1);
            // Setting gameStart to true makes OnGameStart run its countdown when the reloaded
            // scene starts.
            Singleton<MainScence>.Instance.gameStart = true;
            Singleton<LoadingMgr>.Instance.LoadScene("GameScene");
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
}
