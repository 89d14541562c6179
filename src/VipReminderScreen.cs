/*
 * Holds the button handlers of a VIP subscription prompt. Starting the free trial shows the shared
 * waiting screen and the purchase callback hides it again, while the policy and terms buttons open
 * URLs taken from Constants. Two format strings each carry a {0} slot for the weekly price.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipReminderScreen
{
    [SerializeField]
    private Text subscribeBtnSubText = null;
    [SerializeField]
    private Text descriptionMainText = null;
    [SerializeField]
    private IAPSettings iapSettings = null;

    /// <summary>
    /// Only shows the waiting overlay. Nothing else happens until OnVipBuyCallback hides it.
    /// </summary>
    public void OnStartForFreeBtnClick()
    {
        Debug.Log("[VipReminderScreen::OnStartForFreeBtnClick]");

        UIManager.ShowWaitingScreen();
    }

    public void OnCloseBtnClick()
    {
    }

    public void OnPrivacyPolicyClick()
    {
        Application.OpenURL(Constants.PRIVACY_POLICY_URL);
    }

    public void OnSubscriptionTermsClick()
    {
        Application.OpenURL(Constants.SUBSCRIPTION_TERMS_URL);
    }

    private void OnVipBuyCallback(bool isSuccess)
    {
        UIManager.HideWaitingScreen();
    }

    /// <summary>
    /// Both strings expect the weekly price to be formatted into {0}, for example with
    /// string.Format.
    /// </summary>
    private string subTextStr = "3 DAY FREE TRIAL, THEN {0} PER WEEK";

    private string descriptionMainTextStr = "VIP Access offers a weekly subscription for {0} after a 3 day free trial. Upon purchase of this subscription, you will immediately receive: 3 rare bottles, 200% gems earned, exclusive VIP game mode and remove all ads. " +
        "Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable. " +
        "This is an auto-renewable subscription. The payment is charged to your Google Play account after purchase confirmation. Your subscription is renewed unless you turn it off at least 24 hours before the period ends. Your account will be charged for renewal as well.\n" +
        "\nThe prices are set for United States customers." +
        "Pricing in other countries may vary and actual charges may be converted to your local currency.\n" +
        "\nSee below links for more information.";
}
