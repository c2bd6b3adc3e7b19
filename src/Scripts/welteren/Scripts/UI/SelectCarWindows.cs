/*
 * Lets the player pick a car from a paged list. Init gives each list image its car sprite, Show
 * refreshes the black or white tinting and the name and detail text for the centered page, and
 * OnConfirm writes the centered index back as the selected car. Cars numbered above
 * CarManager.maxId are tinted black and cannot be confirmed. Init can run twice, from Show if Show
 * comes before Start and again from Start, and each run rebuilds the image list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选车面板
/// </summary>
public class SelectCarWindows : WindowsBase
{
    public Text carName;
    public Text carDetail;
    public Text tips;
    public PageView pageView;
    public Transform content;
    private bool isInit=false;

    protected override void Start()
    {
        base.Start();
        Init();
    }
    public override void Init()
    {
        base.Init();
        gameObjects = new List<Image>();
        // Skips the first and last child of content, so list entry i-1 gets the sprite named by i
        // padded to two digits; for example, child 1 loads "01" and child 12 loads "12".
        for (int i = 1; i < content.childCount-1; i++)
        {
            Image go = content.GetChild(i).GetComponent<Image>();
            gameObjects.Add(go);
            go.overrideSprite = CommonResources.LoadSprite((i).ToString("00"),CommonResources.PathCarL);
        }

        isInit = true;
    }
    public override void Show(System.Action CallBack = null, float delay = 0.25f)
    {
        if (!isInit)
        {
            Init();
            // Centers the page on the stored selection only on a Show that runs before Init has
            // run.
            pageView.centerItemId = Singleton<MainScence>.Instance.selectedCar;
        }
        UpdateAllState();
        base.Show(CallBack, delay);
    }

    public override void OnConfirm()
    {
        Singleton<MainScence>.Instance.selectedCar = pageView.centerItemId;
        Singleton<MainScence>.Instance.UpdateCurSelectCar();
        base.OnConfirm();
    }

    private List<Image> gameObjects = new List<Image>();
    public void UpdateAllState()
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            // The list is zero-based and car numbers start at 1, so image 0 stands for car 1 and
            // turns black only when maxId is 0.
            if (i+1 > Singleton<CarManager>.Instance.maxId)
            {
                gameObjects[i].color = Color.black;
            }
            else
            {
                gameObjects[i].color = Color.white;
            }
        }
        carName.text = Singleton<CarManager>.Instance.getCarAttribute(pageView.centerItemId).carName;
        // Evaluated as (100 / DefaultMaxCarLevel) * centerItemId, so the shown bonus grows
        // linearly with the centered index.
        carDetail.text = "操控性 +" + 100 / Singleton<GamePref>.Instance.DefaultMaxCarLevel * pageView.centerItemId + "%";
        // Any centered car above maxId disables confirm and shows the tip, so an unreached car
        // can't be selected.
        if (pageView.centerItemId > Singleton<CarManager>.Instance.maxId)
        {
            confirm.interactable = false;
            tips.gameObject.SetActive(true);
        }
        else
        {
            confirm.interactable = true;
            tips.gameObject.SetActive(false);
        }
    }
}
