/*
 * Runs the shop window. Each time it is shown, it fills the bottle list from BottlesSettings,
 * shows the gem count, sets up the random-unlock button and rebuilds the model of the current
 * bottle. A click on a list entry either selects an unlocked bottle, unlocks it outright, or
 * requests a rewarded video through the Android activity. The shared type field records which
 * request was sent, so that videoCallBack can pay out. Each change to unlocks, gems or the current
 * bottle is saved to GameData and then pushed back into the list panel with UpdateBottle.
 */
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;



public class ShopScreen : WindowUI 
{
    [SerializeField]
    private RectTransform smallBackTransform = null;
    [SerializeField]
    private Transform currentBottleRoot = null;
    [SerializeField]
    private Button unlockRandomButton = null;
    [SerializeField]
    private GameObject unlockRandomButtonDisable = null;
    [SerializeField]
    private DOTweenAnimation unlockRandomButtonTween = null;
    [SerializeField]
    private Button giftAdsButton = null;
    [SerializeField]
    private GameObject giftAdsButtonDisable = null;
    [SerializeField]
    private Text diamondsValueText = null;
    [SerializeField]
    private DynamicBuyItemsListPanel dynamicBuyItemsListPanel = null;
    [SerializeField]
    private GameObject buyItemPrefab = null;
    [SerializeField]
    private BottlesSettings bottlesSettings = null;
    [SerializeField]
    private FlyingsGems flyingGems = null;

    /// <summary>
    /// The model spawned for the current bottle. UpdateCurrentBottleModel destroys it before
    /// spawning the next one, so at most one exists at a time.
    /// </summary>
    private GameObject currentBottleModel = null;
    /// <summary>
    /// Subscribes to gem changes so that the counter and the random-unlock button update while the
    /// shop exists.
    /// </summary>
    protected override void OnAwake()
    {
        GameData.Instance.OnChangeGems += OnChangeGems;

        Debug.Log("商店onawake==");
    }
    /// <summary>
    /// The gift button appears only while the currency group is in view and AdsController reports a
    /// loaded rewarded ad.
    /// </summary>
    private void OnRewardedLoaded()
    {
        giftAdsButton.gameObject.SetActive(dynamicBuyItemsListPanel.currentBottleGroupType == EBottleGroupType.ForCurrency && AdsController.Instance.IsRewardedLoaded);
    }

    protected override void OnStart()
    {
        // When the list panel scrolls between groups, it reports the group now in view to
        // ScrollerScrolledCallback.
        dynamicBuyItemsListPanel.onScrolled = ScrollerScrolledCallback;
        Debug.Log("商店OnStart==");
    }

    /// <summary>
    /// The passed amount is ignored and the text is re-read from GameData.Instance.Gems. The unlock
    /// button is then re-evaluated, because its state depends on that total.
    /// </summary>
    private void OnChangeGems(int gems)
    {
        diamondsValueText.text = GameData.Instance.Gems.ToString();
        CheckUnlockRandomButtonState();
    }

    private void CheckUnlockRandomButtonState()
    {
        print("shop_ CheckUnlockRandomButtonState========================");
        // Both conditions must hold: enough gems for Constants.SHP_MONEY_FOR_RANDOM_UNLOCK, and a
        // bottle the panel can still pick. If either fails, the disabled overlay is shown.
        if(GameData.Instance.Gems >= Constants.SHP_MONEY_FOR_RANDOM_UNLOCK && dynamicBuyItemsListPanel.CanGetRandomBottleForUnlock())
        {
            unlockRandomButton.interactable = true;
            unlockRandomButtonDisable.SetActive(false);
            unlockRandomButtonTween.DOPlay();
        }
        else
        {
            unlockRandomButton.interactable = false;
            unlockRandomButtonDisable.SetActive(true);
            // Rewinding before pausing returns the highlight tween to its first frame, so a
            // disabled button is not left mid-animation.
            unlockRandomButtonTween.DORewind();
            unlockRandomButtonTween.DOPause();
        }
    }

    /// <summary>
    /// Overrides without calling the base method, so the inspector showBegin event of WindowUI is
    /// not invoked for this screen.
    /// </summary>
    protected override void OnShowBegin()
    {
        // An exception while filling the window is logged, and leaves the later steps unrun without
        // stopping Show.
        try
        {
            print("shop_OnShowBegin========================");
            diamondsValueText.text = GameData.Instance.Gems.ToString();
            FillBuyScrollList();
            CheckUnlockRandomButtonState();
            UpdateCurrentBottleModel();
            giftAdsButton.gameObject.SetActive(dynamicBuyItemsListPanel.currentBottleGroupType == EBottleGroupType.ForCurrency && AdsController.Instance.IsRewardedLoaded);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }


    /// <summary>
    /// Which rewarded-video request was sent last: "1" for the gem gift, "2" for an ads bottle.
    /// videoCallBack reads this value instead of its own argument.
    /// </summary>
    private string type;
    public void OnGiftAdsBtnClick()
    {
        print("ShopScreen_OnGiftAdsBtnClick==================");
        type = "1";
        // Goes through Java's UnityPlayer class to the running activity and calls its
        // showRewardVideo method, passing this object's name.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showRewardVideo", transform.name);
    }

    public void OnUnlockRandomBtnClick()
    {
        print("shop_OnUnlockRandomBtnClick========================");
        // Gems are not checked here, since the button is only interactable when
        // CheckUnlockRandomButtonState found enough. None means there is no bottle to unlock, and
        // nothing changes.
        EBottleType randomBottleType = dynamicBuyItemsListPanel.GetRandomBottleForUnlock();
        if(randomBottleType != EBottleType.None)
        {
            // The bottle is unlocked and paid for before a single Save, so both changes are stored
            // together. UpdateBottle then redraws only that entry.
            GameData.Instance.SetIsUnlockedBottle(randomBottleType, true);
            GameData.Instance.DeductGems(Constants.SHP_MONEY_FOR_RANDOM_UNLOCK);
            GameData.Instance.Save();
            dynamicBuyItemsListPanel.UpdateBottle(randomBottleType);
        }
    }

    public void OnCloseBtnClick()
    {
        GoBack();
    }

    /// <summary>
    /// Splits bottleList into the currency and ads groups by groupType, while premium bottles come
    /// from their own list. Entries with any other groupType end up in neither list.
    /// </summary>
    private void FillBuyScrollList()
    {
        print("shop_FillBuyScrollList========================");
        List<BottleData> currencyGroup = bottlesSettings.bottleList.FindAll(x => x.groupType == EBottleGroupType.ForCurrency);
        List<BottleData> adsGroup = bottlesSettings.bottleList.FindAll(x => x.groupType == EBottleGroupType.ForAds);
        dynamicBuyItemsListPanel.UpdateList(currencyGroup, adsGroup, bottlesSettings.premiumBottleList);


        // Assigned with = on every fill, so it replaces any earlier handler instead of stacking a
        // second one.
        dynamicBuyItemsListPanel.onBottleClick = OnBottleClick;
    }

    /// <summary>
    /// The random-unlock button exists only for the currency group, but the gift button is made
    /// visible whatever the group or the ad state.
    /// </summary>
    private void ScrollerScrolledCallback(EBottleGroupType bottleGroupType)
    {
        unlockRandomButton.gameObject.SetActive(bottleGroupType == EBottleGroupType.ForCurrency);
        giftAdsButton.gameObject.SetActive(true);
        if (bottleGroupType == EBottleGroupType.ForCurrency)
        {
            CheckUnlockRandomButtonState();
        }
    }

    /// <summary>
    /// Three outcomes: an unlocked bottle becomes current; a locked Instagram bottle is unlocked
    /// for free; a locked ads bottle requests a video and counts one view. Any other locked bottle
    /// does nothing here.
    /// </summary>
    private void OnBottleClick(BottleData bottleData)
    {
        print("shop_OnBottleClick========================");
        if (GameData.Instance.IsBottleUnlocked(bottleData.bottleType))
        {
            if (GameData.Instance.CurrentBottle != bottleData.bottleType)
            {
                // The old type is kept so that both its entry and the new one are redrawn.
                // Clicking the bottle already in use changes nothing.
                EBottleType oldBottleType = GameData.Instance.CurrentBottle;
                GameData.Instance.CurrentBottle = bottleData.bottleType;
                GameData.Instance.Save();
                dynamicBuyItemsListPanel.UpdateBottle(oldBottleType);
                dynamicBuyItemsListPanel.UpdateBottle(bottleData.bottleType);
                UpdateCurrentBottleModel();
            }
        }
        else
        {
            if (bottleData.isInstagram)
            {
                GameData.Instance.SetIsUnlockedBottle(bottleData.bottleType, true);
                GameData.Instance.Save();
                dynamicBuyItemsListPanel.UpdateBottle(bottleData.bottleType);
                return;
            }
            if (bottleData.groupType == EBottleGroupType.ForAds)
            {
                // The view count rises as soon as the video is requested, not when videoCallBack
                // arrives. Once the returned count reaches Constants.SHP_ADS_COUNT_FOR_UNLOCK, the
                // bottle unlocks.
                type = "2";
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("showRewardVideo", transform.name);

                if (GameData.Instance.IncreaseShowedAdsBottle(bottleData.bottleType) >= Constants.SHP_ADS_COUNT_FOR_UNLOCK)
                {
                    GameData.Instance.SetIsUnlockedBottle(bottleData.bottleType, true);
                }
                // Saved whether or not the bottle unlocked, so partial view counts persist.
                GameData.Instance.Save();
                dynamicBuyItemsListPanel.UpdateBottle(bottleData.bottleType);
            }
        }
    }

    /// <summary>
    /// The old model is destroyed first. The prefab of GameData's current bottle is then spawned
    /// under currentBottleRoot at its local origin and moved to the UI layer. If GetBottleData
    /// finds nothing, no model is shown.
    /// </summary>
    private void UpdateCurrentBottleModel()
    {
        if (currentBottleModel != null)
        {
            Destroy(currentBottleModel);
            currentBottleModel = null;
        }
        BottleData data = bottlesSettings.GetBottleData(GameData.Instance.CurrentBottle);
        if (data != null)
        {
            currentBottleModel = Instantiate(data.bottlePrefab, currentBottleRoot, false);
            currentBottleModel.transform.localPosition = Vector3.zero;
            SetLayerRecursively(currentBottleModel, LayerMask.NameToLayer("UI"));
        }
    }

    /// <summary>
    /// GetComponentsInChildren with true includes inactive children and go itself, so every object
    /// in the hierarchy receives the layer.
    /// </summary>
    private void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layerNumber;
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
    /// Walks this window's children and logs the text of those named Title, Text or text.
    /// </summary>
    public void change()
    {
        Debug.Log("商店start=" + "");
        Transform[] transforms = GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("商店主页=" + transforms[i].name + "=i=" + i);
            if (transforms[i].name == "Title")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
            if (transforms[i].name == "Text")
            {

                Debug.Log(transforms[i].GetComponent<Text>().text);
                if (transforms[i].name == "BOTTLES")
                {
                    transforms[i].GetComponent<Text>().text = "BOTTLES";
                }
                if (transforms[i].name.StartsWith("RANDOM"))
                {
                    transforms[i].GetComponent<Text>().text = "RANDOM";
                }
            }
            if (transforms[i].name == "text")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }

            if (transforms[4].name == "RANDOM UNLOCK")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }


        }
    }
    /// <summary>
    /// The argument is overwritten with the stored type, so the payout follows the last request
    /// made. "1" adds 100 gems, hides the gift button and plays the flying-gems effect. "2" and any
    /// other value fall to default and do nothing.
    /// </summary>
    public void videoCallBack(string code)
    {
        code = type;
        switch (code)
        {
            case "1"://奖励“宝石”
                GameData.Instance.AddGems(100);
                giftAdsButton.gameObject.SetActive(false);
                flyingGems.Show();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Like OnAwake, but it also subscribes OnRewardedLoaded to AdsController's loaded event.
    /// </summary>
    private void yuanlaideOnAwake()
    {
        GameData.Instance.OnChangeGems += OnChangeGems;

        AdsController.Instance.OnRewardedLoaded += OnRewardedLoaded;
        Debug.Log("商店onawake==");
    }

    // Update is called once per frame
    void Update()
    {

    }
    private void yuanlaideOnShowBegin()
    {
        print("shop_OnShowBegin========================");
        diamondsValueText.text = GameData.Instance.Gems.ToString();
        FillBuyScrollList();
        CheckUnlockRandomButtonState();
        UpdateCurrentBottleModel();
        giftAdsButton.gameObject.SetActive(dynamicBuyItemsListPanel.currentBottleGroupType == EBottleGroupType.ForCurrency && AdsController.Instance.IsRewardedLoaded);
    }
    private void yuanlaideFillBuyScrollList()
    {
        print("shop_FillBuyScrollList========================");
        List<BottleData> currencyGroup = bottlesSettings.bottleList.FindAll(x => x.groupType == EBottleGroupType.ForCurrency);
        List<BottleData> adsGroup = bottlesSettings.bottleList.FindAll(x => x.groupType == EBottleGroupType.ForAds);
        dynamicBuyItemsListPanel.UpdateList(currencyGroup, adsGroup, bottlesSettings.premiumBottleList);


        dynamicBuyItemsListPanel.onBottleClick = OnBottleClick;
    }

    /// <summary>
    /// Unlike ScrollerScrolledCallback, this shows the gift button only for the currency group, and
    /// only while a rewarded ad is loaded.
    /// </summary>
    private void yuanlaideScrollerScrolledCallback(EBottleGroupType bottleGroupType)
    {
        unlockRandomButton.gameObject.SetActive(bottleGroupType == EBottleGroupType.ForCurrency);
        giftAdsButton.gameObject.SetActive(bottleGroupType == EBottleGroupType.ForCurrency && AdsController.Instance.IsRewardedLoaded);
        if (bottleGroupType == EBottleGroupType.ForCurrency)
        {
            CheckUnlockRandomButtonState();
        }
    }
}
