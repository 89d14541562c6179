/*
 * Shows a banner while analytics or advertising consent is missing and shrinks the UI root from
 * the top by the banner's height. Clicking it hides the banner and opens the consent screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GdprWarning : MonoBehaviour, IPointerClickHandler {
    [SerializeField] private RectTransform parentTransform;
    [SerializeField] private RectTransform thisRoot;
    [SerializeField] private RectTransform uiRoot;

    public static GdprWarning Instance { get; private set; }

    private void Awake() {
        Instance = this;
        if (!(GameData.Instance.AnalyticsConsent && GameData.Instance.AdvertisingConsent)) {
            Show();
        }
    }

    public void Show() {
        thisRoot.gameObject.SetActive(true);
        // A negative offsetMax.y pulls the top edge down; a parent height of 120 gives (0, -120),
        // and Hide restores 0.
        uiRoot.offsetMax = new Vector2(0f, -parentTransform.sizeDelta.y);
    }

    public void Hide() {
        thisRoot.gameObject.SetActive(false);
        uiRoot.offsetMax = new Vector2(0f, 0f);
    }

    public void OnPointerClick(PointerEventData eventData) {
        Hide();
        UIManager.ShowScreen(EScreenType.GdprScreen);
    }
}
