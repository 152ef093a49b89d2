/*
 * Makes the mini-game settings asset and builds the match3, tower defence and puzzle scenes. Each
 * scene builder uses its own Builder, the same orthographic camera setup and a Windows set (start,
 * shop, no-money and end windows bound to a WindowsManager), then wakes everything with Done.
 * Prefab templates are made under an inactive Prefabs container so they stay hidden.
 * MakeMiniGameSettings is called from MakeAssets and fills the static miniGames, which the first
 * scene gives to MiniGamesController.
 */
using System.Collections.Generic;
using MiniGames;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The mini-games' scenes and settings, with the values the editor would have saved; art is named placeholders.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The settings asset for all three mini-games, set by MakeMiniGameSettings.
        /// </summary>
        static MiniGamesSO miniGames;

        static void MakeMiniGameSettings()
        {
            miniGames = ScriptableObject.CreateInstance<MiniGamesSO>();
            // Two match3 levels. The first has 8 rows, 10 swaps and a winning score of 600. The
            // second has 6 rows, 12 swaps, a winning score of 900 and a second score of 2.
            miniGames.match3.levels = new[]
            {
                new MiniGamesSO.LevelM3 { rows = 8, swapCount = 10, scoreToWin = 600 },
                new MiniGamesSO.LevelM3 { rows = 6, swapCount = 12, scoreToWin = 900, score2ToWin = 2 },
            };
            // This is the same array instance, so a change to one level list shows in the other.
            miniGames.match3.levelsEG = miniGames.match3.levels;
            // These counts are quoted in the shop button labels of BuildMatch3, with the prices
            // and the rewarded count, so those labels must change along with them.
            miniGames.match3.itemsCounts = new[] { 3, 5 };
            miniGames.match3.rewardedItemsCount = 3;
            // Tower defence has six enemies in the normal level and ten in levelsEG.
            // impossibleLevelsEG has fifty, spawning four times as fast and moving four times as
            // fast.
            miniGames.towerDefence.levels = new[] { new MiniGamesSO.LevelTD { enemiesCount = 6, spawnRate = 0.5f, moveSpeed = 1 } };
            miniGames.towerDefence.levelsEG = new[] { new MiniGamesSO.LevelTD { enemiesCount = 10, spawnRate = 0.5f, moveSpeed = 1 } };
            miniGames.towerDefence.impossibleLevelsEG = new[] { new MiniGamesSO.LevelTD { enemiesCount = 50, spawnRate = 2, moveSpeed = 4 } };
        }

        /// <summary>
        /// Makes a sprite object. When collider is set, it also gets a 0.85 square BoxCollider2D,
        /// slightly smaller than one unit.
        /// </summary>
        static GameObject Sprite2D(Builder b, string name, Transform parent, string sprite, bool collider = false)
        {
            var go = b.Make(name, parent);
            go.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
            if (collider)
                go.AddComponent<BoxCollider2D>().size = new Vector2(0.85f, 0.85f);
            return go;
        }

        /// <summary>
        /// Makes a hidden 900 by 700 window with an Image, passed out through window. It returns
        /// the window's text, placed 200 above the centre.
        /// </summary>
        static Text Window(Builder b, string name, Transform canvas, out GameObject window)
        {
            var rect = b.MakeUi(name, canvas, 0, 0, 900, 700, false);
            rect.gameObject.AddComponent<Image>();
            window = rect.gameObject;
            return b.MakeText(name + "Text", rect, 0, 200, "");
        }

        /// <summary>A mini-game's windows: the start message, the shop with its no-money panel, and the end.</summary>
        static WindowsManager Windows(Builder b, RectTransform canvas, PlaySoundKostyl sound, params string[] messages)
        {
            // Every window starts hidden, and its buttons call the WindowsManager's own methods.
            var windows = b.Make("WindowsManager", canvas).AddComponent<WindowsManager>();
            windows.messages = messages;
            // The out argument sets the manager's window field in the same call that returns its
            // text.
            windows.startText = Window(b, "StartWindow", canvas, out windows.startWindow);
            MakeButton(b, "PlayButton", windows.startWindow.transform, 0, -200, "Play", windows.StartGame, sound);
            Window(b, "ShopWindow", canvas, out windows.shopWindow).text = "Buy more moves with berries";
            // The Close button passes false to ShowShop.
            MakeButton(b, "ShopCloseButton", windows.shopWindow.transform, 0, -300, "Close", () => windows.ShowShop(false), sound);
            // The no-money panel is a child of the shop window, so it can only be seen while the
            // shop is open.
            var noMoney = b.MakeUi("NoMoneyPanel", windows.shopWindow.transform, 0, 0, 800, 400, false);
            noMoney.gameObject.AddComponent<Image>();
            windows.noMoneyPanel = noMoney.gameObject;
            b.MakeText("NoMoneyText", noMoney, 0, 80, "Not enough berries");
            MakeButton(b, "NoMoneyCloseButton", noMoney, 0, -100, "OK", windows.CloseNoMoney, sound);
            windows.endText = Window(b, "EndWindow", canvas, out windows.endWindow);
            MakeButton(b, "ContinueButton", windows.endWindow.transform, 0, -200, "Continue", windows.Exit, sound);
            return windows;
        }

        /// <summary>
        /// The camera sits ten units back on z, with orthographic size 8, and is tagged MainCamera.
        /// </summary>
        static GameObject MiniGameCamera(Builder b)
        {
            var camera = b.Make("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>().orthographicSize = 8;
            return camera;
        }

        static void BuildMatch3()
        {
            var b = new Builder();
            var camera = MiniGameCamera(b);

            // An inactive container: the prefabs made under it are marked active themselves but
            // stay hidden.
            var prefabs = b.Make("Prefabs", null, false).transform;
            var colors = new[] { "red", "green", "blue", "yellow", "purple" };
            var candies = new List<GameObject>();
            var bonuses = new List<GameObject>();
            // Makes one candy prefab and one bonus prefab per colour, each with a Shape and a
            // collider, in the same colour order.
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
            // isDouble is a private field, so it is set through reflection. singleSprite is the
            // plain red candy's sprite.
            SetField(doubleShape, "isDouble", true);
            doubleShape.singleSprite = candies[0].GetComponent<SpriteRenderer>().sprite;
            var explosion = b.Make("explosion", prefabs);
            Sprite2D(b, "explosion_sprite", explosion.transform, "explosion");

            var shapes = b.Make("ShapesManager").AddComponent<ShapesManager>();
            // Mask 1 selects layer 0, the Default layer that the candies are made on.
            shapes.itemsMask = 1;
            shapes.mainCamera = camera.GetComponent<Camera>();
            shapes.shapesContainer = b.Make("Shapes").transform;
            shapes.bottomRight = b.Make("BottomRight").transform;
            // The bottom-right marker is placed at (2.975, -3, 0).
            shapes.bottomRight.position = new Vector3(2.975f, -3, 0);
            shapes.itemBackPrefab = Sprite2D(b, "back", prefabs, "back");
            shapes.ExplosionPrefab = explosion;
            shapes.BonusPrefabs = bonuses.ToArray();
            // Level one uses all five candies. Level two replaces the purple candy with the double
            // red one.
            shapes.missionLevels = new[]
            {
                new ShapesManager.Match3Level { prefabs = candies.ToArray() },
                new ShapesManager.Match3Level { prefabs = new[] { candies[0], candies[1], candies[2], candies[3], doubleRed } },
            };
            // levelsEG shares this same array.
            shapes.levelsEG = shapes.missionLevels;

            var canvas = b.MakeUi("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            // The score texts are on the left and the swap and money texts on the right, near the
            // top of the screen.
            shapes.ScoreText = b.MakeText("ScoreText", canvas, -250, 850, "");
            shapes.score2Text = b.MakeText("Score2Text", canvas, -250, 770, "");
            shapes.swapText = b.MakeText("SwapText", canvas, 250, 850, "");
            shapes.moneyText = b.MakeText("MoneyText", canvas, 250, 770, "");
            var sound = canvas.gameObject.AddComponent<PlaySoundKostyl>();
            MakeButton(b, "BuySwapButton", canvas, 300, -800, "More moves", shapes.BuySwap, sound);

            var windows = Windows(b, canvas, sound, "Swap two berries to make a line of three.", "Clear the double berries too.");
            shapes.windowsManager = windows;
            // prices[0] = 5 and prices[1] = 8 match Buy(0) and Buy(1) below and the buttons'
            // labels.
            windows.prices = new[] { 5, 8 };
            MakeButton(b, "BuySwaps0Button", windows.shopWindow.transform, -200, 0, "3 moves: 5", () => windows.Buy(0), sound);
            MakeButton(b, "BuySwaps1Button", windows.shopWindow.transform, 200, 0, "5 moves: 8", () => windows.Buy(1), sound);
            // The button's own action is empty. A click then plays the sound and shows the
            // rewarded video, and success calls shapes.Rewarded.
            var reward = MakeButton(b, "RewardedSwapsButton", windows.shopWindow.transform, 0, -150, "Watch: 3 moves", () => { }, sound).gameObject.AddComponent<RewardButton>();
            reward.GetComponent<Button>().onClick.AddListener(reward.ShowRewardedVideo);
            reward.OnSuccess.AddListener(shapes.Rewarded);
            // Moved to last sibling after the buy buttons are added, so the panel draws over them.
            windows.noMoneyPanel.transform.SetAsLastSibling();
            b.Done();
        }

        static void BuildTowerDefence()
        {
            // Only the camera object is made here; no component in this scene gets a reference to
            // it.
            var b = new Builder();
            MiniGameCamera(b);
            var prefabs = b.Make("Prefabs", null, false).transform;
            var explosion = Sprite2D(b, "explosion", prefabs, "explosion");
            var enemies = new List<TdEnemy>();
            // Makes a ground enemy and a flying enemy, each with a trigger collider, a trail child
            // and isLeft set.
            foreach (var (name, onGround) in new[] { ("GroundEnemy", true), ("FlyingEnemy", false) })
            {
                var enemy = Sprite2D(b, name, prefabs, name);
                enemy.AddComponent<BoxCollider2D>().isTrigger = true;
                var td = enemy.AddComponent<TdEnemy>();
                td.onGround = onGround;
                td.isLeft = true;
                b.Make(name + "Trail", enemy.transform).AddComponent<CustomTrailRenderer>();
                enemies.Add(td);
            }
            // The ground sprite is at z 1, behind the tower at z 0.
            Sprite2D(b, "Ground", null, "ground").transform.position = new Vector3(0, -6.5f, 1);
            var tower = Sprite2D(b, "Tower", null, "tower");
            tower.transform.position = new Vector3(0, -5, 0);
            var towerCollider = tower.AddComponent<BoxCollider2D>();
            towerCollider.isTrigger = true;
            // A 1 by 20 trigger centred on the tower, spanning y from -15 to 5 at x 0.
            towerCollider.size = new Vector2(1, 20);
            tower.AddComponent<Tower>().explosionPrefab = explosion;

            var controller = b.Make("TowerDefenceController").AddComponent<TowerDefenceController>();
            controller.enemyPrefabs = enemies.ToArray();
            // The spawn points are 5.5 units to either side of x 0, at height -5.5.
            controller.leftSpawn = b.Make("LeftSpawn").transform;
            controller.leftSpawn.position = new Vector3(-5.5f, -5.5f, 0);
            controller.rightSpawn = b.Make("RightSpawn").transform;
            controller.rightSpawn.position = new Vector3(5.5f, -5.5f, 0);
            // Sprites for enemies that have been tapped.
            controller.tappedGroundSprite = new Sprite("GroundEnemy_tapped");
            controller.tappedFlyingSprite = new Sprite("FlyingEnemy_tapped");
            var canvas = b.MakeUi("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            controller.windowsManager = Windows(b, canvas, canvas.gameObject.AddComponent<PlaySoundKostyl>(), "Tap the beasts before they reach the totem.");
            b.Done();
        }

        static void BuildPuzzle()
        {
            var b = new Builder();
            var camera = MiniGameCamera(b);
            var controller = b.Make("PuzzleController").AddComponent<PuzzleController>();
            controller.mainCamera = camera.GetComponent<Camera>();
            // Overlap queries see only the PuzzleSlot layer, so they never match the parts
            // themselves.
            controller.contactFilter = new ContactFilter2D { useLayerMask = true, layerMask = 1 << Layer("PuzzleSlot") };
            // The scatter area spans x from -3 to 3 and y from -6 to -3, below the picture grid.
            controller.scatterArea = new Rect(-3, -6, 6, 3);
            for (int i = 0; i < 4; i++)
            {
                // A 2 by 2 grid of slots: i = 0 gives (-1, 3), 1 gives (1, 3), 2 gives (-1, 1) and
                // 3 gives (1, 1).
                var place = new Vector3(-1 + 2 * (i % 2), 3 - 2 * (i / 2), 0);
                var slot = b.Make("Slot" + (i + 1));
                slot.layer = Layer("PuzzleSlot");
                slot.transform.position = place;
                slot.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                var part = Sprite2D(b, "Part" + (i + 1), null, "picture_" + (i + 1));
                // Each part starts on its slot, one unit nearer the camera, with a collider a
                // little smaller than the slot's.
                part.transform.position = place + Vector3.back;
                part.AddComponent<BoxCollider2D>().size = new Vector2(1.8f, 1.8f);
                part.AddComponent<PuzzlePart>();
            }
            var canvas = b.MakeUi("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            controller.windowsManager = Windows(b, canvas, canvas.gameObject.AddComponent<PlaySoundKostyl>(), "Put the picture together.");
            b.Done();
        }
    }
}
