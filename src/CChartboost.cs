/*
 * Drives Chartboost ads. Awake initializes the SDK and starts caching the "Default" interstitial
 * and the more-apps page, and the SDK's more-apps cache events show or hide the menu's more-apps
 * item. PromptInterstitial decides on each call whether to show an ad, skip it, or ask for a
 * review. Each path ends in didCloseInterstitialEvent, which hides the input blocker, requests a
 * fresh interstitial and raises _AfterInterstitialEvent. It runs directly when no ad is shown, and
 * only after the SDK reports the close when one is, so callers should continue their flow from
 * _AfterInterstitialEvent rather than right after the call.
 */
using System;
using UnityEngine;
using Chartboost;

/// <summary>
/// Chartboost.
/// </summary>
public class CChartboost : CInteractionBase {

    public event Action _AfterInterstitialEvent;
    public GameObject _InputBlocker;

    /// <summary>
    /// Time.time of the last shown ad, the last resume or Awake; the 300-second interval in
    /// IsTimeForInterstitial is measured from it.
    /// </summary>
    private float lastInterstitialTime;
    /// <summary>
    /// Limits the review prompt to one per component lifetime, and is set even when the player has
    /// already rated.
    /// </summary>
    private bool askedForReview;

    /// <summary>
    /// Awake this instance.
    /// </summary>
	void Awake () {
	    CBBinding.init( "YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE" );
        CBManager.didCacheMoreAppsEvent += moreAppsCached;
        CBManager.didFailToLoadMoreAppsEvent += moreAppsFailed;
        if(!CBBinding.hasCachedInterstitial("Default"))CacheInterstitial();
        if(!CBBinding.hasCachedMoreApps())CacheMoreApps();
        lastInterstitialTime = Time.time;
        askedForReview = false;
	}
    
    private void OnApplicationPause( bool paused ) {
		// Resuming restarts the interval, so no time-triggered ad follows for 300 seconds after a
		// resume.
		if (!paused) lastInterstitialTime = Time.time;
	    CBBinding.pause( paused );
	}
    
    private void OnDisable() {
		CBBinding.destroy();
	}

    private void OnDestroy() {
        CBManager.didCacheMoreAppsEvent -= moreAppsCached;
        CBManager.didFailToLoadMoreAppsEvent -= moreAppsFailed;
    }
    
    /// <summary>
    /// Requests an interstitial.
    /// </summary>
    public void PromptInterstitial() {
        CPlayer player = _GameLogic._Player;
        if (player._AdFree) {
            didCloseInterstitialEvent(null);
        } else if ((player._NoAdShown > 4 || IsTimeForInterstitial()) && HasCachedInterstitial()) {
            _InputBlocker.SetActive(true);
            ShowInterstitial();
            // Subscribed once per shown ad; the handler unsubscribes itself, so it fires once for
            // this ad.
            CBManager.didCloseInterstitialEvent += didCloseInterstitialEvent;
            player._NoAdShown = 0;
            lastInterstitialTime = Time.time;
    	} else {
            if(!HasCachedInterstitial()) Debug.LogWarning("Interstitial not cached!");
            player._NoAdShown++;
            
            if (! askedForReview) {
                if (!player._RateDone) _GameLogic._Etcetera.AskForReview();
                askedForReview = true;
            }
            
            // No ad was shown, so completion runs at once, recaching and raising
            // _AfterInterstitialEvent.
            didCloseInterstitialEvent(null);
        }
    }
    
    private bool IsTimeForInterstitial() {
        return (Time.time - lastInterstitialTime > 300f);
    }

    private void didCloseInterstitialEvent( string location ) {
        _InputBlocker.SetActive(false);
        CacheInterstitial();
		CBManager.didCloseInterstitialEvent -= didCloseInterstitialEvent;
        if(_AfterInterstitialEvent != null) _AfterInterstitialEvent();
	}
    
    /// <summary>
    /// Starts caching default interstitial.
    /// </summary>
    public void CacheInterstitial() {
        CBBinding.cacheInterstitial( "Default" );
    }

    /// <summary>
    /// Shows the cached default interstitial.
    /// </summary>
    public void ShowInterstitial() {
        CBBinding.showInterstitial( "Default" );
    }

    /// <summary>
    /// Checks whether cached default interstitial exists.
    /// </summary>
    /// <returns><c>true</c>, if there is, <c>false</c> otherwise.</returns>
    public bool HasCachedInterstitial() {
        return CBBinding.hasCachedInterstitial("Default");
    }
    
    /// <summary>
    /// Starts caching more apps.
    /// </summary>
    public void CacheMoreApps() {
        if(CBBinding.hasCachedMoreApps() == false) {
            CBBinding.cacheMoreApps();
        }
    }

    /// <summary>
    /// Shows the cached more apps.
    /// </summary>
    public void ShowMoreApps() {
        if(CBBinding.hasCachedMoreApps()) {
            _InputBlocker.SetActive(true);
            CBManager.didCloseMoreAppsEvent += didCloseMoreApps;
            CBBinding.showMoreApps();
        }else Debug.Log("Chartboost: More Apps are NOT cached!");
    }

	private void didCloseMoreApps() {
        _InputBlocker.SetActive(false);
        // Requests the next more-apps page so ShowMoreApps can succeed again.
        CBBinding.cacheMoreApps();
		CBManager.didCloseMoreAppsEvent -= didCloseMoreApps;
	}
    
    /// <summary>
    /// "More apps" cached callback.
    /// </summary>
	private void moreAppsCached() {
        _GameLogic._MenuScreen._MoreAppsItem.SetActive(true);
        _GameLogic._MenuScreen._MenuGrid.Layout();
	}
    
    /// <summary>
    /// "More apps" failed to cache event handler.
    /// </summary>
    /// <param name="error">Error.</param>
    private void moreAppsFailed( CBManager.CBImpressionError error ) {
		Debug.Log("Chartboost: More Apps failed to load due to error: " + error);
        _GameLogic._MenuScreen._MoreAppsItem.SetActive(false);
        _GameLogic._MenuScreen._MenuGrid.Layout();
	}
}
