using System.Collections.Generic;
using Advertisement;
using Analytics;
using Tools;
using UnityEngine;

/// <summary>
/// The program's bootstrap, kept across scenes: loads the saves and creates and starts the
/// services.
/// </summary>
public class GameController : AbstractSingletone<GameController>
{
    public SaveManager saveManager;

    protected override void OnInstanceAwake()
    {
        base.OnInstanceAwake();
        DontDestroyOnLoad(gameObject);

        saveManager = new SaveManager();
        saveManager.LoadSystemData();
        saveManager.LoadGameData();

        IntervalAdsController.CreateInstance();
        RewardButtonsController.CreateInstance();
        GameParametersController.CreateInstance();
        EnternetConnectionChecker.CreateInstance();

        AmplitudeAnalyticsController amplitude = AmplitudeAnalyticsController.Instance;
        FirebaseAnalyticsController firebase = FirebaseAnalyticsController.Instance;
        AnalyticsInterface.Init();

        FirebaseRemoteConfig remoteConfig = FirebaseRemoteConfig.Instance;
        GameObject notifications = new GameObject(typeof(LocalNotificationController).Name);
        DontDestroyOnLoad(notifications);
        notifications.AddComponent<LocalNotificationController>();
        for (int i = 0; i < BasicSdkController.PresentedControllers.Count; i++)
            BasicSdkController.PresentedControllers[i].Init();

        GameObject ads = new GameObject(typeof(AdNetwork.AdNetworkController).Name);
        DontDestroyOnLoad(ads);
        ads.AddComponent<AdNetwork.AdNetworkController>();
        AdsInterface.Init();
    }

    /// <summary>
    /// After every Awake of the scene, so AdsData is there: its delay is the remote default, and
    /// the fetched value goes back through it.
    /// </summary>
    private void Start()
    {
        FirebaseRemoteConfig.OnFetched += () => AdsData.IntervalAdsDelay = FirebaseRemoteConfig.Instance.GetFloat("interval_ads_delay");
        FirebaseRemoteConfig.Instance.InitConfig(new Dictionary<string, object> { { "interval_ads_delay", AdsData.IntervalAdsDelay } });
    }
}
