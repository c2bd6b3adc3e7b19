/*
 * Shop window that builds its rows once in Awake: it loads the ShopItem prefab from Resources,
 * instantiates count rows under content and binds row i to carAttributes[i]. Each Show rebinds
 * every row so prices and button states reflect the latest maxId and purchase counts. Closing
 * requests an interstitial ad once the hide animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店面板
/// </summary>
public class ShopWindows : WindowsBase
{
    /// <summary>
    /// 布局
    /// </summary>
    public ShopItem[] shopItems;
    /// <summary>
    /// 车对象
    /// </summary>
    public List<CarAttribute> carAttributes;
    /// <summary>
    /// Number of rows built; carAttributes needs at least this many entries or Init throws an index
    /// error.
    /// </summary>
    public int count = 20;

    public Transform content;

    private ShopItem shopItem;
    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    /// <summary>
    /// Skips base.Start, so only close is wired and confirm gets no listener.
    /// </summary>
    protected override void Start()
    {
        close.onClick.AddListener(() => OnClose());
    }

    public override void Init()
    {
        base.Init();
        shopItem = Resources.Load<ShopItem>("ShopItem");
        carAttributes = Singleton<CarManager>.Instance.carAttributes;
        shopItems = new ShopItem[count];
        for (int i = 0; i < count; i++)
        {
            CarAttribute carAttribute = carAttributes[i];
            ShopItem shopItem = GameObject.Instantiate(this.shopItem, content);
            // Keeps the rows in the same order as carAttributes.
            shopItem.transform.SetAsLastSibling();
            shopItem.Init(carAttribute);
            shopItems[i] = shopItem;
        }
    }

    public override void OnConfirm()
    {
        base.OnConfirm();
    }

    public override void OnClose()
    {
        Hide(() =>
        {
            SDKManager.Instance.RequestAds(AdType.ShowInterstitialAd, 1);
        }
        );
    }

    public override void Show(System.Action CallBack = null, float delay = 0.25F)
    {
        UpdateAllItemsState();
        base.Show(CallBack, delay);
    }

    private void UpdateAllItemsState()
    {
        for (int i = 0; i < shopItems.Length; i++)
        {
            shopItems[i].Init(carAttributes[i]);
        }
    }
}
