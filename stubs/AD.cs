// Stand-in for the ad component (an ad service); no ad is fetched or shown. A request loads one
// interstitial, and showing uses it up.
using UnityEngine;

public class AD : MonoBehaviour
{
    private bool loaded;

    public void RequestInterstitial()
    {
        loaded = true;
        Debug.Log("AD: interstitial requested and loaded");
    }

    public void ShowInterstitial()
    {
        Debug.Log(loaded ? "AD: shows the loaded interstitial" : "AD: no interstitial loaded to show");
        loaded = false;
    }
}
