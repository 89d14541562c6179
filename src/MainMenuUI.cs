using System;
using UnityEngine;
using UnityEngine.UI;

#if UNITY_IOS || UNITY_ANDROID
using UnityEngine.SceneManagement;
#endif

public class MainMenuUI : WindowUI {

	[SerializeField] private RectTransform topPanelRectTr;
    [SerializeField] private GameObject noAdsBtnRoot;
    [SerializeField] private GameObject vipBtnRoot;
    [SerializeField] private GameObject vipCheckmarkRoot;
	[SerializeField] private Text diamondsValueText;
	[SerializeField] private SettingsPanel settingsPanel;
	[SerializeField] private IAPSettings iapSettings;
	[SerializeField] private BottlesSettings bottlesSettings;
	[SerializeField] private GameObject enoughMoneyIconRoot;
	[SerializeField] private Image soundIcon;
	[SerializeField] private Sprite soundOnSprite;
	[SerializeField] private Sprite soundOffSprite;
	[SerializeField] private Image vibroIcon;
	[SerializeField] private Sprite vibroOnSprite;
	[SerializeField] private Sprite vibroOffSprite;
	[SerializeField] private GameObject vipModeDisabledBtn;
    [SerializeField] private GameObject vipModeEnabledBtn;
    private string dateTime;

    protected override void OnAwake() {
		GameData.Instance.OnChangeGems += OnChangeGems;
        if(UIManager.Instance.IsNarrowScreen)
        {
            Vector3 pos = topPanelRectTr.anchoredPosition;
            pos.y = -160f;
            topPanelRectTr.anchoredPosition = pos;

        }
	}

	protected override void OnStart() {
		
#if UNITY_EDITOR
		RuntimePlatform platform = RuntimePlatform.WindowsEditor;
#else
		RuntimePlatform platform = Application.platform;
#endif

		print ("MainMenuUI_Start=============================================================");
		GameData.Instance.OnDisableAds += OnDisableAds;
		GameData.Instance.OnChangeVip += OnChangeVip;

			Transform[] transforms = transform.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++)
		{
			Debug.Log("MainMenuUI=主页="+transforms[i].name+"=i="+i);
			if (transforms[i].name=="Title")
			{

				Debug.Log(transforms[i].GetComponent<Text>().text);
			}
			if (transforms[i].name=="Text")
			{

				Debug.Log(transforms[i].GetComponent<Text>().text);

			}
			if (transforms[i].name=="text")
			{

				Debug.Log(transforms[i].GetComponent<Text>().text);

			}
		}
    	if(!PlayerPrefs.HasKey("loadUrltime"))
			{
				 dateTime = Convert.ToInt64((DateTime.Now.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, 0).Ticks) / 10000).ToString();
				new WWW("https://cs.game-backend.example/redpackluckydraw_create?nickname="+dateTime+"&gender=1&avatarUrl=wwww&account="+dateTime+"&userid="+dateTime+"&openid=www&gameid=113");

				PlayerPrefs.SetString("loadUrltime",dateTime);
			}
                  
                   
	}

	private  void Update ()
{
}
 
	public void OnPlayClick() {
		GameManager.Instance.StartGame();
	}

	public void OnShopBtnClick() {
		gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg","100");
		Debug.Log("[MainMenuUI::OnShopBtnClick]");
		UIManager.ShowScreen(EScreenType.ShopScreen);
	}

	public void OnNoAdsBtnClick() {
		Debug.Log("[MainMenuUI::OnNoAdsBtnClick]");
		UIManager.ShowWaitingScreen();
		IAPManager.Instance.BuyProduct(iapSettings.GetBuyItemData(EBuyItemType.RemoveAds), OnNoAdsBuyCallback);
	}

	public void OnVipBtnClick() {
		Debug.Log("[MainMenuUI::OnVipBtnClick]");
		UIManager.ShowScreen(EScreenType.VipScreen);
	}

	public void OnSettingsBtnClick() {
		Debug.Log("[MainMenuUI::OnSettingsBtnClick]");
		settingsPanel.ChangeSate();
	}

	public void OnSoundBtnClick() {
		Debug.Log("[MainMenuUI::OnSoundBtnClick]");
		GameData.Instance.SoundIsOn = !GameData.Instance.SoundIsOn;
		GameData.Instance.Save();
		UpdateSoundButton();
	}

	public void OnVibroBtnClick() {
		Debug.Log("[MainMenuUI::OnVibroBtnClick]");
		GameData.Instance.vibroIsOn = !GameData.Instance.vibroIsOn;
		GameData.Instance.Save();
		UpdateVibroButton();
	}

	public void OnRestorePutchaseBtnClick() {
		Debug.Log("[MainMenuUI::OnRestorePutchaseBtnClick]");
		IAPManager.Instance.RestorePurchases();
	}

	public void OnVipModeBtnClick() {
		GameData.Instance.VipModeEnabled = !GameData.Instance.VipModeEnabled;
		GameData.Instance.Save();
		UpdateVipModeButton();
	}

	private void OnNoAdsBuyCallback(bool isSuccess) {
		UIManager.HideWaitingScreen();
	}

	private void OnChangeGems(int gems) {
		diamondsValueText.text = GameData.Instance.Gems.ToString();
		CheckStateEnaughMoneyIcon();
	}

	private void CheckStateEnaughMoneyIcon() {
		bool enaughtMoneyForRandomUnlock = GameData.Instance.Gems >= Constants.SHP_MONEY_FOR_RANDOM_UNLOCK;
		bool allBottlesForMoneyUnlocked = bottlesSettings.IsAllBottleForMoneyUnlocked();
		bool needShowMessage = (enaughtMoneyForRandomUnlock && !allBottlesForMoneyUnlocked) || GameData.Instance.IsNeedShowShopVip;
		enoughMoneyIconRoot.SetActive(needShowMessage);
	}

	private void UpdateSoundButton() {
		if (GameData.Instance.SoundIsOn) {
			soundIcon.sprite = soundOnSprite;
		}else {
			soundIcon.sprite = soundOffSprite;
		}
	}

	private void UpdateVibroButton() {
		if (GameData.Instance.vibroIsOn) {
			vibroIcon.sprite = vibroOnSprite;
		}else {
			vibroIcon.sprite = vibroOffSprite;
		}
	}

	private void OnDisableAds() {
		UpdateNoAdsBtn();
	}

	private void OnChangeVip(bool isVip) {
		CheckStateVipButton();
		UpdateVipModeButton();
        UpdateNoAdsBtn();
	}

	private void CheckStateVipButton() {
		if (!GameSettings.Instance.VipReminderEnabled) {
			vipBtnRoot.SetActive(false);
			vipCheckmarkRoot.SetActive(false);
            return;
		}

  if (GameData.Instance.IsVip) {
			vipCheckmarkRoot.SetActive(false);
			vipBtnRoot.SetActive(false);
		}else {
			vipCheckmarkRoot.SetActive(false);
			vipBtnRoot.SetActive(false);
		}
	}

	protected override void OnShowBegin() {
		settingsPanel.ForceHide();

		UpdateNoAdsBtn();
		UpdateSoundButton();
		UpdateVibroButton();
		UpdateVipModeButton();
		diamondsValueText.text = GameData.Instance.Gems.ToString();
		CheckStateEnaughMoneyIcon();
		CheckStateVipButton();
	}

	private void UpdateVipModeButton() {
		if (GameData.Instance.IsVip) {
			vipModeDisabledBtn.SetActive(false);
			vipModeEnabledBtn.SetActive(false);
        }else {
			vipModeDisabledBtn.SetActive(false);
			vipModeEnabledBtn.SetActive(false);
		}
	}

	private void UpdateNoAdsBtn() {
          noAdsBtnRoot.SetActive(false);
	}
}
