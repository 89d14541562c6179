/*
 * Runs a consent dialog built from pages keyed by type, all hidden at wake, and switches pages by
 * hiding the current body before showing the next. Applying stores both toggles in GameData and
 * saves. Only both on finishes at once; otherwise the warning page appears, and IgnoreWarning
 * finishes anyway. Finishing marks the dialog shown, goes back and raises the static event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GdprUI : WindowUI {
	[SerializeField] private GdprPage[] pages;
	[SerializeField] private Toggle analyticsToggle;
	[SerializeField] private Toggle advertisingToggle;

	public static Action OnConsentDialogShownEvent;

	private Dictionary<PageType, GameObject> pagesDict = new Dictionary<PageType, GameObject>();
	private PageType currentPage;

	protected override void OnAwake() {
		foreach (var page in pages) {
			page.body.SetActive(false);
			// Dictionary.Add throws on a repeated key, so each PageType may appear at most once in
			// pages.
			pagesDict.Add(page.type, page.body);
		}

		analyticsToggle.isOn = GameData.Instance.AnalyticsConsent;
		advertisingToggle.isOn = GameData.Instance.AdvertisingConsent;
	}

	public void ShowPage(PageType type) {
		// currentPage starts at the enum default Welcome, so the first call hides the Welcome
		// body, which must be listed in pages.
		pagesDict[currentPage].SetActive(false);
		currentPage = type;
		pagesDict[currentPage].SetActive(true);
	}

	public void ApplyGdpr() {
		GameData.Instance.AnalyticsConsent = analyticsToggle.isOn;
		GameData.Instance.AdvertisingConsent = advertisingToggle.isOn;
		GameData.Instance.Save();

		if (analyticsToggle.isOn && advertisingToggle.isOn) {
			Debug.Log("GDPR ANALYTICS AND ADVERTISING ENABLED");
			FinishGdpr();
		}else {
			Debug.Log("GDPR ANALYTICS OR ADVERTISING DISABLED");
			ShowWarningPage();
		}
	}

	public void IgnoreWarning() {
		Debug.Log("IGNORE GDPR WARNING");
		FinishGdpr();
	}

	private void FinishGdpr() {
		GameData.Instance.ConsentDialogShown = true;
		GameData.Instance.Save();
		GoBack();
		if (OnConsentDialogShownEvent != null) {
			OnConsentDialogShownEvent();
		}
	}

	public void ShowDescriptionPage() {
		ShowPage(PageType.Description);
	}

	public void ShowSelectPage() {
		ShowPage(PageType.Select);
	}

	public void ShowWarningPage() {
		ShowPage(PageType.Warning);
	}

	/// <summary>
	/// Once ConsentDialogShown is set, reopening skips the welcome and goes straight to the
	/// toggles.
	/// </summary>
	public void ShowBegin() {
		if (!GameData.Instance.ConsentDialogShown) {
			ShowPage(PageType.Welcome);
		}else {
			ShowPage(PageType.Select);
		}
	}

	[Serializable]
	public class GdprPage {
		public PageType type;
		public GameObject body;
	}

	[Serializable]
	public enum PageType {
		Welcome,
		Description,
		Select,
		Warning
	}
}
