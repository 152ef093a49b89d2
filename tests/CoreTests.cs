/*
 * Tests single game components in the stub engine: the connection checker's polling and singleton
 * handling, the minimap's icon placement and the content size fitter. Each test builds its objects
 * by hand, drives frames through EngineHost and checks transforms, activity and events, and the
 * base class resets the engine between tests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests : EngineTest
{
    [Fact]
    public void ConnectionWatchPollsOnUnscaledTimeAndRaisesItsEvents()
    {
        EnternetConnectionChecker.CreateInstance();
        var checker = EnternetConnectionChecker.Instance;
        // A frame runs before the handlers are attached, so nothing the checker reports while
        // starting is recorded.
        EngineHost.Frame();
        var states = new List<bool>();
        int connectedCalls = 0;
        checker.OnConnectionStateChanged += states.Add;
        checker.OnConnected += () => connectedCalls++;
        // Time stands still from here on, so any polling seen below must run on unscaled time.
        Time.timeScale = 0;

        EngineHost.SetReachability(NetworkReachability.NotReachable);
        EngineHost.Frames(30);
        Assert.Empty(states);
        EngineHost.Frames(40);
        Assert.Equal(new[] { false }, states);
        Assert.False(checker.IsConnected);

        EngineHost.SetReachability(NetworkReachability.ReachableViaCarrierDataNetwork);
        EngineHost.Frames(70);
        EngineHost.SetReachability(NetworkReachability.NotReachable);
        EngineHost.Frames(70);
        EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        EngineHost.Frames(70);
        // Carrier data and the local network both count as connected; each switch is given 70
        // frames to be noticed.
        Assert.Equal(new[] { false, true, false, true }, states);
        Assert.Equal(1, connectedCalls);
    }

    [Fact]
    public void ASecondCreatedSingletonDestroysItsOwnObject()
    {
        EnternetConnectionChecker.CreateInstance();
        var first = EnternetConnectionChecker.Instance;
        var second = new GameObject("second");
        EnternetConnectionChecker.CreateInstance(second);
        EngineHost.Frame();

        // The reference itself is not null; the comparison holds through Object's equality for
        // destroyed objects.
        Assert.True(second == null);
        Assert.Same(first, EnternetConnectionChecker.Instance);
        Assert.Single(Object.FindObjectsOfType<EnternetConnectionChecker>());
    }

    [Fact]
    public void InstanceFindsASceneInstance()
    {
        var inScene = new GameObject("a").AddComponent<EnternetConnectionChecker>();
        var later = new GameObject("b").AddComponent<EnternetConnectionChecker>();
        Assert.Same(later, EnternetConnectionChecker.Instance);
        // Destroy takes effect at the end of a frame, so a frame runs before Instance is read
        // again.
        Object.Destroy(later.gameObject);
        EngineHost.Frame();

        Assert.Same(inScene, EnternetConnectionChecker.Instance);
    }

    /// <summary>
    /// SetParent with false keeps the local values, so a new child sits at its parent's origin.
    /// </summary>
    static Transform UiObject(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.AddComponent<Image>();
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go.transform;
    }

    [Fact]
    public void MinimapShowsNearObjectsAtTheirOffsetAndHidesTheRest()
    {
        var near = new GameObject("near") { tag = "Crystal" };
        near.transform.position = new Vector3(3, 0, 4);
        var far = new GameObject("far") { tag = "Crystal" };
        far.transform.position = new Vector3(30, 0, 0);
        var map = new GameObject("map").AddComponent<Map>();
        map.dist = 10;
        map.player = new GameObject("player").transform;
        map.icons = UiObject("icons");
        map.playerIcon = UiObject("playerIcon", map.icons);
        map.iconNorth = UiObject("north", map.icons);
        map.iconPrefab = UiObject("icon").gameObject;
        map.elems = new[] { new MapElem { objTag = "Crystal", color = Color.red } };

        map.Init();
        EngineHost.Frame();
        // Icons are spawned under map.icons, one per Crystal, beside the player and north icons:
        // four children. The near crystal at world (3, 0, 4) is 5 from the player at the origin,
        // inside dist 10, and shows its (x, z) offset as local (3, 4, 0). The far one, 30 away, is
        // hidden.
        var nearIcon = map.elems[0].icons[0];
        var farIcon = map.elems[0].icons[1];
        Assert.Equal(4, map.icons.childCount);
        Assert.Same(map.icons, nearIcon.parent);
        Assert.Equal(Color.red, nearIcon.GetComponent<Image>().color);
        Assert.True(nearIcon.gameObject.activeSelf);
        Assert.Equal(new Vector3(3, 4, 0), nearIcon.localPosition);
        Assert.False(farIcon.gameObject.activeSelf);

        Object.Destroy(near);
        // The destroyed crystal is gone only after the frame ends, so a further frame is needed
        // before the map can hide its icon.
        EngineHost.Frames(2);
        Assert.False(nearIcon.gameObject.activeSelf);
    }

    [Fact]
    public void ContentSizeFitterResizesOnTheNextOnGui()
    {
        var content = (RectTransform)UiObject("content");
        var fitter = content.gameObject.AddComponent<CustomContentSizeFitter>();
        fitter.verticalFit = true;
        ((RectTransform)UiObject("row1", content)).sizeDelta = new Vector2(100, 50);
        ((RectTransform)UiObject("row2", content)).sizeDelta = new Vector2(80, 70);

        // A direct call leaves the default 100 by 100. After the next frame's OnGUI the height is
        // the rows' 50 + 70 = 120, and the width stays 100 because only the vertical fit is on.
        fitter.FitContentSize();
        Assert.Equal(new Vector2(100, 100), content.sizeDelta);
        EngineHost.Frame();
        Assert.Equal(new Vector2(100, 120), content.sizeDelta);
    }
}
