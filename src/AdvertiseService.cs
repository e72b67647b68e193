/*
 * Wraps the Appodeal ad SDK for one scene object. Started registers this object as the listener
 * for both ad kinds, then starts the SDK with m_AppKey; ShowInter and ShowVideo ask the SDK to
 * show an ad. Every callback only writes a log line, so no game state depends on whether an ad
 * loaded, played or was watched to the end.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Starts the ad network for interstitials and rewarded videos with the app key set in the scene,
/// shows them, and logs what the network reports of them.
/// </summary>
public class AdvertiseService : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener
{
    public string m_AppKey;

    public void Started()
    {
        // The listeners are registered before initialize so that load reports raised while the SDK
        // starts reach this object.
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.initialize(m_AppKey, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
    }

    public void ShowInter()
    {
        // The bool that show returns is dropped, so the caller can't tell whether an ad appeared.
        Appodeal.show(Appodeal.INTERSTITIAL);
    }

    public void ShowVideo()
    {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void onInterstitialLoaded(bool isPrecache)
    {
        Debug.Log("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        Debug.Log("Interstitial failed to load");
    }

    public void onInterstitialShown()
    {
        Debug.Log("Interstitial shown");
    }

    public void onInterstitialClosed()
    {
        Debug.Log("Interstitial closed");
    }

    public void onInterstitialClicked()
    {
        Debug.Log("Interstitial clicked");
    }

    public void onRewardedVideoLoaded()
    {
        Debug.Log("Rewarded video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("Rewarded video failed to load");
    }

    public void onRewardedVideoShown()
    {
        Debug.Log("Rewarded video shown");
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.Log("Rewarded video finished: " + amount + " " + name);
    }

    public void onRewardedVideoClosed(bool finished)
    {
        Debug.Log("Rewarded video closed, finished: " + finished);
    }
}
