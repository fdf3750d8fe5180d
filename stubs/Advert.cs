// Stand-in for the ad service: no ads here, it only logs the ad that would show.
using UnityEngine;

public class Advert : MonoBehaviour
{
    public void ShowBannerAD() => Debug.Log("Ad: a banner would show");

    public void ShowInterstitalAD() => Debug.Log("Ad: an interstitial would show");
}
