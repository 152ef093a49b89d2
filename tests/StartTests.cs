using System;
using System.Collections.Generic;
using System.IO;
using Advertisement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The program from its start: the host's scenes, loaded as the host loads them.</summary>
public class StartTests : EngineTest
{
    public StartTests()
    {
        // Every test starts from a portrait 1080×1920 screen at 420 dpi.
        EngineHost.SetScreen(1080, 1920, 420);
        Example.Scenes.Register();
    }

    /// <summary>
    /// Writes the consent to systemData.json, so the start scene behaves as on a later start and
    /// skips the consent window.
    /// </summary>
    static void StoreConsent()
    {
        var saves = new SaveManager();
        saves.dataSystem.IsGdpr = true;
        saves.SaveSystemData();
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so null means no active object of that name.
    /// </summary>
    static T Find<T>(string name) where T : Component
    {
        foreach (var c in UnityEngine.Object.FindObjectsOfType<T>())
            if (c.name == name)
                return c;
        return null;
    }

    [Fact]
    public void FirstStartLoadsTheLevelOnceTheConsentIsAccepted()
    {
        EngineHost.LoadScene(0);
        // Ads are ready after 30 frames, but the first scene stays loaded and the bar empty while
        // the consent is pending.
        EngineHost.Frames(30);
        Assert.True(AdsInterface.IsInited);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        var bar = Find<Image>("LoadingBar");
        Assert.Equal(0, bar.fillAmount);

        // Once consent is accepted, the bar first reads 0.25, then grows every frame until scene 1
        // loads within 10 frames.
        Tap(Find<Button>("AcceptButton"));
        var fills = new List<float>();
        for (int i = 0; i < 10 && SceneManager.GetActiveScene().buildIndex == 0; i++)
        {
            fills.Add(bar.fillAmount);
            EngineHost.Frame();
        }

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(0.25f, fills[0]);
        Assert.True(fills.Count > 1);
        for (int i = 1; i < fills.Count; i++)
            Assert.True(fills[i] > fills[i - 1], string.Join(" ", fills));
        // The accepted consent is saved to systemData.json and reported to both analytics
        // backends.
        Assert.Contains("\"isGdpr\": true", File.ReadAllText(Path.Combine(dataPath, "systemData.json")));
        Assert.Contains("Amplitude event: GDPRAccept", log.ToString());
        Assert.Contains("Firebase Analytics event: GDPRAccept", log.ToString());
        Assert.NotNull(GameController.Instance);
    }

    [Fact]
    public void SecondStartWithTheConsentSavedShowsNoWindow()
    {
        StoreConsent();
        EngineHost.LoadScene(0);
        EngineHost.Frame();
        // With consent stored, no consent panel exists even after the first frame.
        Assert.Null(Find<Image>("GdprPanel"));
        EngineHost.Frames(5);

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // A stored consent is not reported again.
        Assert.DoesNotContain("GDPRAccept", log.ToString());
    }

    [Fact]
    public void IntervalAdsFollowTheRemoteDelayAndSkipTimeOutOfFocus()
    {
        StoreConsent();
        string file = Path.Combine(dataPath, "remote.json");
        File.WriteAllText(file, "{\"interval_ads_delay\": 30}");
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", file);
        try
        {
            EngineHost.LoadScene(0);
            // With a remote delay of 30 s, no interstitial appears by 29 s and one has appeared by
            // 31 s.
            Seconds(29);
            Assert.Equal(0, Count("Ad: interstitial"));
            Seconds(2);
            Assert.Equal(1, Count("Ad: interstitial"));

            // The timer counts only focused time: about 1 + 27 s is short of 30, and 1 + 31 s is
            // past it.
            EngineHost.Focus(false);
            Seconds(60);
            EngineHost.Focus(true);
            Seconds(27);
            Assert.Equal(1, Count("Ad: interstitial"));
            Seconds(4);
            Assert.Equal(2, Count("Ad: interstitial"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", null);
        }
    }

    [Fact]
    public void AnAdPausesTimeAndSoundUntilItEnds()
    {
        StoreConsent();
        EngineHost.LoadScene(0);
        EngineHost.Frames(10);
        // A time scale other than 1 shows that the ad restores the earlier value rather than
        // resetting it.
        Time.timeScale = 0.5f;

        EngineHost.Run(() => AdsInterface.Interstitial.Show());
        // While an ad shows, time and sound stop; within 3 s it ends and both are back.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Seconds(3);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);

        EngineHost.Run(() => AdsInterface.RewardedVideo.Show());
        Assert.Equal(0, Time.timeScale);
        Seconds(3);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
    }
}
