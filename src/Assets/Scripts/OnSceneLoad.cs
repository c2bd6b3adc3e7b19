/***
 * 
 *      Title：
 *        主题： 进度条加载页面
 *        Description：
 *                描述：
 *        Date：2020-05-13
 *        Version：1.3
 * 
 * *****/
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
/// <summary>
/// Loads MainScene and GameScene in the background with activation held, and shows a smoothed
/// percentage and a stage label while they load.
/// </summary>
public class OnSceneLoad : MonoBehaviour
{
    #region 变量
    public Text loadingSlider;//进度条
    public Text loadingDetail;//当前加载步骤
    private AsyncOperation op;//主界面加载同步
    private AsyncOperation opGame;//游戏界面加载同步
    private float progressValue;
    private float curProgressValue;
    private bool allowLoad;
    #endregion
    #region MonoBehaviour
    void Start()
    {
        //异步加载主界面
        op = SceneManager.LoadSceneAsync("MainScene");
        // Holding activation keeps MainScene from becoming active until Update releases it.
        op.allowSceneActivation = false;
        //异步加载游戏界面
        opGame = LoadingMgr.Instance.LoadAsyncScene("GameScene");
        // GameScene is loaded additively through LoadingMgr, which also records it as preScene.
        opGame.allowSceneActivation = false;

    }
    void Update()
    {

        // progressValue runs from 0 to 200 as the sum of the two progresses times 100. While
        // activation is held, each Unity progress stops at 0.9, so the sum reaches about 180;
        // after that the value climbs by 1 each frame.
        if (progressValue < (1.8f * 100))
        {
            //加速过程 
            progressValue = (op.progress + opGame.progress) * 100;
        }
        else
        {
            progressValue += 1;
        }


        int random_value = Random.Range(1, 500);


        if (curProgressValue < progressValue)
        {
            // The displayed value chases progressValue at a random 1 to 499 units per second,
            // because the integer Random.Range excludes its maximum.
            curProgressValue += random_value * Time.deltaTime;
        }


        if (curProgressValue >= 200)
        {
            loadingSlider.text = 100.ToString("f2") + "%";
        }
        else
        {
            // Halves the 0–200 scale to a percentage, so 150 shows as "75.00%".
            loadingSlider.text = (curProgressValue / 2).ToString("f2") + "%";
        }


        // Both scenes are released once the real and displayed values pass 190, which is 95% on
        // screen.
        if (progressValue >= 190 && curProgressValue >= 190)
        {
            op.allowSceneActivation = true;
            opGame.allowSceneActivation = true;

        }


        // Stage text depends on the displayed value: up to 90 is the main screen, up to 180 is the
        // game screen, and above that is done.
        if (curProgressValue <= 90)
        {
            loadingDetail.text = "加载主界面资源...";
        }
        else if (curProgressValue >= 90 && curProgressValue <= 180)
        {
            loadingDetail.text = "加载游戏界面...";

        }
        else
        {
            loadingDetail.text = "加载完成.即将进入游戏.";
        }
    }
    #endregion
}
