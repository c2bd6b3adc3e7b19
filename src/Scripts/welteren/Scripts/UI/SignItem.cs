/*
 * One day cell of the sign-in reward list. Its day number comes from its position among siblings,
 * with the first child as day 1, and its reward amount is read from the "signDay" config entry for
 * that day. UpdateState shows the check mark once that day counts as claimed.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 签到奖励表项
/// </summary>
public class SignItem : MonoBehaviour
{
    public int curDay;
    public int curValue;
    public string Lable;
    public Text lableText;
    public Image checkMask;
    public Text curValueText;

    void Awake()
    {
        curDay = transform.GetSiblingIndex() + 1;
        curValue = int.Parse(Singleton<ConfigMgr>.Instance.getConfigData("signDay" + curDay ));
        curValueText.text = "x" + curValue.ToString();
        lableText.text = Lable;
    }

    /// <summary>
    /// Earlier days are always checked, the current day only when isSign is true, and later days
    /// never; for example, day 3 unsigned checks days 1 and 2.
    /// </summary>
    public void UpdateState(int curDay, bool isSign)
    {
        if (this.curDay < curDay)
        {
            checkMask.gameObject.SetActive(true);
        }
        else if (this.curDay == curDay)
        {
            checkMask.gameObject.SetActive(isSign);
        }
        else
        {
            checkMask.gameObject.SetActive(false);
        }
    }

}
