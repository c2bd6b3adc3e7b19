/*
 * Base for every popup window. Awake finds the parent WindowsManager and the children named "mask"
 * and "bg", which each window prefab needs, and Start wires close and confirm to the virtual
 * OnClose and OnConfirm. Show brings the window to the front and tweens bg's scale from zero to
 * one while fading the mask in to 0.7 alpha. Hide reverses both and deactivates the object when
 * the scale tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BigInteger = System.Numerics.BigInteger;

/// <summary>
/// 所有UI界面的基类
/// </summary>
public class WindowsBase : MonoBehaviour
{
    /// <summary>
    /// UI父节点逻辑类
    /// </summary>
    protected WindowsManager windowsManager;
    /// <summary>
    /// UI类型
    /// </summary>
    public WindowType windowType;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button close;
    /// <summary>
    /// 确认按钮
    /// </summary>
    public Button confirm;

    /// <summary>
    /// UI遮罩
    /// </summary>
    private Image mask;
    /// <summary>
    /// UI缩放背景
    /// </summary>
    private Transform windowbg;
    /// <summary>
    /// 动画函数类型
    /// </summary>
    public Ease EaseType = Ease.OutQuad;
    /// <summary>
    /// 正在隐藏(隐藏动画未结束)
    /// </summary>
    private bool hiding;

    protected virtual void Awake()
    {
        windowsManager = transform.GetComponentInParent<WindowsManager>();
        mask = transform.Find("mask").GetComponent<Image>();
        windowbg = transform.Find("bg");
    }
    protected virtual void Start()
    {
        AddListener(close, OnClose);
        AddListener(confirm, OnConfirm);
    }

    private void AddListener(Button button, UnityEngine.Events.UnityAction unityAction)
    {
        // Throws if the button field is left unassigned.
        button.onClick.AddListener(unityAction);
    }

    /// <summary>
    /// All three Init overloads do nothing here; a window overrides the one that matches the data
    /// it needs.
    /// </summary>
    public virtual void Init() { }
    public virtual void Init(CarItem item) { }
    public virtual void Init(BigInteger value) { }

    public virtual void OnClose()
    {
        Hide();
    }
    public virtual void OnConfirm()
    {
        Hide();
    }

    public virtual void Show(System.Action CallBack = null, float delay = 0.25F)
    {
        // Clears hiding so a window that was hidden before can be hidden again.
        hiding = false;
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        windowbg.localScale = Vector2.zero;
        // CallBack fires when the scale-in finishes, after delay seconds.
        windowbg.DOScale(Vector2.one, delay).SetEase(EaseType).OnComplete(()=> { if (CallBack != null) CallBack(); });//背景缩放
        mask.color = new Color(0, 0, 0, 0);//遮罩渐隐渐显
        mask.DOFade(0.7f, delay).SetEase(EaseType);
    }

    public virtual void Hide(System.Action CallBack = null, float delay = 0.25F)
    {
        // hiding stays true until the next Show, so any later Hide, including one called from a
        // hide callback, returns without running its CallBack.
        if (hiding) return;//隐藏中再次点击不重复回调
        hiding = true;
        // The object is deactivated before CallBack runs.
        windowbg.DOScale(Vector2.zero, delay).SetEase(EaseType).OnComplete(() => { gameObject.SetActive(false);if (CallBack != null) CallBack(); });
        mask.DOFade(0f, delay).SetEase(EaseType);
    }
}
