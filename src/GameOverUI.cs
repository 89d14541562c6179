using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class GameOverUI : WindowUI, IPointerClickHandler {

	public static GameOverUI Instance { get; private set; }

	[SerializeField] private Animator fadeAnimator;
	[SerializeField] private Button btnReward;
	[SerializeField] private Text txtHeader;
	[SerializeField] private Text diamondsValueText;
	[SerializeField] private Text gemsLabel;
	[SerializeField] private FlyingsGems flyingGems;
	[SerializeField] private RectTransform flyingGemsTarget;

	public bool WinStatus;

	protected override void OnAwake() {
		Instance = this;
		btnReward.onClick.AddListener(() => {
			
			Debug.Log("按钮="+transform.name);
     
                    AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");//通过AndroidJavaClass创建对象
                    activity.Call("showRewardVideo", transform.name);
     

		});

		GameData.Instance.OnChangeGems += OnChangeGems;
	}

	private void OnChangeGems(int gems) {
		diamondsValueText.text = GameData.Instance.Gems.ToString();
	}

	private void OnRewardCollect() {
		GameData.Instance.AddGems(100);
		flyingGems.Show();
	}

	private void CloseAndProceedToMainMenu() {
		try
		{
		  if(Application.platform == RuntimePlatform.Android)
		    {
                    AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");//通过AndroidJavaClass创建对象
                    activity.Call("closeGameCenterImg");
                    activity.Call("closeGameCenterImg");
 			activity.Call("closenativeInterstitial");
             }
			print("CloseAndProceedToMainMenu===========================================");
		}
		catch (System.Exception e)
		{
			Debug.LogError(e);
		}
		Hide();
	}

	protected override void OnShowBegin() {
		if (!PlayerPrefs.HasKey("videoNum")) 
		{
			PlayerPrefs.SetInt("videoNum",0);
		}
		PlayerPrefs.SetInt("videoNum",PlayerPrefs.GetInt("videoNum") + 1);
		flyingGems.Hide();

		WinStatus = UIManager.Instance.GamePlay.IsWon;
		GameManager.Instance.SessionGamesPlayed++;
		
		btnReward.transform.localPosition = new Vector3(0f, 1300f, 0f);
		btnReward.gameObject.SetActive(true);

		diamondsValueText.text = GameData.Instance.Gems.ToString();
		gemsLabel.gameObject.SetActive(WinStatus);
		gemsLabel.text = "+" + GameManager.Instance.GemsReward.ToString();
		if (WinStatus) {
			gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg","102");
			fadeAnimator.SetTrigger("Fade");
			txtHeader.text = "过关啦！\n点击继续";
		}else {
			if(GameManager.Instance.NeedRevive) 
			{
				fadeAnimator.SetTrigger("Idle");
			} else 
			{
				fadeAnimator.SetTrigger("Fade");
			} 
			gmTerminator.gm.gmst_sendMsgToAndroid("u3dToJava_msg","103");
            int progress = (int)(GamePlayControl.Instance.ProgressControl.CurrentProgressNormalized * 100);
            txtHeader.text = progress + "% 完成度\n点击空白继续";
		}
	}

	public void HideRewardButton() {
		btnReward.gameObject.SetActive(false);
	}

	private void RequestStoreReview() {
#if UNITY_IOS && !UNITY_EDITOR
		if (Device.RequestStoreReview()) {
			Debug.Log("[GameOverUI::RequestStoreReview] Successfully");
		}else {
			Debug.Log("[GameOverUI::RequestStoreReview] Failed to request review");
		}
#endif
	}
	
	public void OnPointerClick(PointerEventData eventData) {
		if (WinStatus) {
			GameManager.Instance.LevelNext();
		}else {
			GameManager.Instance.LevelRestart();
		}
	}
	private new void Start()
	{
		Debug.Log("游戏结22222222222222222束游戏结束游戏结束游戏结束");
		base.Start();
		btnReward.transform.SetSiblingIndex(8);
		Transform[] transforms = btnReward.transform.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++)
		{
			Debug.Log("游戏结束界面="+transforms[i].name+"=i="+i);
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
			if (transforms[i].name=="BtnShape (1)")
			{
                transforms[i].localScale = new Vector3(1.2f,1.2f,0);
			}
		}
	}

  	public void videoCallBack(string code)
		{
             GameData.Instance.AddGems(100);
            flyingGems.Show();
           
        }
}
