/*
 * Starts a race either by button or, when MainScence.gameStart is set, by an automatic 3-2-1
 * countdown. Each number is a one-second shrink tween whose completion shows the next number. The
 * last tween calls OnClickStart.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class OnGameStart : MonoBehaviour
{
    [SerializeField] private StartLine startLine;

    [HideInInspector] public bool isAnimating = false;

    public Text countText;

    void Start()
    {

        if (Singleton<MainScence>.Instance.gameStart)
        {
            delayToStart();
        }
    }
    public void OnClickStart()
    {
        // isAnimating is only ever set to true here, so each instance starts the game at most
        // once.
        if (isAnimating) { return; }
        isAnimating = true;
        Singleton<GameManager>.Instance.IsStartAnimationPlaying = true;
        startLine.ShowElements();
        Singleton<GameManager>.Instance.StartGame();

        ThrowLevelTips();
    }

    public void Update()
    {

    }

    private void delayToStart()
    {
        countText.text = "3";
        countText.transform.localScale = Vector2.one;
        countText.gameObject.SetActive(true);

        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.StartCount);

        // Each number is reset to full scale before it shrinks to half, and the count sound plays
        // once per number.
        countText.transform.DOScale(Vector2.one * 0.5f, 1).OnComplete(() =>
        {
            countText.text = "2";
            countText.transform.localScale = Vector2.one;
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.StartCount);
            countText.transform.DOScale(Vector2.one * 0.5f, 1).OnComplete(() =>
            {
                countText.text = "1";
                countText.transform.localScale = Vector2.one;
                Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.StartCount);
                countText.transform.DOScale(Vector2.one * 0.5f, 1).OnComplete(() =>
                {
                    countText.gameObject.SetActive(false);
                    OnClickStart();
                });
            });
        });
    }

    private void ThrowLevelTips()
    {
        // The tip is thrown only at level 10 in level mode.
        if (Singleton<GamePref>.Instance.level == 10 && Singleton<MainScence>.Instance.gameMode == GameMode.LEVEL)
        {
            Singleton<ThrowCommentHandler>.Instance.CommentThrow(ThrowComment.Tips_10Level, "");
        }
    }
}
