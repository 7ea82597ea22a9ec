/*
 * Keeps one persistent object that loads and shows Google Mobile Ads banners, interstitials and
 * rewarded videos, and starts OneSignal notifications. Every load and show method first checks
 * network reachability and the Subscription and RemoveAds prefs. The banner and interstitial shows
 * also skip while checkHourly finds an ad-free hour in effect. Load, close and failure callbacks
 * lead back into the load methods, so a closed interstitial or video reloads at once and a failed
 * load retries a second later through Invoke. The rewarded video normally grants hints; a call
 * with hourly set to 1 swaps its reward handler so the reward stores initialTime instead, which
 * starts the ad-free hour.
 */
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class Advertisment : MonoBehaviour
{
    /// <summary>
    /// Awake always points this at the newest object; the other methods only set it when it is
    /// still null.
    /// </summary>
    public static Advertisment instance;

    /// <summary>
    /// Becomes true only in the banner's load callback and false in _hideAdmobBanner; Update, the
    /// failure retry and _showAdmobBanner read it.
    /// </summary>
    public bool showingAdmobBanner = false;
    /// <summary>
    /// Holds the last result of checkHourly and starts as false; it keeps its old value when no
    /// initialTime is stored.
    /// </summary>
    public bool hourlyIsEnabled;

    BannerView bannerView;
    InterstitialAd interstitial;
	AdRequest requestBan;
    AdRequest requestInt;
    /// <summary>
    /// The SDK's shared rewarded video. _loadAdmobRewardedVideo attaches its handlers, and
    /// _showAdmobRewardedVideo swaps the reward handler for hourly requests.
    /// </summary>
    public RewardBasedVideoAd rewardBasedVideo;

    string bannerAppId = "ca-app-pub-0000000000000000/BANNER_AD_UNIT_ID";
    string interstitialAppId = "ca-app-pub-0000000000000000/INTERSTITIAL_AD_UNIT_ID";
    string rewardedAdmobId = "ca-app-pub-0000000000000000/REWARDED_AD_UNIT_ID";
    string appId = "ca-app-pub-0000000000000000~ADMOB_APP_ID";

    string oneSignalId = "ONESIGNAL_APP_ID";
    string oneSignalGoogleId = "GOOGLE_PROJECT_NUMBER";

    /// <summary>
    /// Awake runs before Start, so the SDK is initialised and the rewarded-video handle exists
    /// before Start requests ads. DontDestroyOnLoad keeps this object and its ad objects across
    /// scene loads.
    /// </summary>
    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        MobileAds.Initialize(appId);

        if (rewardBasedVideo == null)
		{
			rewardBasedVideo = RewardBasedVideoAd.Instance;
		}
    }

    void Update()
    {
        // This is checked every frame, so a banner that loaded in another scene is removed soon
        // after any scene whose name contains HOME becomes active.
        if (SceneManager.GetActiveScene().name.Contains("HOME") && showingAdmobBanner)
        {
            instance._hideAdmobBanner();
        }
    }

    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Notifications that arrive while the app is in focus are shown as system notifications.
        OneSignal
            .StartInit(oneSignalId, oneSignalGoogleId)
            .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
            .EndInit();

        // Users who pay get no preloaded interstitial or rewarded video. The banner is never
        // loaded here; it is only requested when _showAdmobBanner is called.
        if (PlayerPrefs.GetInt("Subscription", 0) == 1 ||
            PlayerPrefs.GetInt("RemoveAds", 0) == 1)
        {
            return;
        }

        _loadAdmobInterstitial();
        _loadAdmobRewardedVideo();
    }

    public void _showAdmobBanner()
    {
        // Refreshes hourlyIsEnabled so the check below uses the current ad-free state.
        checkHourly();

        if (instance == null)
        {
            instance = this;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (PlayerPrefs.GetInt("Subscription", 0) == 1 || PlayerPrefs.GetInt("RemoveAds", 0) == 1 || hourlyIsEnabled)
        {
            return;
        }

        if (showingAdmobBanner)
        {
            return;
        }

        print("Admob showing banner.");

        // Any earlier BannerView is destroyed before a new one is made, so only one banner view is
        // held at a time.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        bannerView = new BannerView(bannerAppId, AdSize.SmartBanner, AdPosition.Bottom);
                
        // ShowPersonalizedAds defaults to -1, so a user who has never chosen gets npa=1, the
        // non-personalised request. Only a stored 1 sends npa=0. The interstitial and rewarded
        // requests use the same rule.
        if (PlayerPrefs.GetInt("ShowPersonalizedAds", -1) == 1)
        {
            requestBan = new AdRequest.Builder()
                .AddExtra("npa", "0")
                .AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddTestDevice("TEST_DEVICE_ID_3")
				.AddTestDevice("TEST_DEVICE_ID_4")
				.Build();
        }
        else
        {
            requestBan = new AdRequest.Builder()
                .AddExtra("npa", "1")
                .AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddTestDevice("TEST_DEVICE_ID_3")
                .AddTestDevice("TEST_DEVICE_ID_4")
                .Build();
        }

		bannerView.OnAdLoaded += HandleOnAdLoadedBanner;
		bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoadBanner;
		bannerView.OnAdOpening += HandleOnAdOpenedBanner;
		bannerView.OnAdClosed += HandleOnAdClosedBanner;
		// showingAdmobBanner is set only in the load callback, so calling this again before that
		// callback destroys the banner still loading and creates another.
		bannerView.LoadAd(requestBan);
    }

    /// <summary>
    /// Does nothing until a banner has loaded. Otherwise it clears the flag and destroys the view,
    /// so the next _showAdmobBanner builds a fresh one.
    /// </summary>
    public void _hideAdmobBanner()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (!showingAdmobBanner)
        {
            return;
        }

        showingAdmobBanner = false;
        bannerView.Hide();
		bannerView.Destroy();
    }

    /// <summary>
    /// Replaces any interstitial with a fresh one and requests it. Start calls this, and so does
    /// every close or failed load, so a loaded ad is usually waiting when _showAdmobInterstitial
    /// runs.
    /// </summary>
    public void _loadAdmobInterstitial()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (PlayerPrefs.GetInt("Subscription", 0) == 1 ||
            PlayerPrefs.GetInt("RemoveAds",0) == 1)
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        print("Admob interstitial is being loaded");

        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(interstitialAppId);

        if (PlayerPrefs.GetInt("ShowPersonalizedAds", -1) == 1)
        {
            requestInt = new AdRequest.Builder()
                .AddExtra("npa", "0")
                .AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddTestDevice("TEST_DEVICE_ID_3")
                .AddTestDevice("TEST_DEVICE_ID_4")
                .Build();
        }
        else
        {
            requestInt = new AdRequest.Builder()
                .AddExtra("npa","1")
                .AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddTestDevice("TEST_DEVICE_ID_3")
                .AddTestDevice("TEST_DEVICE_ID_4")
                .Build();
        }

        interstitial.OnAdLoaded += HandleOnAdLoadedInterstitial;
        interstitial.OnAdClosed += HandleOnAdClosedInterstitial;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoadInterstitial;
        interstitial.OnAdOpening += HandleOnAdOpeningInterstitial;

        interstitial.LoadAd(requestInt);
    }

    public void _showAdmobInterstitial()
    {
        checkHourly();

        if (instance == null)
        {
            instance = this;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (PlayerPrefs.GetInt("Subscription", 0) == 1 ||
            PlayerPrefs.GetInt("RemoveAds", 0) == 1 || hourlyIsEnabled)
        {
            return;
        }

        print("Show interstitial.");

        // If nothing has loaded yet, no ad is shown and the call just returns.
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    public void _loadAdmobRewardedVideo()
    {
        if (instance == null)
        {
            instance = this;
        }

        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            print("No internet");
            return;
        }

        if (PlayerPrefs.GetInt("Subscription", 0) == 1 ||
            PlayerPrefs.GetInt("RemoveAds", 0) == 1)
        {
                return;
        }

        // The handlers below are attached to this shared object, so each one must be detached
        // before it is added again.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        AdRequest request;

        if (PlayerPrefs.GetInt("ShowPersonalizedAds", -1) == 1)
        {
            request = new AdRequest.Builder()
                .AddExtra("npa","0")
                .AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddTestDevice("TEST_DEVICE_ID_3")
                .AddTestDevice("TEST_DEVICE_ID_4")
                .Build();
        }
        else
        {
            request = new AdRequest.Builder()
            .AddExtra("npa","1")
            .AddTestDevice("TEST_DEVICE_ID_1")
                .AddTestDevice("TEST_DEVICE_ID_2")
                .AddTestDevice("TEST_DEVICE_ID_3")
                .AddTestDevice("TEST_DEVICE_ID_4")
                .Build();
        }

        // Removing each handler before adding it keeps it attached only once across the many
        // reloads. This block also removes the hourly handler and restores the hints handler,
        // which undoes any swap made for an hourly show.
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewardedHourly;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;

        rewardBasedVideo.LoadAd(request, rewardedAdmobId);

    }

    /// <summary>
    /// Pass hourly 1 for the ad-free-hour reward; any other value gives the hints reward.
    /// </summary>
    public void _showAdmobRewardedVideo(int hourly = 0)
    {
        if (instance == null)
        {
            instance = this;
        }

        if (hourly == 1)
        {
            // An hourly request is refused while the last ad-free hour is still running. For
            // example, a time stored 45 minutes ago gives 45 <= 60, so the method returns; one
            // stored 61 minutes ago lets the video show.
            if (!PlayerPrefs.GetString("initialTime", string.Empty).Equals(string.Empty))
            {
                DateTime initialTime = Convert.ToDateTime(PlayerPrefs.GetString("initialTime", string.Empty), CultureInfo.InvariantCulture);
                DateTime currentTime = DateTime.Now;
                if ((currentTime - initialTime).TotalMinutes <= 60f)
                {
                    return;
                }
            }
        }
        
        if (PlayerPrefs.GetInt("Subscription", 0) == 1 ||
            PlayerPrefs.GetInt("RemoveAds", 0) == 1)
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // The banner is hidden before the full-screen video starts.
        _hideAdmobBanner();

        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            if (hourly == 1)
            {
                // This swap makes this video's reward grant the ad-free hour instead of hints.
                // Only _loadAdmobRewardedVideo, run when the video closes, swaps it back.
                rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewardedHourly;
                rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            }
            rewardBasedVideo.Show();
        }
    }

    /// <summary>
    /// This callback is the only place that marks a banner as showing.
    /// </summary>
    void HandleOnAdLoadedBanner(object sender, EventArgs e)
    {
        print("Admob banner loaded");
        showingAdmobBanner = true;
    }

	void HandleOnAdFailedToLoadBanner(object sender, AdFailedToLoadEventArgs e)
	{
        // A failed load leaves showingAdmobBanner false, so this builds a new BannerView and
        // requests again one second later, as the rewarded video's retry does.
        if (!showingAdmobBanner)
        {
            Invoke("_showAdmobBanner", 1f);
        }

    }

	void HandleOnAdOpenedBanner(object sender, EventArgs e)
	{
        print("Admob banner opened");
    }

	void HandleOnAdClosedBanner(object sender, EventArgs e)
	{
        print("Admob banner closed");
    }

    void HandleOnAdLoadedInterstitial(object sender, EventArgs e)
	{
        print("Admob interstitial loaded");
    }

	void HandleOnAdClosedInterstitial(object sender, EventArgs e)
	{
        print("Admob interstitial closed");

        // The next interstitial is loaded as soon as one is dismissed.
        _loadAdmobInterstitial();
    }

	void HandleOnAdOpeningInterstitial(object sender, EventArgs e)
	{
        print("Admob interstitial closed");
    }

	void HandleOnAdFailedToLoadInterstitial(object sender, AdFailedToLoadEventArgs e)
    {
        print("Admob interstitial failed to load");

        // A failing load schedules another attempt every second. When the device is offline,
        // _loadAdmobInterstitial returns before making a request, so no failure callback fires and
        // the retries stop.
        Invoke("_loadAdmobInterstitial", 1f);
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("Video has been closed.");

        // Reloading here also restores the hints reward handler after an hourly show.
        _loadAdmobRewardedVideo();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Video failed to load " + args.Message);

        // This retries every second while loads keep failing. The retries stop if the device goes
        // offline or the user has paid, because the load method then returns before making a
        // request.
        Invoke("_loadAdmobRewardedVideo", 1f);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        print("Video is done0.");

        if (rewardBasedVideo == null)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
        }

        // The hint count is set to 3, not increased by 3.
        PlayerPrefs.SetInt("Hints", 3);
    }

    public void HandleRewardBasedVideoRewardedHourly(object sender, Reward args)
    {
        print("Video is done1.");

        if (rewardBasedVideo == null)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
        }

        // Written in the invariant culture, as checkHourly, _showAdmobRewardedVideo and
        // Menu.updateTime parse it back, so a change of the device's locale still reads it.
        PlayerPrefs.SetString("initialTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));

        // Removes any banner still present, since the ad-free hour now applies.
        _hideAdmobBanner();
    }

    /// <summary>
    /// Sets and returns true while 60 minutes or less have passed since the stored initialTime, and
    /// false after that. With no stored time, the earlier flag is returned unchanged.
    /// Convert.ToDateTime throws if the stored string can't be parsed.
    /// </summary>
    public bool checkHourly()
    {
        if (!PlayerPrefs.GetString("initialTime", string.Empty).Equals(string.Empty))
        {
            DateTime initialTime = Convert.ToDateTime(PlayerPrefs.GetString("initialTime", string.Empty), CultureInfo.InvariantCulture);
            DateTime currentTime = DateTime.Now;
            if ((currentTime - initialTime).TotalMinutes <= 60f)
            {
                hourlyIsEnabled = true;
            }
            else {
                hourlyIsEnabled = false;
            }
        }

        print("H: " + hourlyIsEnabled);
        return hourlyIsEnabled;
    }
}
