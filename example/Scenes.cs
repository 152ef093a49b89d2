/*
 * Registers the six scenes and holds the Builder that every scene builder uses, along with the
 * first scene and the SetField reflection helper. Register makes the assets before the level and
 * mini-game scenes are registered. Main loads scene 0 only after Register returns, so
 * BuildFirstScene finds soundsData and miniGames already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The game's scenes, built in code because the editor's scene files can't be read here: each
    /// object with the field values the editor would have saved. They hold no logic of the game.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            // The numbers 0 to 5 are the scene indices, and 0 is the scene Main loads.
            EngineHost.RegisterScene(0, "FirstScene", BuildFirstScene);
            MakeAssets();
            EngineHost.RegisterScene(1, "Level1", () => BuildLevel(1));
            EngineHost.RegisterScene(2, "Level2", () => BuildLevel(2));
            EngineHost.RegisterScene(3, "match3", BuildMatch3);
            EngineHost.RegisterScene(4, "towerDefence", BuildTowerDefence);
            EngineHost.RegisterScene(5, "puzzle", BuildPuzzle);
        }

        /// <summary>
        /// Builds objects inactive, so that their fields are set before Awake, as a scene file's
        /// are; Done activates them together, waking them in the order they were made.
        /// </summary>
        class Builder
        {
            /// <summary>
            /// Each object made, paired with whether Done should activate it.
            /// </summary>
            readonly List<KeyValuePair<GameObject, bool>> made = new List<KeyValuePair<GameObject, bool>>();

            public GameObject Make(string name, Transform parent = null, bool active = true)
            {
                var go = new GameObject(name);
                // The object is deactivated at once, so no component wakes while its fields are
                // still unset.
                go.SetActive(false);
                // Passing false for worldPositionStays keeps the local coordinates, so UI offsets
                // are relative to the parent.
                if (parent != null)
                    go.transform.SetParent(parent, false);
                // An object made with active set to false stays inactive after Done.
                made.Add(new KeyValuePair<GameObject, bool>(go, active));
                return go;
            }

            public RectTransform MakeUi(string name, Transform parent, float x, float y, float width, float height, bool active = true)
            {
                // The RectTransform takes the place of the plain Transform.
                var rect = Make(name, parent, active).AddComponent<RectTransform>();
                rect.localPosition = new Vector3(x, y, 0);
                rect.sizeDelta = new Vector2(width, height);
                return rect;
            }

            public Text MakeText(string name, Transform parent, float x, float y, string text)
            {
                var label = MakeUi(name, parent, x, y, 600, 80).gameObject.AddComponent<Text>();
                label.text = text;
                // Labels don't take raycasts, so they don't block clicks on the buttons under
                // them.
                label.raycastTarget = false;
                return label;
            }

            public void Done()
            {
                EngineHost.Activate(made.Where(pair => pair.Value).Select(pair => pair.Key));
            }
        }

        static void BuildFirstScene()
        {
            var b = new Builder();
            // The first scene's global managers, made before the UI.
            b.Make("GameController").AddComponent<GameController>();
            b.Make("AdsData").AddComponent<AdsData>();
            b.Make("SoundsManager").AddComponent<SoundsManager>().soundsData = soundsData;
            b.Make("MiniGamesController").AddComponent<MiniGamesController>().settings = miniGames;

            var canvas = b.MakeUi("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            var gdpr = b.Make("GdprWindow", canvas).AddComponent<GdprWindowController>();
            // The hidden consent panel, given to the controller's private window field.
            var panel = b.MakeUi("GdprPanel", gdpr.transform, 0, 0, 900, 900, false);
            panel.gameObject.AddComponent<Image>().color = Color.white;
            SetField(gdpr, "window", panel.gameObject);
            b.MakeText("GdprText", panel, 0, 200, "We use analytics and ads. Accept to play.");
            var accept = b.MakeUi("AcceptButton", panel, 0, -250, 400, 120);
            accept.gameObject.AddComponent<Image>().color = Color.green;
            // The Accept button calls the window controller's Accept.
            accept.gameObject.AddComponent<Button>().onClick.AddListener(gdpr.Accept);
            b.MakeText("AcceptText", accept, 0, 0, "Accept");

            // The loading bar image sits 700 below the centre and is given to FirstSceneManager as
            // its fill.
            var bar = b.MakeUi("LoadingBar", canvas, 0, -700, 800, 40).gameObject.AddComponent<Image>();
            bar.color = Color.yellow;
            b.Make("FirstSceneManager").AddComponent<FirstSceneManager>().loadingFill = bar;
            b.Done();
        }

        /// <summary>A [SerializeField] private field, as the editor sets it.</summary>
        public static void SetField(object target, string field, object value)
        {
            // Walks up the base types, because a private field declared on a base class is not
            // found through the derived type.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            // The exception names the field, so a wrong field name fails while the scene is being
            // built.
            throw new ArgumentException(field);
        }
    }
}
