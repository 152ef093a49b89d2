using System;
using System.Collections.Generic;
using System.IO;
using Analytics;
using UnityEngine;
using Xunit;

public class SdkTests : EngineTest
{
    [Fact]
    public void AnalyticsReachEachBackendOnceReadyAndHoldOnlyTheConsent()
    {
        EngineHost.Run(() =>
        {
            var amplitude = AmplitudeAnalyticsController.Instance;
            var firebase = FirebaseAnalyticsController.Instance;
            // Before Init, level start 1 is dropped, but the consent event is held and sent once a
            // backend is ready.
            AnalyticsInterface.LogLevelStart(1);
            AnalyticsInterface.LogGDPRAccept();
            AnalyticsInterface.Init();
            AnalyticsInterface.LogLevelStart(2);
        });
        // The log is read before any frame runs: Amplitude is ready at once, while Firebase has
        // received nothing yet.
        string beforeCheck = log.ToString();
        // After this frame Firebase gets the held consent, but not level start 2, which was sent
        // before it was ready.
        EngineHost.Frame();
        // With both backends ready, one custom event reaches each, its parameter shown as
        // {item=axe}.
        EngineHost.Run(() => AnalyticsInterface.LogCustomEvent("shop", "item", "axe"));

        string all = log.ToString();
        Assert.DoesNotContain("level=1", all);
        Assert.Contains("Amplitude event: GDPRAccept", beforeCheck);
        Assert.Contains("Amplitude event: levelStart {level=2}", beforeCheck);
        Assert.DoesNotContain("Firebase Analytics event", beforeCheck);
        Assert.Contains("Firebase Analytics event: GDPRAccept", all);
        Assert.DoesNotContain("Firebase Analytics event: levelStart", all);
        Assert.Contains("Firebase Analytics event: shop {item=axe}", all);
        Assert.Contains("Amplitude event: shop {item=axe}", all);
    }

    [Fact]
    public void RemoteConfigGivesDefaultsUntilItFetchedAndActivated()
    {
        string file = Path.Combine(dataPath, "remote.json");
        Directory.CreateDirectory(dataPath);
        // Remote values are read from the file named by this variable, which is cleared in finally
        // so other tests get defaults.
        File.WriteAllText(file, "{\"interval_ads_delay\": 30, \"sale\": true}");
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", file);
        int fetched = 0;
        Tools.FirebaseRemoteConfig.OnFetched += () => fetched++;
        var defaults = new Dictionary<string, object> { ["interval_ads_delay"] = 120, ["sale"] = false, ["title"] = "tree" };
        try
        {
            EngineHost.Run(() =>
            {
                Tools.FirebaseRemoteConfig.Instance.Init();
                Tools.FirebaseRemoteConfig.Instance.InitConfig(defaults);
            });
            var config = Tools.FirebaseRemoteConfig.Instance;
            // Until the fetch is done and activated, the defaults passed to InitConfig are
            // returned.
            Assert.Equal(120, config.GetInt("interval_ads_delay"));
            Assert.False(config.GetBool("sale"));

            // Two frames complete exactly one fetch; fetched keys override the defaults, and
            // "title", absent remotely, keeps its default.
            EngineHost.Frames(2);
            Assert.Equal(1, fetched);
            Assert.Equal(30, config.GetInt("interval_ads_delay"));
            Assert.True(config.GetBool("sale"));
            Assert.Equal("tree", config.GetString("title"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", null);
        }
    }

    [Fact]
    public void LocalNotificationsArriveWhenDueUnlessCancelled()
    {
        LocalNotificationController notifications = null;
        var received = new List<string>();
        EngineHost.Run(() =>
        {
            notifications = new GameObject("notifications").AddComponent<LocalNotificationController>();
            notifications.OnReceiveLocalNotification += json => received.Add(json.ToString());
            // Before Init nothing is scheduled, and the returned id is empty.
            Assert.Equal(string.Empty, notifications.ScheduleLocalNotification("t", "early", null, 0));
            notifications.Init();
        });
        // A delay of 0 is due at once; the one due in 3600 s cannot arrive within three frames.
        string kept = notifications.ScheduleLocalNotification("Title", "Come back", new Dictionary<string, string> { ["kind"] = "berries" }, 0);
        string cancelled = notifications.ScheduleLocalNotification("Title", "Gone", null, 0);
        string later = notifications.ScheduleLocalNotification("Title", "Tomorrow", null, 3600, true);
        // A cancelled notification never arrives, so only "Come back" is received, as JSON with
        // its message and data.
        notifications.CancelLocalNotification(cancelled);
        EngineHost.Frames(3);

        Assert.NotEqual(string.Empty, kept);
        Assert.Equal(new[] { "{\"message\":\"Come back\",\"data\":{\"kind\":\"berries\"}}" }, received);
    }

    [Fact]
    public void PrivacyPolicyOpensTheKeychainUrl()
    {
        // ShowPolicy hands the policy URL to Application.OpenURL.
        EngineHost.Run(() => new GameObject("policy").AddComponent<PrivacyPolicy>().ShowPolicy());

        Assert.Contains("Application.OpenURL: https://example.com/privacy-policy", log.ToString());
    }
}
