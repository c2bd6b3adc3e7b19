/*
 * Drives one board slot. A slot is empty at level 0 or below, holds a car at level 1 or above, or
 * hides its level inside a gift box until tapped. Every change goes through OnItemStateChanged and
 * UpdateState, which redraw the slot and write level and box flag back through CarManager.
 * Dragging lifts the car image under CarManager's transform and tracks the pointer. On release,
 * the hit object decides what happens: sell or ask to trash, select the car, merge equal levels
 * into the next level, swap with another slot, or snap back. Merges and sales report achievement
 * events, and guide mode advances GuidMgr steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class CarItem : MonoBehaviour ,IBeginDragHandler,IDragHandler, IEndDragHandler
{
    [HideInInspector]
    public int     id;

    [HideInInspector]
    public int     curLevel;
    
    [HideInInspector]
    public bool    isBox;

    #region 静态数据
    Image back;

    Image curCarImage;

    Image curCarOnDrag;

    Text  curLevelText;

    Text  coinAddText;

    Button giftBoxButton;

    /// <summary>
    /// Rest position of the gift box, used to animate drops and openings relative to it.
    /// </summary>
    Vector3 giftBoxButtonStartPos;
    #endregion

    #region 属性区
    Transform firstParent => this.transform;

    /// <summary>
    /// Slots are direct children of CarManager, so a dragged image parented here draws above every
    /// slot.
    /// </summary>
    Transform lastParent => Singleton<CarManager>.Instance.transform;

    public CarAttribute carAttribute
    {
        get
        {
            if(curLevel <= 0)  return null;

            return Singleton<CarManager>.Instance.getCarAttribute(curLevel);
        }
    }

    #endregion

    void Awake () 
    {
        back = transform.Find("back").GetComponent<Image>();

        curCarImage = transform.Find("car").GetComponent<Image>();

        curCarOnDrag = transform.Find("carOnDrag").GetComponent<Image>();

        curLevelText = transform.Find("levelback").GetComponentInChildren<Text>();

        coinAddText = transform.Find("coinAdd").GetComponent<Text>();

        giftBoxButton = transform.Find("GiftBox").GetComponent<Button>();

        giftBoxButtonStartPos = giftBoxButton.transform.localPosition;

        giftBoxButton.onClick.AddListener(()=>
        {
            Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.BUTTON);

            // Disabled at once so a second tap cannot start another opening during the tween.
            giftBoxButton.interactable = false;

            giftBoxButton.transform.DOLocalMoveY(giftBoxButtonStartPos.y + 100, 0.3f).SetEase(Ease.InOutQuad).
            OnComplete(() => 
            {
                // Opening keeps the level the box already held and only clears the box flag.
                OnItemStateChanged(curLevel, false);//只会回调一次

                OnCarAppear();
            });

            giftBoxButton.GetComponent<Image>().DOFade(0, 0.3f).SetEase(Ease.InOutQuad);
        });
    }

    public void Init(int id,int level,bool isBox)
    {   
        this.id     = id;

        curLevel    = level;

        this.isBox  = isBox;

        // Goes through the common path so the new state is also redrawn and saved.
        OnItemStateChanged(level,this.isBox);
    }
        
    private void OnItemStateChanged(int level,bool isBox)
    {
        curLevel    = level;

        this.isBox  = isBox;

        UpdateState();
    }

    private void UpdateState()
    {
        if(isBox)
        {
            giftBoxButton.gameObject.SetActive(true);

            curCarImage.gameObject.SetActive(false);

            curCarOnDrag.gameObject.SetActive(false);

            curLevelText.transform.parent.gameObject.SetActive(false);
        }
        else
        {   
            if(curLevel > 0)
            {
                giftBoxButton.gameObject.SetActive(false);

                curCarImage.gameObject.SetActive(true);

                curCarOnDrag.gameObject.SetActive(false);
                
                curLevelText.text = curLevel.ToString();

                curLevelText.transform.parent.gameObject.SetActive(true);

                curCarOnDrag.overrideSprite = CommonResources.LoadSprite(curLevel.ToString("00"),CommonResources.PathCarL);

                curCarImage.overrideSprite = CommonResources.LoadSprite(curLevel.ToString("00"),CommonResources.PathCarL);

                curCarImage.transform.SetAsLastSibling();

                coinAddText.transform.SetAsLastSibling();

                // Clears any earlier repeating coin tick; without it each redraw would add another
                // timer. Box and empty slots keep old timers, but UpdateCoinText returns early for
                // them.
                CancelInvoke();

                // Interval is unitRewardTime divided by the speed multiplier: "4" at speed 2 pays
                // every 2 seconds after a 1-second start delay.
                InvokeRepeating("UpdateCoinText",1f,float.Parse(carAttribute.unitRewardTime, System.Globalization.CultureInfo.InvariantCulture) / Singleton<CarManager>.Instance.curSpeed);//先等1s,使得场景先显示、稳定
            }
            else
            {
                giftBoxButton.gameObject.SetActive(false);

                curCarOnDrag.gameObject.SetActive(false);

                curCarImage.gameObject.SetActive(false);

                curLevelText.transform.parent.gameObject.SetActive(false);
            }
        }

        // Every state change is saved here, so callers don't need to persist level or box flag
        // separately.
        Singleton<CarManager>.Instance.setItemLevel(id,curLevel);

        Singleton<CarManager>.Instance.setItemIsBox(id,isBox);
    }

    private void UpdateCoinText()
    {   
        if(curLevel <= 0 || isBox)  return ;

        string allValue   = carAttribute.unitRewardCount;

        coinAddText.text  = "+ " + CommonConvert.StringFormat(allValue);

        // The string overload adds the coins without playing the reward sound, which would
        // otherwise fire on every tick of every car.
        Singleton<CoinController>.Instance.OnCoinChanged(allValue);

        coinAddText.color = Color.white;

        // Text is reset to the slot centre and full opacity before each new float-and-fade, so
        // ticks don't build on a half-finished tween.
        coinAddText.transform.localPosition = Vector2.zero;

        coinAddText.gameObject.SetActive(true);

        float disY = coinAddText.transform.localPosition.y;

        coinAddText.DOFade(0,2f).SetEase(Ease.InQuint).OnComplete(()=>
        {
            coinAddText.color = Color.white;
        });

        coinAddText.transform.DOLocalMoveY(disY + 80,2f).SetEase(Ease.OutQuint).OnComplete(()=>
        {
            coinAddText.gameObject.SetActive(false);
        });
    }

    private void OnCarAppear()
    {
        curCarImage.GetComponent<Animator>().Play("onCarAppear", 0);
    }

    /// <summary>
    /// 出生后
    /// </summary>
    public void OnCreatItem(int level,bool isBox = false,bool isDrop = false)
    {
        if(isBox && isDrop) //新的礼物盒：掉落
        {   
            Singleton<CarManager>.Instance.setItemLevel(id,level);

            OnItemStateChanged(level,true);

            //动画

            giftBoxButton.GetComponent<Image>().color = Color.white;

            // A dropped box starts 200 units above rest and stays untappable until it lands.
            giftBoxButton.transform.localPosition = giftBoxButtonStartPos + new Vector3(0,200);

            giftBoxButton.interactable = false;

            giftBoxButton.gameObject.SetActive(true);

            giftBoxButton.transform.DOLocalMoveY(giftBoxButtonStartPos.y,0.3f).SetEase(Ease.InCirc).OnComplete(()=>
            {
                giftBoxButton.interactable = true;
            });
        }
        else if(isBox && !isDrop) //旧的礼物盒
        {
            Singleton<CarManager>.Instance.setItemLevel(id,level);

            OnItemStateChanged(level,true);

            giftBoxButton.GetComponent<Image>().color = Color.white;

            giftBoxButton.transform.localPosition = giftBoxButtonStartPos;

            giftBoxButton.interactable = true;

            giftBoxButton.gameObject.SetActive(true);
        }
        else//小车随机
        {
            Singleton<CarManager>.Instance.setItemLevel(id,level);

            OnItemStateChanged(level,false);

            OnCarAppear();
        }
    }

    #region 拖拽相关
    public void OnBeginDrag(PointerEventData eventData)
    {
        if(curLevel <= 0 || isBox) return ;

        // Reparenting lets the image move freely over other slots; UpdateItemStateOnEndDrag puts
        // it back.
        curCarImage.transform.parent = lastParent;//挂载，移动，销毁 操作

        curCarImage.transform.SetAsLastSibling();

        // Also shows the drag image left in the slot and makes matching slots pulse.
        UpdateSameItemBackState(true);

        Vector3 worldPos;

        RectTransform rect= curCarImage.transform.GetComponent<RectTransform>();

        if(RectTransformUtility.ScreenPointToWorldPointInRectangle(rect,eventData.position,eventData.pressEventCamera,out worldPos))
        {
            // Moves only part of the way toward the pointer: at 60 fps the factor is about 0.08.
            rect.position = Vector2.Lerp(rect.position,worldPos,Time.deltaTime * 5);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(curLevel <= 0 || isBox) return ;

        Vector3 worldPos;

        RectTransform rect= curCarImage.transform.GetComponent<RectTransform>();

        if(RectTransformUtility.ScreenPointToWorldPointInRectangle(rect,eventData.position,eventData.pressEventCamera,out worldPos))
        {
            // Faster follow while dragging: at 60 fps about a third of the remaining distance per
            // event.
            rect.position = Vector2.Lerp(rect.position,worldPos,Time.deltaTime * 20);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    { 
        if(curLevel <= 0 || isBox) return ;

        UpdateSameItemBackState(false);

        // The object under the pointer picks the outcome; nothing hit, or this slot again, returns
        // the car.
        var obj = eventData.pointerCurrentRaycast.gameObject;

        if(obj == null)
        {
            UpdateItemStateOnEndDrag();         
            
            return ;
        }

        if(obj.GetComponentInParent<CarItem>() == this)
        {
            UpdateItemStateOnEndDrag();         
            
            return ;
        }

        if(obj.tag.Equals("Trash"))
        {
            var compareId = Singleton<CarManager>.Instance.maxCoinBuyId;

            // High levels need confirmation: with maxId 8 the threshold is 4, so level 5 opens the
            // trash window and level 3 is sold at once.
            if(curLevel >= compareId)
            {
                UpdateItemStateOnEndDrag();         

                // While the window is open, the slot shows the drag image in place of the car.
                curCarImage.gameObject.SetActive(false);//暂时隐藏图片
                
                curCarOnDrag.gameObject.SetActive(true);

                Singleton<WindowsManager>.Instance.GetWindow(WindowType.TRASH).Init(this);
                
                Singleton<WindowsManager>.Instance.Show(WindowType.TRASH,null);

                return ; 
            }

            // Sold directly for priceSaleCoin; the sound plays here because the string overload is
            // silent.
            Singleton<CoinController>.Instance.OnCoinChanged(carAttribute.priceSaleCoin);

            Singleton<OnShowMsg>.Instance.onShowMsg("金币 +" + CommonConvert.StringFormat(carAttribute.priceSaleCoin),0.5f,0.7f);

            Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.REWARD);

            OnSaleCallBack(true);

            return ; 
        }

        if(obj.tag.Equals("SelectCar"))
        {
            Singleton<MainScence>.Instance.selectedCar = curLevel;

            Singleton<MainScence>.Instance.UpdateCurSelectCar();

            UpdateItemStateOnEndDrag();         

            if(Singleton<GamePref>.Instance.guid)
            {
                Singleton<GuidMgr>.Instance.OnChangeToGuid4();
            }

            return ;
        }
        
        if(obj.GetComponent<CarItem>() || obj.GetComponentInParent<CarItem>())
        {
            var hitComponent       = obj.GetComponent<CarItem>();

            var hitComponetInParent= obj.GetComponentInParent<CarItem>();

            var hitItem            = hitComponent == null ? hitComponetInParent : hitComponent;

            // A gift box can't take part in a merge or swap.
            if(hitItem.isBox)
            {
                UpdateItemStateOnEndDrag();   
                
                return ;
            }

            if(hitItem.curLevel == curLevel)//合成
            {   
                // A car at the top level can't merge, so it returns with a message.
                if(curLevel == Singleton<GamePref>.Instance.DefaultMaxCarLevel)
                {
                    UpdateItemStateOnEndDrag();   

                    Singleton<OnShowMsg>.Instance.onShowMsg("当前已是最大等级",0.5f,0.7f);

                    return ;
                }

                // OnCombined runs up to its first yield before ShowCombineSpark starts, so the
                // target's level is already raised when the spark begins.
                StartCoroutine(OnCombined(hitItem));

                StartCoroutine(ShowCombineSpark(hitItem));

                Singleton<SoundMgr>.Instance.OverridePlayOneShot(SoundType.COMBINE);

                Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.COMBINE);

                Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_3);
            }
            else//交换
            {
                var tempLevel = hitItem.curLevel;

                // Swap: both slots are saved as opened cars, since the target is known not to be a
                // box here.
                hitItem.curLevel = curLevel;
                curLevel = tempLevel;

                hitItem.OnItemStateChanged(hitItem.curLevel,false);
                OnItemStateChanged(curLevel,false);

                Singleton<CarManager>.Instance.setItemLevel(id                ,curLevel);
                Singleton<CarManager>.Instance.setItemLevel(hitItem.id        ,hitItem.curLevel);  

                UpdateItemStateOnEndDrag();            
            }
        }
        else
        {
            UpdateItemStateOnEndDrag();         
        }
    }

    private void UpdateSameItemBackState(bool value)
    {
        curCarOnDrag.gameObject.SetActive(value);

        var sameLevelList = Singleton<CarManager>.Instance.findSameLevelCarItems(this);

        // Boxes of the same level are skipped so they don't pulse.
        for(int i = 0; i < sameLevelList.Count; i++)
        {
            if(!sameLevelList[i].isBox)
            {
                sameLevelList[i].back.GetComponent<Animator>().SetBool("breath", value);
            }
        }
    }

    private void UpdateItemStateOnEndDrag()
    {   
        curCarOnDrag.gameObject.SetActive(false);

        curCarImage.transform.parent      = firstParent;

        curCarImage.transform.localPosition = Vector2.zero;

        curCarImage.transform.SetAsLastSibling();

        // Keeps the coin text drawn above the car image.
        coinAddText.transform.SetAsLastSibling();
    }

    #endregion

    /// <summary>
    /// 合并初始化相关状态
    /// </summary>
    IEnumerator OnCombined(CarItem hitItem)
    {   
        // The target gains one level and the dragged slot becomes empty; both are redrawn and
        // saved.
        hitItem.curLevel ++;

        curLevel = 0;

        hitItem.OnItemStateChanged(hitItem.curLevel,false);
        OnItemStateChanged(curLevel,false);

        Singleton<CarManager>.Instance.setItemLevel(id                ,curLevel);
        Singleton<CarManager>.Instance.setItemLevel(hitItem.id        ,hitItem.curLevel);  
        
        UpdateItemStateOnEndDrag();    

        // For example, two level-5 cars merged while maxId is 5 give level 6 and set maxId to 6.
        if(hitItem.curLevel > Singleton<CarManager>.Instance.maxId)//解锁新车
        {
            Singleton<CarManager>.Instance.maxId = hitItem.curLevel;

            if(Singleton<GamePref>.Instance.guid)
            {
                // In guide mode the unlock is saved, but selection and the new-car window are
                // skipped.
                yield break;
            }

            // Waits for the merge effects before changing the selection and opening the window.
            yield return new WaitForSeconds(0.5f);

            Singleton<MainScence>.Instance.selectedCar = Singleton<CarManager>.Instance.maxId;

            Singleton<MainScence>.Instance.UpdateCurSelectCar();

            Singleton<MainScence>.Instance.UpdateMainBuyButton();

            Singleton<WindowsManager>.Instance.GetWindow(WindowType.NEW_CAR).Init(hitItem);

            Singleton<WindowsManager>.Instance.Show(WindowType.NEW_CAR,null);
        }
    }

    /// <summary>
    /// 消耗金币后
    /// </summary>
    public void OnSaleCallBack(bool value)
    {
        if(value)
        {
            // Selling empties the slot. With false, the car stays and is only redrawn and returned
            // to its slot.
            curLevel = 0;//删除

            Singleton<CarManager>.Instance.setItemLevel(id,curLevel);

            //特效
            Singleton<MainScence>.Instance.onTrash.transform.Find("car_onTrash").GetComponentInChildren<ParticleSystem>().Play();

            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.SALE);

            Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_2);
        }

        OnItemStateChanged(curLevel,false);

        UpdateItemStateOnEndDrag();
    } 

    #region 动画事件
    /// <summary>
    /// 显示合成特效，此时不能显示小车，合成特效停止后再显示
    /// </summary>
    IEnumerator ShowCombineSpark(CarItem hitItem)
    {   
        // The target's car stays hidden while the spark plays, then reappears after 0.2 seconds.
        hitItem.curCarImage.gameObject.SetActive(false);
        
        var spark = Instantiate(Singleton<CarManager>.Instance.onCombineSpark,Singleton<CarManager>.Instance.transform);

        // Slots and the spark share CarManager as parent, so copying localPosition places it over
        // the target.
        spark.transform.localPosition = hitItem.transform.localPosition;

        spark.transform.SetAsLastSibling();

        // Passes the level before the merge, at least 1: merging into level 6 passes 5.
        spark.onCombine(hitItem.curLevel - 1 > 0 ? hitItem.curLevel-1 : 1);

        yield return new WaitForSeconds(0.2f);

        hitItem.curCarImage.gameObject.SetActive(true);

        hitItem.OnCarAppear();

        if(Singleton<GamePref>.Instance.guid)
        {
            Singleton<GuidMgr>.Instance.OnChangeToGuid3();
        }
    }
    #endregion
}
