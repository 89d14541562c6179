/*
 * Shows the shop's bottles as horizontally snapping pages in an EnhancedScroller, each page a
 * DynamicBuyGroupListData drawn by a recycled DynamicBuyGroupListView. UpdateList rebuilds the
 * pages and reloads the scroller, which then calls back GetNumberOfCells, GetCellViewSize and
 * GetCellView. When the scroller snaps, ScrollerSnappedDelegate stores the page's index and group
 * type, refreshes the page dots and title, and raises onScrolled. currentCellIndsex is shared
 * state: the dots and the random-unlock queries all read the page it points at, so UpdateList has
 * to run before those queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class DynamicBuyItemsListPanel : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField] private Image  listTitleImage;
    [SerializeField] private Text   listTitleText;
    [SerializeField] protected EnhancedScroller scroller;
    [SerializeField] protected DynamicBuyGroupListView itemPrefab;
    [SerializeField] private List<Image> scrollPageDots;
    [SerializeField] private List<ScrollTitleData> titlesData;

    public Action<BottleData> onBottleClick;

    public EBottleGroupType currentBottleGroupType          = EBottleGroupType.ForCurrency;
    public Action<EBottleGroupType> onScrolled;
    /// <summary>
    /// Pages in display order; the scroller's data index is an index into this list.
    /// </summary>
    protected List<DynamicBuyGroupListData> curItemsData    = new List<DynamicBuyGroupListData>();
    private int currentCellIndsex                           = 0;
    /// <summary>
    /// 500 holds only until Awake replaces it with the prefab's width.
    /// </summary>
    private float cellSize = 500f;

    private void Awake()
    {
        // Every page is as wide as the cell prefab's RectTransform, and GetCellViewSize returns
        // this same value for each cell.
        cellSize = itemPrefab.GetComponent<RectTransform>().rect.width;
    }

    private void Start()
    {
        scroller.Delegate           = this;
        scroller.scrollerSnapped    += ScrollerSnappedDelegate;

        UpdatePageDots();
    }

    private void Update()
    {    
        // Each frame hides the objects named Dot3 and Dot4; when one is missing, Find yields null,
        // SetActive throws and the empty catch swallows it, so a missing Dot3 also leaves Dot4
        // untouched.
        try
        {
            GameObject.Find("Dot3").SetActive(false);
            GameObject.Find("Dot4").SetActive(false);
        }catch(Exception e){}
    }

    /// <summary>
    /// Picks uniformly among the current page's bottles that are still locked and are not Instagram
    /// ones. Random.Range with ints excludes the upper bound, so with 3 candidates rnd is 0, 1 or
    /// 2.
    /// </summary>
    public EBottleType GetRandomBottleForUnlock()
    {
        DynamicBuyGroupListData currentGroup = curItemsData[currentCellIndsex];
        List<BottleData> temp = new List<BottleData>();
        foreach (var bottleData in currentGroup.BottleDataList)
        {
            if(!GameData.Instance.IsBottleUnlocked(bottleData.bottleType) && !bottleData.isInstagram)
                temp.Add(bottleData);
        }
        // None means no candidate, since every bottle on the page is unlocked or is an
        // Instagram one.
        if(temp.Count == 0)
            return EBottleType.None;

        int rnd = UnityEngine.Random.Range(0, temp.Count);
        return temp[rnd].bottleType;
    }

    /// <summary>
    /// Counts the same candidates as GetRandomBottleForUnlock but also requires the current page to
    /// be a ForCurrency group; true when at least one candidate exists.
    /// </summary>
    public bool CanGetRandomBottleForUnlock()
    {
        DynamicBuyGroupListData currentGroup = curItemsData[currentCellIndsex];

        if(currentGroup.bottleGroupType != EBottleGroupType.ForCurrency)
            return false;

        int cnt = 0;
        foreach (var bottleData in currentGroup.BottleDataList)
        {
            if(!GameData.Instance.IsBottleUnlocked(bottleData.bottleType) && !bottleData.isInstagram)
                cnt++;
        }

        return cnt > 0;
    }
    
    /// <summary>
    /// Every page refreshes the given bottle, whether or not that page is on screen.
    /// </summary>
    public void UpdateBottle(EBottleType bottleType)
    {
        foreach (var group in curItemsData)
        {
            group.Refresh(bottleType);
        }
    }

    public void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex, EnhancedScrollerCellView cellView)
    {
        DynamicBuyGroupListView dbglv       = cellView as DynamicBuyGroupListView;
        currentBottleGroupType              = dbglv.BuyGroupListData.bottleGroupType;
        // The cell's own cellIndex, not the dataIndex argument, becomes the current page index.
        currentCellIndsex                   = cellView.cellIndex;

        UpdatePageDots();
        UpdateTitle(dbglv.BuyGroupListData.bottleGroupType);

        if (onScrolled != null)
            onScrolled(dbglv.BuyGroupListData.bottleGroupType);
    }

    public void UpdateList(List<BottleData> forCurrencyBottleDataList, List<BottleData> forAdsBottleDataList, List<BottleData> premiumBottleDataList)
    {
        curItemsData.Clear();

        DynamicBuyGroupListData data = new DynamicBuyGroupListData();
        data.bottleGroupType = EBottleGroupType.ForCurrency;
        // Builds exactly two ForCurrency pages of nine bottles, from entries 0–8 and 9–17, so
        // forCurrencyBottleDataList needs at least 18 entries or GetRange throws
        // ArgumentException.
        data.BottleDataList = forCurrencyBottleDataList.GetRange(0, 9);
        curItemsData.Add(data);
            
        data = new DynamicBuyGroupListData();
        data.bottleGroupType = EBottleGroupType.ForCurrency;
        data.BottleDataList = forCurrencyBottleDataList.GetRange(9, 9);
        curItemsData.Add(data);

        // Makes the scroller re-query the cell count, sizes and views from the freshly built
        // curItemsData.
        scroller.ReloadData();

        // for premus
        if(GameData.Instance.IsNeedShowShopVip)
        {
            // The flag is cleared and saved before the jump, so only the first UpdateList after it
            // is set opens on the last page; later calls take the regular path.
            GameData.Instance.IsNeedShowShopVip = false;
            GameData.Instance.Save();

            // Started by name, so the coroutine method must keep the name AfterStart.
            StartCoroutine("AfterStart");
            return;
        }

        // else for regular
        currentCellIndsex = 0;
        // Regular path: the first page is current, its dot is lit, and the ForCurrency title and
        // event are issued.
        UpdatePageDots();
        UpdateTitle(EBottleGroupType.ForCurrency);
        currentBottleGroupType = EBottleGroupType.ForCurrency;

        if (onScrolled != null) 
            onScrolled(EBottleGroupType.ForCurrency);
    }

    private IEnumerator AfterStart()
    {
        // Waiting two end-of-frames gives the reloaded scroller time to lay out its cells before
        // jumping.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // The two 0.5 offsets align the centre of the last page with the centre of the viewport.
        scroller.JumpToDataIndex(curItemsData.Count - 1, 0.5f, 0.5f);
        currentCellIndsex = curItemsData.Count - 1;
        // The last built page's dot is lit.
        UpdatePageDots();
        UpdateTitle(EBottleGroupType.Premium);

        if (onScrolled != null) 
            onScrolled(EBottleGroupType.Premium);
    }

    private void UpdatePageDots()
    {
        // Dot i is lit when i equals the current page index: with index 1, dot 1 gets alpha 1 and
        // every other dot 0.35, keeping their RGB. An index past the last dot leaves all of them
        // dimmed.
        for (int i = 0; i < scrollPageDots.Count; i++)
        {
            var curColor = scrollPageDots[i].color;

            if(currentCellIndsex == i)
            {
                curColor.a = 1f;
                scrollPageDots[i].color = curColor;
            }
            else
            {
                curColor.a = 0.35f;
                scrollPageDots[i].color = curColor;
            }
        }
    }

    private void UpdateTitle(EBottleGroupType bottleGroupType)
    {
        // titlesData needs an entry for every group type passed in; Find returns null when nothing
        // matches, and the colour reads would then throw.
        ScrollTitleData data = titlesData.Find(x => x.bottleGroupType == bottleGroupType);

        listTitleImage.color = data.color;
        listTitleText.color  = data.textColor;
        
        // Only these two titleStr values change the text, the second mapping to a longer label;
        // any other entry recolours the title but keeps the text already shown.
        if(data.titleStr == "UNLOCK FOR GEMS")
        {
            listTitleText.text = "UNLOCK FOR GEMS";
        } 
        if(data.titleStr == "WATCH VIDEOS")
        {
            listTitleText.text = "WATCH TWO VIDEOS";
        } 
        Debug.Log("UpdateTitle=文本=" + listTitleText.text) ;
    }

    private void OnBottleClick(BottleData bottleData)
    {
        Debug.Log("[DynamicBuyItemsListPanel::OnBottleClick] " + bottleData.bottleType.ToString()+" "+bottleData.groupType.ToString());

        if (onBottleClick != null)
            onBottleClick(bottleData);
    }

    #region EnhancedScroller Handler

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Reuses a recycled view of the prefab when one is available, binds it to this page's data
        // and sets its click handler by assignment, so a recycled view never keeps an older
        // subscriber.
        DynamicBuyGroupListView cellView    = scroller.GetCellView(this.itemPrefab) as DynamicBuyGroupListView;
        cellView.name                       = "Cell " + dataIndex;
        cellView.UpdateByData(curItemsData[dataIndex]);
        cellView.onBottleClick              = this.OnBottleClick;

        return cellView;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return cellSize;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return curItemsData.Count;
    }

    #endregion

    /// <summary>
    /// One Inspector entry per group type, looked up by bottleGroupType in UpdateTitle.
    /// </summary>
    [Serializable]
    private class ScrollTitleData
    {
        public string   titleStr;
        public Color      color;
        public Color    textColor;
        public EBottleGroupType bottleGroupType;
    }
}
