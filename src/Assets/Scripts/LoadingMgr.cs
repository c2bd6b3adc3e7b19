/***
 * 
 *      Title：
 *        主题： 游戏场景加载管理类
 *        Description：
 *                描述：
 *        Date：2020-05-13
 *        Version：1.3
 * 
 * *****/
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Tracks the current (preScene) and requested (nextScene) scene names for additive loads.
/// onloading is set when a load starts and cleared by the sceneLoaded callback.
/// </summary>
public class LoadingMgr : Singleton<LoadingMgr>
{
    #region 变量

  
    public string preScene;
    public string nextScene;
    public bool onloading;

    #endregion
    #region MonoBehaviour
    public override void Awake()
    {
        base.Awake();
        // Caps the frame rate at 60 and allows only one touch at a time.
        Application.targetFrameRate=60;
        Input.multiTouchEnabled=false;
    }
    void Start()
    {
        // Subscribed in Start and removed in OnDisable, so a disabled manager stops clearing
        // onloading.
        SceneManager.sceneLoaded += onLoadComplete;
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= onLoadComplete;
    }
    #endregion
    #region 加载场景
    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="name"></param>
    public void LoadScene(string name)
    {
        // Loads synchronously: the new scene is added, then the one in preScene is unloaded.
        onloading = true;
        nextScene = name;
        onLoadingScene();

    }
    /// <summary>
    /// 加载场景 异步加载
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public AsyncOperation LoadAsyncScene(string name)
    {
        onloading = true;
        nextScene = name;
        // preScene is set at once, so the next LoadScene unloads this scene. The operation is
        // returned so that the caller can hold its activation.
        preScene = name;
        return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
    }
    /// <summary>
    /// 加载
    /// </summary>
    void onLoadingScene()
    {
        // With a previous scene recorded, the new scene is loaded before the old one is unloaded
        // asynchronously; either way the new scene becomes preScene.
        if (preScene != "")
        {
            SceneManager.LoadScene(nextScene, LoadSceneMode.Additive);
            SceneManager.UnloadSceneAsync(preScene);
            preScene = nextScene;
        }
        else
        {
            SceneManager.LoadScene(nextScene, LoadSceneMode.Additive);
            preScene = nextScene;
        }
    }
    #endregion
    
    #region 事件

    void onLoadComplete(Scene scene, LoadSceneMode loadSceneMode)//回调事件
    {

        print(scene.name + "===>>>" + loadSceneMode.ToString());
        // Only additive loads clear onloading; a single-mode load leaves it as it was.
        if (loadSceneMode == LoadSceneMode.Additive)
        {
            onloading = false;
        }


    }
   
    #endregion
}
