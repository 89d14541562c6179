/*
 * Keeps the in-game gems label in step with GameData by re-reading the stored total whenever gems
 * are added or deducted. It also moves the level progress widget down on narrow screens, and each
 * time the window is shown it makes that widget reload its level numbers.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayUI : WindowUI {

	[SerializeField] private LevelProgressUI levelProgress;
	[SerializeField] private Text gemsLabel;

	protected override void OnAwake() {
		GameData.Instance.OnAddGems += OnAddGems;
		GameData.Instance.OnDeductGems += OnDeductGems;

		// Fills the label once at wake so it is already correct before any gem event fires.
		UpdateGems();
		if(UIManager.Instance.IsNarrowScreen)
        {
			RectTransform rect = levelProgress.GetComponent< RectTransform>();
			Vector3 pos = rect.anchoredPosition;
			// Only y is overwritten, so x keeps its inspector value and the widget sits 130 units
			// below its anchor.
			pos.y = -130f;
			rect.anchoredPosition = pos;
		}
	}

	private void OnAddGems(int amountToAdd) {
		UpdateGems();
	}

	private void OnDeductGems(int amountToDeduct) {
		UpdateGems();
	}

	private void UpdateGems() {
		gemsLabel.text = GameData.Instance.Gems.ToString();
	}

	protected override void OnShowBegin() {
		base.OnShowBegin();
		levelProgress.LevelStart();
	}
	protected  override void Start()
	{
		print ("GamePlayUI_Start=============================================================");
		base.Start();
		// GetComponentsInChildren includes this transform itself; every node named Title, Text or
		// text is expected to carry a Text component, since its text is read directly.
		Transform[] transforms = transform.GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++)
		{
			Debug.Log("游戏界面UI="+transforms[i].name+"=i="+i);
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
	}
}
