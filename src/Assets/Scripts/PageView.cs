/***
 * 
 *      Title：
 *        主题： 翻页滚动视图
 *        Description：
 *                描述：
 *        Date：2020-05-13
 *        Version：1.3
 * 
 * *****/
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
//该脚本要求依赖于ScrollRect脚本
[RequireComponent(typeof(UnityEngine.UI.ScrollRect))]
public class PageView : MonoBehaviour, IDragHandler, IEndDragHandler {

    #region 变量
    //item距离
    float itemDis = 20;
    //item宽度
    float itemWidth = 300;
    //物体向中心赶去的偏移量 最小值
    [Header("the offset allowed after end drag")]
    public float offsetAllow;
    //物体向中心赶去的速度
    [Header("the speed of roll to center")]
    public float onCenterSpeed;
    //滚动区域
    ScrollRect scrollRect;
    //显示区域宽度
    float rectWidth;
    //每个页面的中心坐标
    public List<float> contentItemPos;
    //中心物体的坐标
    float centerItemPos;
    //选择第几个页面
    public int centerItemId = 1;
    /// <summary>
    /// After the content snaps to a page, its UpdateAllState is called.
    /// </summary>
    public SelectCarWindows selectCarWindows;
    //是否开始拖拽
    bool isStartDrag = false;
    //是否结束拖拽
    bool isEndDrag = false;
    /// <summary>
    /// Reads the ScrollRect's content, so it is only valid once Start has fetched scrollRect.
    /// </summary>
    Transform content
    {
        get
        {
            return scrollRect.content;
        }
    }
    #endregion
    #region MonoBehaviour
    // Use this for initialization
    protected void Start () {
		scrollRect = GetComponent<ScrollRect> ();
		rectWidth = content.GetComponent<RectTransform>().rect.width;
		Init ();
	}
#endregion
    #region 方法
    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Init()
    {
        //计算每个页面的中心位置
        contentItemPos = new List<float>();
        // Stores childCount-2 page positions, starting at -100 and 320 apart. With 5 children, i
        // runs 1 to 3, giving -100, -420 and -740. The 1-based selectedCar from MainScence then
        // picks the starting position.
        for (int i = 1; (i+1) < content.childCount; i++)
        {
            contentItemPos.Add((-100) - (i - 1) * (itemWidth + itemDis));
        }
        //默认显示当前选中的车辆
        content.localPosition = new Vector2(contentItemPos[Singleton<MainScence>.Instance.selectedCar - 1], content.localPosition.y);
    }
	// Update is called once per frame
	void Update () {
       
        // Snapping runs only after a drag has ended, and stops once the content is within
        // offsetAllow of the target.
        if (isEndDrag)
        {
            onContentUpdate();
        }
    }
#endregion
    #region 事件
    public void OnDrag(PointerEventData eventData)
    {
        // A new drag cancels any snap in progress, so the scroll view follows the finger.
        isStartDrag  =true;
        isEndDrag = false;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        float dis = 0;
        // This local shadows the itemDis field and holds the smallest distance found so far.
        float itemDis = 100000.0f;
        int index = -1;
        //根据坐标判断在哪一个页面
        for (int i = 0; i < contentItemPos.Count; i++)
        {
            dis = Mathf.Abs(contentItemPos[i] - content.localPosition.x);
            // Using <= means a tie goes to the later page.
            if (dis <= itemDis)
            {
                itemDis = dis;
                index = i;
            }
        }
        // centerItemId is 1-based: x = -400 is nearest -420 (index 1), so the id is 2. An empty
        // contentItemPos leaves index at -1, and the lookup below throws.
        centerItemId = index + 1;
        centerItemPos = contentItemPos[index];
        isEndDrag = true;
    }
  /// <summary>
  /// 回缩
  /// </summary>
    void onContentUpdate()
    {
        // Lerp moves a deltaTime*onCenterSpeed share of the remaining gap each frame. With speed
        // 10 at 60 fps, that is about a sixth of the gap, so motion slows as it nears the page.
        float x = Mathf.Lerp(content.localPosition.x, centerItemPos, Time.deltaTime * onCenterSpeed);
        content.localPosition = new Vector2(x, content.localPosition.y);
        if (Mathf.Abs(content.localPosition.x - centerItemPos) <= offsetAllow)
        {
            isEndDrag = false;
            isStartDrag = false;
            // The window is refreshed once per snap, after the flags are cleared.
            selectCarWindows.UpdateAllState();
            return;
        }
    }
    #endregion
}
