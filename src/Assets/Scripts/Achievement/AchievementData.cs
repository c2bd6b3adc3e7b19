/*
 * Drives one row of the achievement list for the AchievementType set in the inspector. Awake
 * builds the row's AchievementItem and Start wires the claim button. UpdateState asks the
 * AchievementEvent singleton to recompute completion, then draws progress, reward and the state
 * markers. Types whose enum name contains "DAY" are daily tasks: claiming only marks them claimed,
 * while other types move up one level of the same achievement.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementData : MonoBehaviour
{
    public AchievementItem item;
    
    //任务类型
    public AchievementType type;

    //金币 钻石
    public Transform rewardTypeCoin;
    public Transform rewardTypeDia;
    
    //领取按钮
    public Button claim;
    
    //达成
    public Text reachText;
    
    //领取数量
    public Text rewardTextCoin;
    public Text rewardTextDia;
    
    public Text completeText;

    //进度
    public Image progressBar
    {
        // This is looked up by child path on every access; if "progress/slider" is missing, Find
        // returns null and the GetComponent call throws.
        get { return transform.Find("progress/slider").GetComponent<Image>(); }
    }
    
    public Text progressText
    {
        get { return transform.Find("progress/Text").GetComponent<Text>(); }
    }

    //未完成
    public Image Nocomplete;
    //完成未领取
    public Image alreadyClaim;

    private void Awake()
    {
        InitItem();
    }
    
    

    private void Start()
    {
        // The "DAY" name test picks daily tasks here, in UpdateState and in
        // AchievementEvent.OnEventReport, so new enum members must follow the same naming.
        if (type.ToString().Contains("DAY"))
        {
            claim.onClick.AddListener(() =>
            {
                item.rewardAction.Invoke();
            
                item.isClaimed = true;
            
                UpdateState();
            });
        }
        else
        {
            // A non-daily claim raises the level and refreshes the item before the row is redrawn,
            // so the row reads the item after the level change.
            claim.onClick.AddListener(() =>
            {
                item.rewardAction.Invoke();

                item.level++;
                
                item.UpdateState();
            
                UpdateState();
            });
        }
        
        
        
        UpdateState();
    }

    private void InitItem()
    {
        item = new AchievementItem(type);
        item.UpdateState();
    }

    private void SetItemProgress(int count)
    {
        // The shown count is capped at the target but the fill is not: count 7 with reachCount 5
        // shows "(5/5)" and sets fillAmount 1.4, which Image clamps to 1.
        progressText.text = string.Format("({0}/{1})", Mathf.Min(count,item.reachCount), item.reachCount);
        progressBar.fillAmount = (float)count / (float)item.reachCount;
    }
    
    public void UpdateState()
    {
        // The item is rebuilt from the inspector type when it holds NO_VALUE.
        if (item.type == AchievementType.NO_VALUE)
        {
            InitItem();
        }
        
        if (type.ToString().Contains("DAY"))
        {
            //特殊统计
            if (type.ToString().Equals("DAY_7"))
            {
                // Completion is recomputed before progress is read, so isComplete below reflects
                // the current counters. DAY_7 progress is the number of daily rows already
                // complete, not a stored counter.
                Singleton<AchievementEvent>.Instance.CheckCurCompleteDay(type);
                SetItemProgress(Singleton<AchievementEvent>.Instance.getCurCompleteCount());
            }
            else
            {
                Singleton<AchievementEvent>.Instance.CheckCurCompleteDay(type);
                SetItemProgress(Singleton<AchievementEvent>.Instance.GetCurCountDay(type));
            }
        }
        else
        {
            Singleton<AchievementEvent>.Instance.CheckCurComplete(type);
            SetItemProgress(Singleton<AchievementEvent>.Instance.GetCurCount(type));
        }

        rewardTypeCoin.gameObject.SetActive(item.rewardType == AchievementRewardType.COIN);
        rewardTypeDia.gameObject.SetActive(item.rewardType == AchievementRewardType.DIAMOUND);
        
        rewardTextCoin.text = item.rewardCount;
        rewardTextDia.text = item.rewardCount;
        
        reachText.text = item.itemName;
        
        
        
        
        // A claimed row shows only the claimed marker and disables the button. If a row is claimed
        // but not complete, the code only logs an error and leaves the visuals as they were. The
        // return keeps claimed rows out of the states below.
        if (item.isClaimed)
        {
            if (item.isComplete)
            {
                alreadyClaim.gameObject.SetActive(true);
                Nocomplete.gameObject.SetActive(false);
                completeText.gameObject.SetActive(false);
                
                claim.interactable = false;
            }
            else
            {
                Debug.LogError("错误");
            }
            return;
        }
        
        // Complete and unclaimed is the only state with an active claim button.
        if (item.isComplete)
        {
            alreadyClaim.gameObject.SetActive(false);
            Nocomplete.gameObject.SetActive(false);
            completeText.gameObject.SetActive(true);
                
            claim.interactable = true;
        }
        else
        {
            alreadyClaim.gameObject.SetActive(false);
            Nocomplete.gameObject.SetActive(true);
            completeText.gameObject.SetActive(false);
                
            claim.interactable = false;
        }
        
    }
}
