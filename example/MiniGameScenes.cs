using System.Collections.Generic;
using MiniGames;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The mini-games' scenes and settings, with the values the editor would have saved; art is named placeholders.</summary>
    public static partial class Scenes
    {
        static MiniGamesSO miniGames;

        static void MakeMiniGameSettings()
        {
            miniGames = ScriptableObject.CreateInstance<MiniGamesSO>();
            miniGames.match3.levels = new[]
            {
                new MiniGamesSO.LevelM3 { rows = 8, swapCount = 10, scoreToWin = 600 },
                new MiniGamesSO.LevelM3 { rows = 6, swapCount = 12, scoreToWin = 900, score2ToWin = 2 },
            };
            miniGames.match3.levelsEG = miniGames.match3.levels;
            miniGames.match3.itemsCounts = new[] { 3, 5 };
            miniGames.match3.rewardedItemsCount = 3;
        }

        static GameObject Sprite2D(Builder b, string name, Transform parent, string sprite, bool collider = false)
        {
            var go = b.Make(name, parent);
            go.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
            if (collider)
                go.AddComponent<BoxCollider2D>().size = new Vector2(0.85f, 0.85f);
            return go;
        }

        static Text Window(Builder b, string name, Transform canvas, out GameObject window)
        {
            var rect = b.MakeUi(name, canvas, 0, 0, 900, 700, false);
            rect.gameObject.AddComponent<Image>();
            window = rect.gameObject;
            return b.MakeText(name + "Text", rect, 0, 200, "");
        }

        static void BuildMatch3()
        {
            var b = new Builder();
            var camera = b.Make("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 8;

            var prefabs = b.Make("Prefabs", null, false).transform;
            var colors = new[] { "red", "green", "blue", "yellow", "purple" };
            var candies = new List<GameObject>();
            var bonuses = new List<GameObject>();
            foreach (var color in colors)
            {
                var candy = Sprite2D(b, "candy_" + color, prefabs, "candy_" + color, true);
                candy.AddComponent<Shape>();
                candies.Add(candy);
                var bonus = Sprite2D(b, "bonus_" + color, prefabs, "bonus_" + color, true);
                bonus.AddComponent<Shape>();
                bonuses.Add(bonus);
            }
            var doubleRed = Sprite2D(b, "candydouble_red", prefabs, "candydouble_red", true);
            var doubleShape = doubleRed.AddComponent<Shape>();
            SetField(doubleShape, "isDouble", true);
            doubleShape.singleSprite = candies[0].GetComponent<SpriteRenderer>().sprite;
            var explosion = b.Make("explosion", prefabs);
            Sprite2D(b, "explosion_sprite", explosion.transform, "explosion");

            var shapes = b.Make("ShapesManager").AddComponent<ShapesManager>();
            shapes.itemsMask = 1;
            shapes.mainCamera = camera.GetComponent<Camera>();
            shapes.shapesContainer = b.Make("Shapes").transform;
            shapes.bottomRight = b.Make("BottomRight").transform;
            shapes.bottomRight.position = new Vector3(2.975f, -3, 0);
            shapes.itemBackPrefab = Sprite2D(b, "back", prefabs, "back");
            shapes.ExplosionPrefab = explosion;
            shapes.BonusPrefabs = bonuses.ToArray();
            shapes.missionLevels = new[]
            {
                new ShapesManager.Match3Level { prefabs = candies.ToArray() },
                new ShapesManager.Match3Level { prefabs = new[] { candies[0], candies[1], candies[2], candies[3], doubleRed } },
            };
            shapes.levelsEG = shapes.missionLevels;

            var canvas = b.MakeUi("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            shapes.ScoreText = b.MakeText("ScoreText", canvas, -250, 850, "");
            shapes.score2Text = b.MakeText("Score2Text", canvas, -250, 770, "");
            shapes.swapText = b.MakeText("SwapText", canvas, 250, 850, "");
            shapes.moneyText = b.MakeText("MoneyText", canvas, 250, 770, "");
            var sound = canvas.gameObject.AddComponent<PlaySoundKostyl>();
            MakeButton(b, "BuySwapButton", canvas, 300, -800, "More moves", shapes.BuySwap, sound);

            var windows = b.Make("WindowsManager", canvas).AddComponent<WindowsManager>();
            shapes.windowsManager = windows;
            windows.messages = new[] { "Swap two berries to make a line of three.", "Clear the double berries too." };
            windows.prices = new[] { 5, 8 };
            windows.startText = Window(b, "StartWindow", canvas, out windows.startWindow);
            MakeButton(b, "PlayButton", windows.startWindow.transform, 0, -200, "Play", windows.StartGame, sound);
            b.MakeText("ShopWindowText", Window(b, "ShopWindow", canvas, out windows.shopWindow).transform, 0, 0, "Buy more moves with berries");
            MakeButton(b, "BuySwaps0Button", windows.shopWindow.transform, -200, 0, "3 moves: 5", () => windows.Buy(0), sound);
            MakeButton(b, "BuySwaps1Button", windows.shopWindow.transform, 200, 0, "5 moves: 8", () => windows.Buy(1), sound);
            var reward = MakeButton(b, "RewardedSwapsButton", windows.shopWindow.transform, 0, -150, "Watch: 3 moves", () => { }, sound).gameObject.AddComponent<RewardButton>();
            reward.GetComponent<Button>().onClick.AddListener(reward.ShowRewardedVideo);
            reward.OnSuccess.AddListener(shapes.Rewarded);
            MakeButton(b, "ShopCloseButton", windows.shopWindow.transform, 0, -300, "Close", () => windows.ShowShop(false), sound);
            var noMoney = b.MakeUi("NoMoneyPanel", windows.shopWindow.transform, 0, 0, 800, 400, false);
            noMoney.gameObject.AddComponent<Image>();
            windows.noMoneyPanel = noMoney.gameObject;
            b.MakeText("NoMoneyText", noMoney, 0, 80, "Not enough berries");
            MakeButton(b, "NoMoneyCloseButton", noMoney, 0, -100, "OK", windows.CloseNoMoney, sound);
            windows.endText = Window(b, "EndWindow", canvas, out windows.endWindow);
            MakeButton(b, "ContinueButton", windows.endWindow.transform, 0, -200, "Continue", windows.Exit, sound);
            b.Done();
        }
    }
}
