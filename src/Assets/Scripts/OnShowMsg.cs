/***
 * 
 *      Title：
 *        主题： 弹出提示信息控制类
 *        Description：
 *                描述：
 *        Date：2020-05-13
 *        Version：1.3
 * 
 * *****/
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// The Canvas is needed because every message is created as a child of it.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class OnShowMsg : Singleton<OnShowMsg>
{
    #region 变量
    Canvas canvas;
    public GameObject prefab;
    #endregion
    #region MonoBehaviour
    public override void Awake()
    {
        // DontDes is set false before base.Awake, so each new instance replaces the static
        // reference and is not kept across scene loads.
        DontDes = false;
        base.Awake();
        canvas = GetComponent<Canvas>();
        
    }
    #endregion
    #region 金币提示
    public void onShowMsg(string value, float delayUp = 0.5f, float delayFade = 0.7f)
    {
        // Each call makes its own copy of the prefab, so messages can overlap; SetAsLastSibling
        // draws the newest on top.
        GameObject obj = Instantiate(prefab, canvas.transform);
        obj.transform.SetAsLastSibling();
        Image image = obj.GetComponent<Image>();
        Text text = obj.GetComponentInChildren<Text>();
        text.text = value;
        image.transform.gameObject.SetActive(true);
        // The image slides 400 units down over delayUp. The text then fades 0.1 s sooner than the
        // background, so the words vanish first.
        image.transform.DOLocalMoveY(obj.transform.localPosition.y - 400, delayUp).SetEase(Ease.OutQuint).OnComplete(() =>
        {
            //淡入淡出文字
            text.DOFade(0, delayFade - 0.1f);
            //淡入淡出背景
            image.DOFade(0, delayFade);
        });
        // The object is destroyed after delayUp plus delayFade, 1.2 s with the defaults, which is
        // when the fade ends.
        StartCoroutine(onDes(obj, delayUp + delayFade));
    }
    IEnumerator onDes(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(obj);
    }
    #endregion
}
