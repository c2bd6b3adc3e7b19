/*
 * Drives a progress bar with a car marker that eases toward a target fraction. setCurCarPos
 * computes the fraction and the marker's target x. It measures against the level's target score,
 * or between the current and next endless reward thresholds. Update then moves the marker and the
 * fill toward those targets each frame. ResetCarPos snaps the marker back to the start and zeroes
 * the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgress : MonoBehaviour
{
    public Image carEnd;

    public Image carStart;

    public Image car;

    public Image progressImage;

    public Image giftStart;

    public Image giftEnd;

    public Text startText;
    public Text endText;

    // 进度
    private float value;

    // 小车位置
    private float carValue;

    void Start()
    {
        ResetCarPos();
    }


    public void setCurCarPos(bool isLevel)
    {
        if (isLevel)
        {
            // Max(1, ...) stops a zero target score from dividing by zero. A score of 30 out of
            // 120 gives 0.25; with start x -200 and end x 200, the target x is -100.
            float levelP = Singleton<GameManager>.Instance.Score / Mathf.Max(1f, (float)Singleton<GameManager>.Instance.curLevelData.score);
            var carP_x = carStart.transform.localPosition.x;

            var carP_val_x = (carEnd.transform.localPosition.x - carP_x) * levelP;
            carValue = carP_x + carP_val_x;
            value = levelP;


            // Level mode hides the gift icons and labels, but the labels are still filled with the
            // current and next level numbers.
            giftStart.gameObject.SetActive(false);
            giftEnd.gameObject.SetActive(false);
            startText.text = Singleton<GamePref>.Instance.level.ToString();
            endText.text = (Singleton<GamePref>.Instance.level + 1).ToString();

            startText.gameObject.SetActive(false);
            endText.gameObject.SetActive(false);
        }
        else
        {
            gameReward gt = Singleton<GameManager>.Instance.getCurgameRewards();
            gameReward gtNext = Singleton<GameManager>.Instance.getNextgameRewards();


            // No threshold has been reached yet, so progress runs from 0 up to the next threshold.
            if (gt == null)
            {
                float endlessP = Singleton<GameManager>.Instance.Score / (float)gtNext.rewardScores;

                // At exactly zero the marker jumps back to the start instead of easing backwards
                // across the bar.
                if (endlessP == 0)
                {
                    ResetCarPos();
                }

                var carP_x = carStart.transform.localPosition.x;

                var carP_val_x = (carEnd.transform.localPosition.x - carP_x) * endlessP;
                carValue = carP_x + carP_val_x;
                value = endlessP;


                startText.text = "0";
                endText.text = gtNext.rewardScores.ToString();
            }
            else
            {

                // Progress within the current segment: thresholds 100 and 300 with a score of 150
                // give 0.25.
                float endlessP = (Singleton<GameManager>.Instance.Score - gt.rewardScores) / (float)(gtNext.rewardScores - gt.rewardScores);
                
                if (endlessP == 0)
                {
                    ResetCarPos();
                }

                var carP_x = carStart.transform.localPosition.x;
                var carP_val_x = (carEnd.transform.localPosition.x - carP_x) * endlessP;
                carValue = carP_x + carP_val_x;
                value = endlessP;


                startText.text = gt.rewardScores.ToString();
                endText.text = gtNext.rewardScores.ToString();
                
            }

            giftStart.gameObject.SetActive(true);
            giftEnd.gameObject.SetActive(true);
            
            startText.gameObject.SetActive(true);
            endText.gameObject.SetActive(true);
        }

    }

    public void OnShow(bool show)
    {
        gameObject.SetActive(show);
    }
    private void ResetCarPos()
    {
        car.transform.localPosition = carStart.transform.localPosition;
        carValue = carStart.transform.localPosition.x;
        value = 0;
    }
    void Update()
    {
        // A lerp factor of deltaTime*5 closes part of the remaining gap each frame, so the
        // movement slows as it nears the target.
        car.transform.localPosition = Vector2.Lerp(car.transform.localPosition, new Vector2(carValue, car.transform.localPosition.y), Time.deltaTime * 5);
        progressImage.fillAmount = Mathf.Lerp(progressImage.fillAmount, value, Time.deltaTime * 5);
    }
}
