using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Joins the menu and the game to the ad network: full-screen ads and the menu's banner.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public void showAdNow()
    {
        Advertisement.Show();
    }

    public void RequestBanner()
    {
        Advertisement.Banner.Show();
    }

    public void hideBanner()
    {
        Advertisement.Banner.Hide();
    }
}
