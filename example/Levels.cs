/*
 * Builds the shared mission chain, the sound list and the hidden resource prefabs, and lays out
 * the two overworld levels from them. MakeAssets must run before BuildLevel, because each level
 * reads the static missions array by index and gives that same array to its MissionsManager. A
 * level is assembled through a Builder: the player with its two pickup triggers, the camera, the
 * resource objects, the elder, the totems, the pet, the managers, the canvas UI and the minimap,
 * and then Done wakes them. The helpers Thing, Totem, Trigger and MakeButton keep each object's
 * repeated setup in one place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The levels (scenes 1 and 2), the mission assets they share, the sound data and the Resources
    /// prefabs, with the values the editor would have saved; art is named placeholders.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Filled by MakeAssets in chain order. BuildLevel picks entries by position (2 elder, 7
        /// match3, 9 phase2, 10 tower defence, 11 puzzle), so inserting or reordering entries
        /// changes which missions the level objects point to.
        /// </summary>
        static Mission[] missions;
        /// <summary>
        /// Created once by MakeAssets and given to the SoundsManager in the first scene.
        /// </summary>
        static SoundsData soundsData;

        /// <summary>
        /// Returns the layer index for a name. Callers turn it into a one-bit mask with 1 &lt;&lt;,
        /// so a layer with index 8 gives the mask 256.
        /// </summary>
        static int Layer(string name) => LayerMask.NameToLayer(name);

        /// <summary>
        /// Creates a mission asset of type T and appends it to the chain. Setting
        /// previous.nextMission links the missions in the order they are made, and the first
        /// mission passes null. The asset name joins the type name and the id, so a CollectMission
        /// with id -1318 is named CollectMission-1318 and gets the sprite mission_-1318.
        /// </summary>
        static T Asset<T>(int id, string text, Mission previous) where T : Mission
        {
            var mission = ScriptableObject.CreateInstance<T>();
            mission.name = typeof(T).Name + id;
            mission.id = id;
            mission.text = text;
            mission.sprite = new Sprite("mission_" + id);
            if (previous != null)
                previous.nextMission = mission;
            return mission;
        }

        /// <summary>
        /// A dialog bound to its mission, keeping the lines in the order given.
        /// </summary>
        static Dialog Talk(Mission mission, string speaker, params string[] lines) =>
            new Dialog { mission = mission, opponentName = speaker, lines = lines };

        /// <summary>The missions' assets: FirstMission, then dialog and collect missions, to the end of phase 3.</summary>
        static void MakeAssets()
        {
            // The first mission starts the chain, so it has no previous mission.
            var first = Asset<FirstMission>(-1204, "Meet your parents", null);
            first.dialog = Talk(first, "Mother", "You are awake at last!", "The village needs sticks for the fire.");
            var sticks = Asset<CollectMission>(-1318, "Collect 3 sticks", first);
            sticks.groupToCollect = ObjectGroup.Stick;
            sticks.count = 3;
            var elder = Asset<DialogMission>(-1422, "Talk to the elder", sticks);
            elder.dialog = Talk(elder, "Elder", "Thank you for the sticks.", "The bushes are full of berries now.");
            var berries = Asset<CollectMission>(-1536, "Collect 3 berries", elder);
            berries.groupToCollect = ObjectGroup.Bush;
            berries.count = 3;
            var quake = Asset<DialogMission>(-1640, "The ground shakes", berries);
            quake.dialog = Talk(quake, "Elder", "Do you feel it? The ground is shaking!");
            // A helper asset that drives the camera shake. The quake mission starts the shake when
            // it is activated and stops it when it is complete.
            var helper = ScriptableObject.CreateInstance<MissionsHelper>();
            quake.onActivaded.AddListener(helper.StartCameraShaking);
            quake.onComplete.AddListener(helper.StopCameraShaking);
            // Each end-of-phase mission carries a closing dialog. Phase 1 ends here, after the
            // quake.
            var phase1 = Asset<EndMissionPhase_1>(-1754, "Go home", quake);
            phase1.dialog = Talk(phase1, "Mother", "It stopped. Let us start the day again.");
            var crystals = Asset<CollectMission>(-1868, "Collect 2 crystals", phase1);
            crystals.groupToCollect = ObjectGroup.Crystal;
            crystals.count = 2;
            var match3 = Asset<MiniGameMission>(-2076, "Win the berry game at the totem", crystals);
            match3.miniGame = MiniGames.GameType.match3;
            // A plain Mission with type nextLevel marks the move through the totem to the next
            // level.
            var travel = Asset<Mission>(-2180, "Travel through the totem", match3);
            travel.type = MissionType.nextLevel;
            var phase2 = Asset<EndMissionPhase_2>(-2284, "Find your parents", travel);
            phase2.dialog = Talk(phase2, "Father", "Here you are! This land is new to us too.");
            var towerDefence = Asset<MiniGameMission>(-2388, "Guard the totem from the beasts", phase2);
            towerDefence.miniGame = MiniGames.GameType.towerDefence;
            var puzzle = Asset<MiniGameMission>(-2492, "Mend the picture at the old totem", towerDefence);
            puzzle.miniGame = MiniGames.GameType.puzzle;
            // Phase 3 closes the chain and also has type nextLevel.
            var phase3 = Asset<EndMissionPhase_3>(-1972, "The totems are awake", puzzle);
            phase3.type = MissionType.nextLevel;
            // Thirteen entries, listed in the same order as the nextMission chain built above.
            missions = new Mission[] { first, sticks, elder, berries, quake, phase1, crystals, match3, travel, phase2, towerDefence, puzzle, phase3 };
            // The mini-game settings are made here too, so they exist before the first scene reads
            // them.
            MakeMiniGameSettings();

            soundsData = ScriptableObject.CreateInstance<SoundsData>();
            var sounds = new List<SoundsManager.SoundItem>();
            // Adds one sound item per SoundType value, so a new enum value gets an entry with a
            // single clip named after it. Step is the only type with two clips, played as a
            // sequence with up to two active at once. Every other type has one clip and at most
            // one active.
            foreach (SoundType type in System.Enum.GetValues(typeof(SoundType)))
                sounds.Add(new SoundsManager.SoundItem
                {
                    name = type.ToString(), type = type, maxActive = type == SoundType.step ? 2 : 1, isSequence = type == SoundType.step,
                    clips = type == SoundType.step ? new[] { new AudioClip("step_1", 0.3f), new AudioClip("step_2", 0.3f) } : new[] { new AudioClip(type.ToString(), 0.5f) },
                });
            soundsData.sounds = sounds.ToArray();

            // The holder is inactive and kept across scene loads, so the prefabs under it stay
            // hidden and survive level changes. They are found through the paths registered below.
            var resources = new GameObject("Resources");
            resources.SetActive(false);
            Object.DontDestroyOnLoad(resources);
            var parents = new GameObject("parents");
            parents.transform.SetParent(resources.transform, false);
            // Each parent gets a disabled Animator on its root and an enabled one on its child
            // model. The child model also carries a material named after the parent.
            foreach (var name in new[] { "Mother", "Father" })
            {
                var parent = new GameObject(name);
                parent.transform.SetParent(parents.transform, false);
                parent.AddComponent<Animator>().enabled = false;
                var model = new GameObject(name + "Model");
                model.transform.SetParent(parent.transform, false);
                model.AddComponent<Animator>();
                model.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
            }
            // Registered by path; "FirstMission/parents" and "LastMission/totemsMPrefab" are the
            // keys that lookups must use.
            EngineHost.RegisterResource("FirstMission/parents", parents);
            var totems = new GameObject("totemsMPrefab");
            totems.transform.SetParent(resources.transform, false);
            totems.AddComponent<MeshRenderer>().sharedMaterial = new Material("TotemsAwake");
            EngineHost.RegisterResource("LastMission/totemsMPrefab", totems);
        }

        /// <summary>A solid object with a placeholder material.</summary>
        static GameObject Thing(Builder b, string name, Vector3 position, Vector3 size, string material, string layer = "Default", string tag = "Untagged")
        {
            var go = b.Make(name);
            go.transform.position = position;
            go.layer = Layer(layer);
            // Resource objects use their group name as the tag, and the minimap entries match on
            // that tag.
            go.tag = tag;
            // The box collider gets the given size, while the object's scale stays at one.
            go.AddComponent<BoxCollider>().size = size;
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(material);
            return go;
        }

        /// <summary>
        /// Makes a 300 by 120 button at (x, y) in its parent's space, with an Image behind it and a
        /// centred label.
        /// </summary>
        static Button MakeButton(Builder b, string name, Transform parent, float x, float y, string label, UnityEngine.Events.UnityAction onClick, PlaySoundKostyl sound)
        {
            var rect = b.MakeUi(name, parent, x, y, 300, 120);
            rect.gameObject.AddComponent<Image>();
            var button = rect.gameObject.AddComponent<Button>();
            // The action's listener is added before the button sound, so on a click the action
            // runs first and then the sound plays.
            button.onClick.AddListener(onClick);
            button.onClick.AddListener(sound.PlayButtonSound);
            b.MakeText(name + "Text", rect, 0, 0, label);
            return button;
        }

        static void BuildLevel(int level)
        {
            // Every object of the level is made through this builder and stays inactive until Done
            // at the end.
            var b = new Builder();
            // Prefix for resource names, so level 1 has the sticks L1Stick1 to L1Stick4 and level
            // 2 has L2Stick1 and so on.
            string l = "L" + level;
            // Each bush material is a single instance, shared by all the bushes and by the
            // TreeController below.
            var matBush = new Material("BushBare");
            var matBushFood = new Material("BushWithBerries");

            // The ground and the cliff go on the Ground and Wall layers that the player's masks
            // test.
            Thing(b, "Ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60), "Grass", "Ground");
            Thing(b, "Cliff", new Vector3(0, 2, 12), new Vector3(20, 4, 1), "Rock", "Wall");
            // Arrival points. Coming from the previous level, the player starts at (0, 1, 0).
            // Coming back from the next level, the player starts at (20, 1, -20), turned 180
            // degrees about y, next to the forward totem at (20, 1, -23).
            var spawnPrevious = b.Make("SpawnFromPreviousLevel").transform;
            spawnPrevious.position = new Vector3(0, 1, 0);
            var spawnNext = b.Make("SpawnFromNextLevel").transform;
            spawnNext.SetPositionAndRotation(new Vector3(20, 1, -20), Quaternion.Euler(0, 180, 0));

            var player = b.Make("Player");
            // The capsule's centre is raised one unit, so the capsule sits above the player's
            // origin.
            player.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            var controller = player.AddComponent<PlayerController>();
            // Each mask is the single bit of its named layer.
            controller.groundMask = 1 << Layer("Ground");
            controller.wallsMask = 1 << Layer("Wall");
            var model = b.Make("PlayerModel", player.transform);
            model.AddComponent<MeshRenderer>().sharedMaterial = new Material("Hero");
            controller.animator = model.AddComponent<Animator>();
            // Two sphere triggers on the player: radius 1.5 for the Collectable layer and radius 2
            // for the Interactable layer.
            controller.collectablesTrigger = Trigger(b, "CollectablesTrigger", player.transform, 1.5f, "Collectable");
            controller.interactablesTrigger = Trigger(b, "InteractablesTrigger", player.transform, 2f, "Interactable");

            var cameraObject = b.Make("Main Camera");
            cameraObject.tag = "MainCamera";
            // The camera sits 10 units up and 10 units back, tilted 45 degrees down, and follows
            // the player.
            cameraObject.transform.SetPositionAndRotation(new Vector3(0, 10, -10), Quaternion.Euler(45, 0, 0));
            cameraObject.AddComponent<Camera>().orthographicSize = 12;
            var follow = cameraObject.AddComponent<CameraFollow>();
            follow.target = player.transform;

            // Positions for each resource group. The same group list also gives the minimap its
            // entries below.
            var groups = new (ObjectGroup group, Vector3[] at)[]
            {
                (ObjectGroup.Stick, new[] { new Vector3(3, 0.2f, 3), new Vector3(-3, 0.2f, 4), new Vector3(5, 0.2f, -2), new Vector3(-5, 0.2f, -3) }),
                (ObjectGroup.Bush, new[] { new Vector3(-6, 0.5f, 6), new Vector3(6, 0.5f, 6), new Vector3(-8, 0.5f, -6), new Vector3(-3, 0.5f, -9) }),
                (ObjectGroup.Crystal, new[] { new Vector3(8, 0.5f, 2), new Vector3(-9, 0.5f, 1) }),
                (ObjectGroup.Log, new[] { new Vector3(10, 0.3f, -8) }),
                (ObjectGroup.Rock, new[] { new Vector3(-10, 0.5f, -9) }),
                (ObjectGroup.SmallStone, new[] { new Vector3(2, 0.1f, -7) }),
            };
            foreach (var (group, at) in groups)
                for (int i = 0; i < at.Length; i++)
                {
                    // The name, material and tag all come from the group. For example, the second
                    // bush in level 2 is named L2Bush2 and tagged Bush.
                    var resource = Thing(b, l + group + (i + 1), at[i], Vector3.one, group.ToString(), tag: group.ToString());
                    // The third bush (i = 2, at (-8, 0.5, -6)) starts bare, and the others start
                    // with berries.
                    if (group == ObjectGroup.Bush)
                        resource.GetComponent<Renderer>().sharedMaterial = i == 2 ? matBush : matBushFood;
                }

            // Setting the component's name renames its game object as well.
            var elder = Thing(b, "Elder", new Vector3(-2, 1, 8), new Vector3(1, 2, 1), "Elder").AddComponent<TalkativeNPC>();
            elder.name = "Elder";
            // The elder's dialog belongs to missions[2], the "Talk to the elder" dialog mission.
            elder.dialogs = new[] { Talk(missions[2], "Elder", "Thank you for the sticks.", "The bushes are full of berries now.") };

            // Level 1 has only the forward totem, tied to the match3 mission. Level 2 adds a
            // backward totem tied to the puzzle, with a dialog for phase 2, and its forward totem
            // is tied to tower defence.
            if (level == 1)
                Totem(b, "ForwardTotem", new Vector3(20, 1, -23), true, (MiniGameMission)missions[7]);
            else
            {
                Totem(b, "BackwardTotem", new Vector3(0, 1, -3), false, (MiniGameMission)missions[11]).dialogs = new[] { Talk(missions[9], "Totem", "The totem remembers your parents.", "They wait by the river.") };
                Totem(b, "ForwardTotem", new Vector3(20, 1, -23), true, (MiniGameMission)missions[10]);
            }

            // The pet gets a Rigidbody and a child model with an Animator.
            var pet = b.Make("Pet");
            pet.AddComponent<Rigidbody>();
            pet.AddComponent<Pet>();
            var petModel = b.Make("PetModel", pet.transform);
            petModel.AddComponent<Animator>();
            petModel.AddComponent<MeshRenderer>().sharedMaterial = new Material("Pet");

            var trees = b.Make("TreeController").AddComponent<TreeController>();
            trees.matBush = matBush;
            trees.matBushFood = matBushFood;
            // The manager gets the shared missions array, so both levels refer to the same mission
            // instances.
            var missionsManager = b.Make("MissionsManager").AddComponent<MissionsManager>();
            missionsManager.missions = missions;

            // The canvas is the size of the screen and centred on it, so child UI coordinates are
            // offsets from the screen centre.
            var canvas = b.MakeUi("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
            var sound = canvas.gameObject.AddComponent<PlaySoundKostyl>();
            // On a 1080 by 1920 screen, the joystick's offset of (-340, -660) puts it 200 right of
            // and 300 up from the bottom-left corner.
            var stick = b.MakeUi("Joystick", canvas, 200 - Screen.width / 2f, 300 - Screen.height / 2f, 160, 160);
            stick.gameObject.AddComponent<Image>();
            stick.gameObject.AddComponent<Joystick>();

            var ui = b.Make("UI_Controller", canvas).AddComponent<UI_Controller>();
            // The Collect and Talk buttons call the player controller's CollectTriggeredItem and
            // InteractWhithTriggered directly.
            ui.collectButton = MakeButton(b, "CollectButton", canvas, 360, -660, "Collect", controller.CollectTriggeredItem, sound).gameObject;
            ui.interactButton = MakeButton(b, "InteractButton", canvas, 360, -500, "Talk", controller.InteractWhithTriggered, sound).gameObject;
            // Inactive at the start, unlike MissionPanel_2, which shows "Find the totems" from the
            // start.
            var missionPanel = b.MakeUi("MissionPanel", canvas, 0, 840, 900, 160, false);
            missionPanel.gameObject.AddComponent<Image>().raycastTarget = false;
            ui.missionPanel = missionPanel.gameObject;
            ui.missionText = b.MakeText("MissionText", missionPanel, 60, 0, "");
            ui.missionImage = b.MakeUi("MissionImage", missionPanel, -380, 0, 120, 120).gameObject.AddComponent<Image>();
            var missionPanel2 = b.MakeUi("MissionPanel_2", canvas, 0, 680, 900, 100);
            missionPanel2.gameObject.AddComponent<Image>().raycastTarget = false;
            ui.missionPanel_2 = missionPanel2.gameObject;
            b.MakeText("MissionPanel_2Text", missionPanel2, 0, 0, "Find the totems");
            // The portal panel starts hidden. Both of its signs sit at the same spot inside it.
            var portal = b.MakeUi("PortalPanel", canvas, 0, 0, 800, 500, false);
            portal.gameObject.AddComponent<Image>();
            ui.portalPanel = portal.gameObject;
            ui.toNextLevelSign = b.MakeText("ToNextLevelSign", portal, 0, 150, "Travel to the next land?").gameObject;
            ui.toPreviousLevelSign = b.MakeText("ToPreviousLevelSign", portal, 0, 150, "Travel back?").gameObject;
            // Travel calls UsePortal, and Stay calls HidePortalPanel.
            MakeButton(b, "PortalButton", portal, -180, -120, "Travel", ui.UsePortal, sound);
            MakeButton(b, "PortalCloseButton", portal, 180, -120, "Stay", ui.HidePortalPanel, sound);

            var dialogs = b.Make("DialogSystem", canvas).AddComponent<DialogSystem>();
            // The dialog panel starts hidden; its Next button calls the DialogSystem's NextLine.
            var dialogPanel = b.MakeUi("DialogPanel", canvas, 0, -200, 1000, 400, false);
            dialogPanel.gameObject.AddComponent<Image>();
            dialogs.dialogPanel = dialogPanel.gameObject;
            dialogs.nameText = b.MakeText("DialogName", dialogPanel, 0, 140, "");
            dialogs.lineText = b.MakeText("DialogText", dialogPanel, 0, 20, "");
            MakeButton(b, "DialogNextButton", dialogPanel, 300, -130, "Next", dialogs.NextLine, sound);

            // The minimap is placed in the upper right, with dist 15 and its icons scaled by 8.
            var map = b.MakeUi("Minimap", canvas, 360, 600, 300, 300).gameObject.AddComponent<Map>();
            map.dist = 15;
            map.player = player.transform;
            map.icons = b.MakeUi("MinimapIcons", map.transform, 0, 0, 300, 300).transform;
            map.icons.localScale = Vector3.one * 8;
            // The icon template sits under an inactive container, so it is never shown itself,
            // even after Done.
            map.iconPrefab = b.MakeUi("MinimapIcon", b.Make("MinimapPrefabs", map.transform, false).transform, 0, 0, 12, 12).gameObject;
            map.iconPrefab.AddComponent<Image>().raycastTarget = false;
            map.playerIcon = b.MakeUi("MinimapPlayer", map.icons, 0, 0, 16, 16).transform;
            map.playerIcon.gameObject.AddComponent<Image>().raycastTarget = false;
            // The north marker sits 140 above the map centre, near the top edge of the 300-high
            // map.
            map.iconNorth = b.MakeUi("MinimapNorth", map.transform, 0, 140, 16, 16).transform;
            map.iconNorth.gameObject.AddComponent<Image>().raycastTarget = false;
            var elems = new List<MapElem>();
            // Adds one map entry per resource group, matched by the group tag: bushes are red and
            // every other group is green.
            foreach (var (group, _) in groups)
                elems.Add(new MapElem { objTag = group.ToString(), color = group == ObjectGroup.Bush ? Color.red : Color.green });
            map.elems = elems.ToArray();

            // Because it is made last, it wakes after everything it is given.
            var location = b.Make("LocationController").AddComponent<LocationController>();
            location.missionsManager = missionsManager;
            location.treeController = trees;
            location.cameraFollow = follow;
            location.player = controller;
            location.map = map;
            location.spawnFromPreviousLevel = spawnPrevious;
            location.spawnFromNextLevel = spawnNext;
            b.Done();
        }

        static TotemNPC Totem(Builder b, string name, Vector3 position, bool toNextLevel, MiniGameMission mission)
        {
            // The material keeps the given name (ForwardTotem or BackwardTotem), while the object
            // is renamed Totem below.
            var totem = Thing(b, name, position, new Vector3(1, 2, 1), name).AddComponent<TotemNPC>();
            totem.name = "Totem";
            // True for the totem that leads forward, false for the backward one.
            totem.toNextLevel = toNextLevel;
            totem.miniGameMission = mission;
            return totem;
        }

        static ItemsTrigger Trigger(Builder b, string name, Transform player, float radius, string layer)
        {
            // A child of the player. The centre (0, 1, 1) puts the sphere one unit up from and one
            // unit ahead of the player's origin.
            var go = b.Make(name, player);
            var sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = radius;
            sphere.center = new Vector3(0, 1, 1);
            var trigger = go.AddComponent<ItemsTrigger>();
            // Only the named layer is in the mask.
            trigger.layers = 1 << Layer(layer);
            return trigger;
        }
    }
}
