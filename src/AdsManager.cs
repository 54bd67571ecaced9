/*
 * Picks and shows interstitial and rewarded ads from AdColony, Unity Ads and Chartboost through
 * one instance that persists across scene loads. Start copies the AdColony ids for the selected
 * market and arms a countdown, Update runs it down, and ShowAds acts only after it expires and
 * while ads are not switched off. Interstitials rotate through providers with fallbacks, and
 * ShowAdsReward rotates a separate provider for rewarded video. Provider callbacks feed back into
 * the shared timer, the failure count and the loading screen's wait state, and completed rewarded
 * views end in RewardUser.
 */
using UnityEngine;
using System;
using ChartboostSDK;

/// <summary>
/// Ads Manager.
/// </summary>

public class AdsManager : MonoBehaviour
{
    // Which market
    public Market market;

    /// <summary>
    /// Passed as the first argument to AdColony.Configure.
    /// </summary>
    public string bundleVersion;
    /// <summary>
    /// Each market has its own AdColony id set; Start copies the set for the selected market into
    /// the private fields below.
    /// </summary>
    public string adcolonyAppId_GP;
    public string adcolonyZone_GP;
    public string adcolonyZoneV4VC_GP;

    public string adcolonyAppId_Amazon;
    public string adcolonyZone_Amazon;
    public string adcolonyZoneV4VC_Amazon;

    public string adcolonyAppId_AppStore;
    public string adcolonyZone_AppStore;
    public string adcolonyZoneV4VC_AppStore;

    [Space(5)]
    public string unityadsZone;
    public string unityadsZoneV4VC;
	
    [Space(5)]
    public bool adsInMainMenu;	// Display ads or not
    public bool adsInGarage;
    public bool adsInLoading;
    public bool adsAtPause;
    public bool adsAtMissionEnd;
    public bool adsInGame;
    /// <summary>
    /// Seconds that must pass after an ad before ShowAds may show another one.
    /// </summary>
    public float delayBetweenAds;
    public bool autoLoadNextScene;
    public string levelName;
    /// <summary>
    /// Provider tried first by ShowThreeAdsType; it advances in ResetAdsTimer and after three
    /// Chartboost load failures at the MainMenu location.
    /// </summary>
    private Ads curAdsId;
    /// <summary>
    /// Provider tried first by ShowAdsReward; it advances on every call, whether or not an ad was
    /// shown.
    /// </summary>
    private Ads curAdsV4VCId;
    private string adcolonyAppId;
    private string adcolonyZone;
    private string adcolonyZoneV4VC;

    // Publisher Link on google play (for more games button)
    private string pubLink = "https://play.google.com/store/apps/developer?id=Calbetor%20Games";

    // Ads off
    private string adsOffCode = "gNeuY6v89q";
    /// <summary>
    /// Restored in Awake and set by TurnAdsOff; while true, Update stops the countdown and ShowAds
    /// does nothing.
    /// </summary>
    private bool adsOff;

    /// <summary>
    /// Gate for ShowAds: false while the countdown in timeToShowAdsDelay is still running.
    /// </summary>
    private bool itsTimeToShowAds;
    private float timeToShowAdsDelay;

    /// <summary>
    /// Counts Chartboost interstitial load failures at the MainMenu location; reset by
    /// ResetAdsTimer or when it reaches 3.
    /// </summary>
    private int fail;
    public static AdsManager Instance { get; private set; }

    private void Awake()
    {
        // A second manager arriving with a later scene destroys itself, so the persistent first
        // one keeps serving Instance.
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }

        // Only the exact value written by TurnAdsOff switches ads off; a missing key yields the
        // empty default and leaves ads on.
        string adStat = PlayerPrefs.GetString("SdaStat", string.Empty);
        if (adStat.Equals(adsOffCode))
        {
            adsOff = true;
        }
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the static Chartboost events from
        // calling into a disabled or destroyed manager.
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
    }

    private void OnDisable()
    {
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
    }

    private void Start()
    {
        // Assignment replaces any earlier AdColony reward handler, so only this manager receives
        // V4VC results.
        AdColony.OnV4VCResult = OnV4VCResult;

        // A market value matching none of the cases leaves the AdColony fields null, and the check
        // below then skips configuration.
        switch (market)
        {
            case Market.GooglePlay:
                adcolonyAppId = adcolonyAppId_GP;
                adcolonyZone = adcolonyZone_GP;
                adcolonyZoneV4VC = adcolonyZoneV4VC_GP;
                break;

            case Market.Amazon:
                adcolonyAppId = adcolonyAppId_Amazon;
                adcolonyZone = adcolonyZone_Amazon;
                adcolonyZoneV4VC = adcolonyZoneV4VC_Amazon;
                break;

            case Market.AppStore:
                adcolonyAppId = adcolonyAppId_AppStore;
                adcolonyZone = adcolonyZone_AppStore;
                adcolonyZoneV4VC = adcolonyZoneV4VC_AppStore;
                break;
        }

        if (adcolonyAppId != null && !adcolonyAppId.Equals(string.Empty))
        {
            // Both zones are registered in one call, so interstitial and rewarded AdColony videos
            // share a single configuration.
            AdColony.Configure(bundleVersion, adcolonyAppId, new string[] { adcolonyZone, adcolonyZoneV4VC });
        }

        // The first ad becomes eligible 12 seconds after Start; later gaps use delayBetweenAds.
        timeToShowAdsDelay = 12;

        // The manager survives this load because Awake marked it DontDestroyOnLoad.
        if (autoLoadNextScene) { Application.LoadLevel(levelName); }

        // Prefetches Chartboost's more-apps page so ShowMoreGames can show it on markets other
        // than Google Play.
        Chartboost.cacheMoreApps(CBLocation.Default);
    }

    private void Update()
    {
        // Calculate display ads timer if itsTimeToShowAds = false
        if (!adsOff && !itsTimeToShowAds)
        {
            // With delayBetweenAds = 30, itsTimeToShowAds turns true on the first frame after 30
            // accumulated seconds.
            timeToShowAdsDelay -= Time.deltaTime;
            if (timeToShowAdsDelay < 0) { itsTimeToShowAds = true; }
        }
    }

    #region Ads methods

    // Display this function for ads that used too many times
    public void ShowAds(Location loc)
    {
        // Calls made before the countdown expires are dropped, not queued.
        if (!adsOff && itsTimeToShowAds)
        {
            switch (loc)
            {
                case Location.MainMenu:
                    if (adsInMainMenu) { ShowThreeAdsType(); }
                    break;

                case Location.Garage:
                    if (adsInGarage) { ShowThreeAdsType(); }
                    break;

                case Location.Loading:
                    // These locations use Chartboost only; the countdown restarts when
                    // didDisplayInterstitial reports the display, not here.
                    if (adsInLoading) { Chartboost.showInterstitial(CBLocation.Default); }
                    break;

                case Location.Pause:
                    if (adsAtPause) { Chartboost.showInterstitial(CBLocation.Default); }
                    break;

                case Location.MissionEnd:
                    if (adsAtMissionEnd) { Chartboost.showInterstitial(CBLocation.Default); }
                    break;

                case Location.InGame:
                    if (adsInGame) { Chartboost.showInterstitial(CBLocation.Default); }
                    break;
            }
        }
    }

    /// <summary>
    /// Tries the current provider first, then the other video provider, then a Chartboost
    /// interstitial. The AdColony and Unity paths restart the countdown and rotate the provider at
    /// once; the Chartboost path relies on its display and failure callbacks. On Amazon, where
    /// MarketUsingUnityAds is false, the Unity branch is skipped and control falls through to
    /// AdColony or Chartboost.
    /// </summary>
    private void ShowThreeAdsType()
    {
        switch (curAdsId)
        {
            case Ads.AdColony:
                if (AdColony.IsVideoAvailable(adcolonyZone))
                {
                    AdColony.ShowVideoAd(adcolonyZone);
                    ResetAdsTimer();
                }
                else if (MarketUsingUnityAds() && UnityEngine.Advertisements.Advertisement.IsReady(unityadsZone))
                {
                    UnityEngine.Advertisements.Advertisement.Show(unityadsZone);
                    ResetAdsTimer();
                }
                else
                {
                    // The MainMenu location is what makes didDisplayInterstitial call
                    // ResetAdsTimer and lets load failures here count toward rotation.
                    Chartboost.showInterstitial(CBLocation.MainMenu);
                }
                break;

            case Ads.UnityAds:
                if (MarketUsingUnityAds() && UnityEngine.Advertisements.Advertisement.IsReady(unityadsZone))
                {
                    UnityEngine.Advertisements.Advertisement.Show(unityadsZone);
                    ResetAdsTimer();
                }
                else if (AdColony.IsVideoAvailable(adcolonyZone))
                {
                    AdColony.ShowVideoAd(adcolonyZone);
                    ResetAdsTimer();
                }
                else
                {
                    Chartboost.showInterstitial(CBLocation.MainMenu);
                }
                break;

            case Ads.Chartboost:
                Chartboost.showInterstitial(CBLocation.MainMenu);
                break;
        }
    }

    // Show Ads : Publisher link for Google Play, More apps for others
    public void ShowMoreGames()
    {
        // Google Play opens the publisher page in the browser; other markets use the Chartboost
        // more-apps page cached in Start.
        if (market == Market.GooglePlay)
        {
            Application.OpenURL(pubLink);
        }
        else
        {
            Chartboost.showMoreApps(CBLocation.Default);
        }
    }

    // Ads used for V4VC
    public bool ShowAdsReward()
    {
        // The return value reports only whether an ad was started; the reward itself arrives later
        // through OnV4VCResult, HandleShowResult or didCompleteRewardedVideo.
        bool shown = false;

        switch (curAdsV4VCId)
        {
            case Ads.AdColony:
                if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC))
                {
                    // v4vc
                    AdColony.OfferV4VC(true, adcolonyZoneV4VC);
                    // Keeps a Chartboost rewarded video cached as the last fallback for a later
                    // call.
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = true;
                }
                else if (MarketUsingUnityAds() && UnityEngine.Advertisements.Advertisement.IsReady(unityadsZoneV4VC))
                {
                    // HandleShowResult grants the reward only when the Unity ad reports Finished.
                    var options = new UnityEngine.Advertisements.ShowOptions
                    { resultCallback = HandleShowResult };
                    UnityEngine.Advertisements.Advertisement.Show(unityadsZoneV4VC, options);
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = true;
                }
                else if (Chartboost.hasRewardedVideo(CBLocation.Default))
                {
                    Chartboost.showRewardedVideo(CBLocation.Default);
                    shown = true;
                }
                else
                {
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = false;
                }
                break;

            case Ads.UnityAds:
                if (MarketUsingUnityAds() && UnityEngine.Advertisements.Advertisement.IsReady(unityadsZoneV4VC))
                {
                    var options = new UnityEngine.Advertisements.ShowOptions
                    { resultCallback = HandleShowResult };
                    UnityEngine.Advertisements.Advertisement.Show(unityadsZoneV4VC, options);
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = true;
                }
                else if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC))
                {
                    // v4vc
                    AdColony.OfferV4VC(true, adcolonyZoneV4VC);
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = true;
                }
                else if (Chartboost.hasRewardedVideo(CBLocation.Default))
                {
                    Chartboost.showRewardedVideo(CBLocation.Default);
                    shown = true;
                }
                else
                {
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = false;
                }
                break;

            case Ads.Chartboost:
                if (Chartboost.hasRewardedVideo(CBLocation.Default))
                {
                    Chartboost.showRewardedVideo(CBLocation.Default);
                    shown = true;
                }
                else if (MarketUsingUnityAds() && UnityEngine.Advertisements.Advertisement.IsReady(unityadsZoneV4VC))
                {
                    var options = new UnityEngine.Advertisements.ShowOptions
                    { resultCallback = HandleShowResult };
                    UnityEngine.Advertisements.Advertisement.Show(unityadsZoneV4VC, options);
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = true;
                }
                else if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC))
                {
                    // v4vc
                    AdColony.OfferV4VC(true, adcolonyZoneV4VC);
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = true;
                }
                else
                {
                    if (!Chartboost.hasRewardedVideo(CBLocation.Default))
                    { Chartboost.cacheRewardedVideo(CBLocation.Default); }
                    shown = false;
                }
                break;
        }

        // Rotation happens on every call, so a call that shows nothing still moves the next
        // attempt to another provider.
        curAdsV4VCId++;
        if (curAdsV4VCId > Ads.Chartboost) { curAdsV4VCId = Ads.UnityAds; }

        return shown;
    }

    #endregion

    #region Handling Ads

    private void RewardUser()
    {
        // Requires a GarageController in the loaded scene at the moment a reward callback arrives.
        FindObjectOfType<GarageController>().FreeCoinsReward();
    }

    // Callback from AdColony
    private void OnV4VCResult(bool success, string name, int amount)
    {
        // if helpful successd, onsuccess callback RewardUser
        if (success)
        {
            // Failed or declined AdColony offers grant nothing.
            RewardUser();
        }
    }

    // Chartboost ads callbacks =======================

    private void didCloseInterstitial(CBLocation location)
    {
        WaitAds(false);
    }

    private void didDisplayInterstitial(CBLocation location)
    {
        // Holds the loading screen while the interstitial is on screen; closing or clicking it
        // releases the hold.
        WaitAds(true);

        // MainMenu interstitials come from ShowThreeAdsType and also rotate the provider; other
        // locations only restart the countdown.
        if (location == CBLocation.MainMenu)
            ResetAdsTimer();
        else
        {
            itsTimeToShowAds = false;
            timeToShowAdsDelay = delayBetweenAds;
        }
    }

    private void didClickInterstitial(CBLocation location)
    {
        WaitAds(false);
    }

    private void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        RewardUser();
    }

    private void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        // Failures elsewhere are ignored. Example: three MainMenu failures in a row take fail
        // through 1, 2, 3, reset it to 0 and advance curAdsId.
        if (location == CBLocation.MainMenu)
        {
            fail++;
            if (fail == 3)
            {
                fail = 0;

                curAdsId++;
                // Wraps back to Ads.UnityAds once the value passes Ads.Chartboost, the same wrap
                // used in ResetAdsTimer and ShowAdsReward.
                if (curAdsId > Ads.Chartboost) { curAdsId = Ads.UnityAds; }
            }
        }
    }

    // End Chartboost ads callbacks =======================

    void WaitAds(bool wait)
    {
        // The Loading screen's LoadLevel holds the load while an ad is shown.
        LoadLevel loadLevel = FindObjectOfType<LoadLevel>();
        // Nothing happens in scenes without a LoadLevel component.
        if (loadLevel) { loadLevel.WaitAds(wait); }
    }

    private void ResetAdsTimer()
    {
        // Called after every shown interstitial, so consecutive ads start from different
        // providers.
        curAdsId++;
        if (curAdsId > Ads.Chartboost) { curAdsId = Ads.UnityAds; }

        itsTimeToShowAds = false;
        timeToShowAdsDelay = delayBetweenAds;
        fail = 0;
    }

    private bool MarketUsingUnityAds()
    {
        // Amazon is the only market here without Unity Ads.
        if (market == Market.GooglePlay || market == Market.AppStore)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            // Only a watched-to-end Unity ad calls RewardUser; Skipped and Failed just log.
            case UnityEngine.Advertisements.ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                RewardUser();
                break;

            case UnityEngine.Advertisements.ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;

            case UnityEngine.Advertisements.ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    #endregion

    /// <summary>
    /// Persists the setting so Awake restores it on later launches; ShowAdsReward does not check
    /// adsOff, so rewarded ads keep working.
    /// </summary>
    public void TurnAdsOff()
    {
        adsOff = true;
        PlayerPrefs.SetString("SdaStat", adsOffCode);
    }
}
