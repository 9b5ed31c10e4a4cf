/*
 * Shows a Unity ad only after enough recorded deaths, when an ad is ready, and when no-ads was not
 * bought.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvManager : MonoBehaviour
{
    [HideInInspector]
    public static int deathIndex = 0;

    public static void ShowAdv()
    {
        Debug.Log("No Ads Value inside show ads " + IAPManager.noAdsPurchased);
        // All three conditions must hold; the counter is reset only when an ad is shown.
        if (Advertisement.IsReady() && deathIndex >= 5 && IAPManager.noAdsPurchased != 1)
        {
            Advertisement.Show();
            deathIndex = 0;
        }
        else
        {
            Debug.Log("Adv Not Ready");
        }
    }
}
