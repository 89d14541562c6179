/*
 * Labels the current and next level and refreshes the fill bar from normalized progress every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressUI : MonoBehaviour {
	[SerializeField] private Text labelA;
	[SerializeField] private Text labelB;
	[SerializeField] private Image levelProgress;

	private void Start() {
		LevelStart();
	}

	public void LevelStart() {
		// CurrentLevel counts from zero here: level 0 shows "1" and "2".
		labelA.text = (UIManager.Instance.ProgressControl.CurrentLevel + 1).ToString();
		labelB.text = (UIManager.Instance.ProgressControl.CurrentLevel + 2).ToString();
		Debug.Log("LevelStart=文本="+labelA.text);
		Debug.Log("LevelStart=文本="+labelB.text);
	}

	private void UpdateProgress() {
		// Image clamps fillAmount to the 0 to 1 range.
		levelProgress.fillAmount =  UIManager.Instance.ProgressControl.CurrentProgressNormalized;
	}

	private void Update() {
		UpdateProgress();
	}
}
