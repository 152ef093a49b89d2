/*
 * Tests UI behaviour by driving the engine host with simulated time, frames, pointer input and
 * focus changes. Each test builds its objects inside EngineHost.Run, then moves time on with
 * Seconds or EngineHost.Frame and checks visibility, counts of logged ads and the events that
 * listeners record. StartAdNetwork is the shared step that makes ads available, and several tests
 * check state both before and after it.
 */
using System.Collections.Generic;
using Advertisement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : EngineTest
{
    static void Set(object target, string field, object value) => Example.Scenes.SetField(target, field, value);

    static void StartAdNetwork()
    {
        // The ad network controller is added on its own object before AdsInterface.Init runs, and
        // tests call this at the moment ads should become available.
        new GameObject("ads").AddComponent<AdNetwork.AdNetworkController>();
        AdsInterface.Init();
    }

    [Fact]
    public void IntervalAdsRetryByTheirRulesWhenNoneIsReadyAndStopAtZero()
    {
        // The interval controller exists 121 s before the network starts, so the time waited
        // before the ads are ready is not credited to the first interval.
        EngineHost.Run(() =>
        {
            new GameObject("AdsData").AddComponent<AdsData>();
            IntervalAdsController.CreateInstance();
        });
        Seconds(121);
        EngineHost.Run(() =>
        {
            // With a 60 s delay, no interstitial has been logged 73 s after the network starts,
            // and one has been logged by 75 s.
            AdsData.IntervalAdsDelay = 60;
            StartAdNetwork();
        });
        Seconds(73);
        Assert.Equal(0, Count("Ad: interstitial"));
        Seconds(2);
        Assert.Equal(1, Count("Ad: interstitial"));

        // A negative delay gives no further ads over 600 s and is read back as 0, so the
        // controller stops at zero instead of counting below it.
        EngineHost.Run(() => AdsData.IntervalAdsDelay = -5);
        Seconds(600);
        Assert.Equal(1, Count("Ad: interstitial"));
        Assert.Equal(0, AdsData.IntervalAdsDelay);
    }

    [Fact]
    public void RewardButtonsAppearWithTheAdsAndOnlyTheAskingOneIsRewarded()
    {
        RewardButton a = null, b = null;
        var events = new List<string>();
        EngineHost.Run(() =>
        {
            // The reward types differ (1 and 2), and only A gets a hide component, with rate 300.
            a = Make<RewardButton>("A", r => r.rewardType = 1);
            b = Make<RewardButton>("B", r => r.rewardType = 2);
            Make<RewardButtonHideKostyl>("HideA", h => { h.rewardButtonScript = a; h.rewardButtonGO = a.gameObject; h.rewardRate = 300; });
            a.OnShow.AddListener(() => events.Add("A shown"));
            a.OnSuccess.AddListener(() => events.Add("A rewarded"));
            b.OnSuccess.AddListener(() => events.Add("B rewarded"));
        });
        // After one frame and before any ads exist, the buttons are hidden; B is checked because
        // it has no hide component to affect it.
        EngineHost.Frame();
        Assert.False(b.gameObject.activeSelf);

        EngineHost.Run(() =>
        {
            RewardButtonsController.CreateInstance();
            StartAdNetwork();
        });
        // Creating the controller and starting the network in the same Run is enough for both
        // buttons to show without an extra frame.
        Assert.True(a.gameObject.activeSelf);
        Assert.True(b.gameObject.activeSelf);

        // The 6 s wait comes before the requests. A asks first and B asks in the same Run, but
        // only one rewarded video is logged and only A's listeners fire, in the order shown then
        // rewarded.
        Seconds(6);
        EngineHost.Run(() =>
        {
            a.ShowRewardedVideo();
            b.ShowRewardedVideo();
        });
        Seconds(3);
        Assert.Equal(1, Count("Ad: rewarded video"));
        Assert.Equal(new[] { "A shown", "A rewarded" }, events);
        Assert.False(a.gameObject.activeSelf);
        // A hides on reward and stays hidden for its 300 s rate. At 3 + 295 = 298 s it is still
        // hidden, and at 303 s it is back.
        Seconds(295);
        Assert.False(a.gameObject.activeSelf);
        Seconds(5);
        Assert.True(a.gameObject.activeSelf);

        // Rewarded again, left 200 s later and started again: the cooldown has 100 s left.
        EngineHost.Run(a.ShowRewardedVideo);
        Seconds(203);
        EngineHost.Focus(false);
        StartAgain();
        EngineHost.Run(() =>
        {
            a = Make<RewardButton>("A", r => r.rewardType = 1);
            Make<RewardButtonHideKostyl>("HideA", h => { h.rewardButtonScript = a; h.rewardButtonGO = a.gameObject; h.rewardRate = 300; });
        });
        // 203 s had passed before leaving, so about 97 s remain. The button is hidden at 95 s and
        // shown at 105 s, even though the objects are new after StartAgain.
        Seconds(95);
        Assert.False(a.gameObject.activeSelf);
        Seconds(10);
        Assert.True(a.gameObject.activeSelf);
    }

    [Fact]
    public void RewardedVideoButtonsAppearWithTheAdsAndRewardOnlyTheAskingOne()
    {
        AdsRewardedVideoBtn a = null, b = null, gone = null;
        var events = new List<string>();
        EngineHost.Run(() =>
        {
            // All three buttons share reward type 1, so the test can tell them apart only by which
            // listener fires.
            gone = Make<AdsRewardedVideoBtn>("Gone", r => r.rewardType = 1);
            a = Make<AdsRewardedVideoBtn>("A", r => r.rewardType = 1);
            b = Make<AdsRewardedVideoBtn>("B", r => r.rewardType = 1);
            a.OnSuccess.AddListener(() => events.Add("A rewarded"));
            b.OnSuccess.AddListener(() => events.Add("B rewarded"));
        });
        EngineHost.Frame();
        Assert.False(b.gameObject.activeSelf);
        // A button destroyed before the ads are ready, as a scene is left, is no longer set up.
        EngineHost.Run(() => Object.Destroy(gone.gameObject));
        EngineHost.Frame();
        // The button destroyed earlier must not break setup when the network starts, and B becomes
        // visible at once.
        EngineHost.Run(StartAdNetwork);
        Assert.True(b.gameObject.activeSelf);

        Seconds(6);
        EngineHost.Run(() =>
        {
            // Here B asks before A, and only B is rewarded, so the reward goes to the first asker
            // and not to a fixed button.
            b.ShowRewardedVideo();
            a.ShowRewardedVideo();
        });
        Seconds(3);
        Assert.Equal(1, Count("Ad: rewarded video"));
        Assert.Equal(new[] { "B rewarded" }, events);
    }

    [Fact]
    public void JoystickFollowsADragWithinItsRangeAndRecentres()
    {
        var moves = new List<Vector2>();
        // Each update is recorded, and the last entry is the stick's latest reported direction.
        Joystick.onJoystickUpdate = moves.Add;
        Joystick stick = null;
        EngineHost.Run(() =>
        {
            StartAdNetwork();
            stick = Make<Joystick>("Joystick", j => j.transform.position = new Vector3(200, 300, 0));
            stick.gameObject.AddComponent<Image>();
        });
        EngineHost.Frame();

        // Dragging 85 px right reports 0.5, so the full range is 170 px. Dragging 600 px up is
        // clamped to 300 + 170 = 470 and reports (0, 1).
        EngineHost.PointerDown(200, 300);
        EngineHost.PointerMove(285, 300);
        EngineHost.Frame();
        Assert.Equal(new Vector3(285, 300, 0), stick.transform.position);
        Assert.Equal(new Vector2(0.5f, 0), moves[moves.Count - 1]);
        EngineHost.PointerMove(200, 900);
        EngineHost.Frame();
        Assert.Equal(new Vector3(200, 470, 0), stick.transform.position);
        Assert.Equal(new Vector2(0, 1), moves[moves.Count - 1]);
        // Releasing the pointer puts the stick back at (200, 300) and reports zero.
        EngineHost.PointerUp();
        EngineHost.Frame();
        Assert.Equal(new Vector3(200, 300, 0), stick.transform.position);
        Assert.Equal(Vector2.zero, moves[moves.Count - 1]);

        EngineHost.PointerDown(200, 300);
        EngineHost.PointerMove(100, 300);
        EngineHost.Frame();
        // An interstitial shown mid-drag, with the pointer still down, also recentres the stick
        // and reports zero.
        EngineHost.Run(() => AdsInterface.Interstitial.Show());
        Seconds(3);
        Assert.Equal(new Vector3(200, 300, 0), stick.transform.position);
        Assert.Equal(Vector2.zero, moves[moves.Count - 1]);
    }

    [Fact]
    public void PrivacySettingsRowsCallTheirActionAndTheTipsComeLast()
    {
        PrivacySettingsObject window = null;
        var toggled = new List<bool>();
        EngineHost.Run(() =>
        {
            var prefabs = new GameObject("prefabs");
            // The row template sits under an inactive parent, and its toggle, point and
            // description are filled by field name with Set.
            prefabs.SetActive(false);
            var element = Make<PrivacySettingsElement>("Row", null, prefabs.transform);
            var toggle = Make<Toggle>("Toggle", null, element.transform);
            toggle.gameObject.AddComponent<Image>();
            var point = Make<Image>("Point", null, element.transform);
            var description = Make<Text>("Description", null, element.transform);
            Set(element, "toggle", toggle);
            Set(element, "point", point);
            Set(element, "description", description);

            window = Make<PrivacySettingsObject>("PrivacyWindow", w =>
            {
                var grid = Make<GridLayoutGroup>("Grid", null, w.transform);
                Set(w, "elementsGrid", grid);
                Set(w, "afterTipsText", Make<Text>("Tips", null, grid.transform));
                Set(w, "elementPrefab", element);
                Set(w, "window", w.gameObject);
            });
        });
        // The grid stays inactive until the first row is added.
        var grid = window.transform.GetChild(0);
        Assert.False(grid.gameObject.activeSelf);

        // SetElement returns the window, so the tips text can be set in the same chain. The second
        // row passes no action.
        EngineHost.Run(() => window.SetElement("Personalised ads", toggled.Add, false).SetAfterTipsText("You can change this later"));
        EngineHost.Run(() => window.SetElement("Analytics", null));
        Assert.True(grid.gameObject.activeSelf);
        // Two rows and the tips text make three children. Rows added later are placed before the
        // tips text, which stays last.
        Assert.Equal(3, grid.childCount);
        Assert.Equal("Tips", grid.GetChild(2).name);
        var adsRow = grid.GetChild(0).GetComponent<PrivacySettingsElement>();
        var plainRow = grid.GetChild(1);
        Assert.Equal("Personalised ads", adsRow.GetComponentInChildren<Text>().text);
        // A row with no action hides its toggle (child 0) and shows its point (child 1).
        Assert.False(plainRow.GetChild(0).gameObject.activeSelf);
        Assert.True(plainRow.GetChild(1).gameObject.activeSelf);

        // Turning the toggle on calls the action given for that row with true.
        EngineHost.Run(() => adsRow.GetComponentInChildren<Toggle>().isOn = true);
        Assert.Equal(new[] { true }, toggled);
    }
}
