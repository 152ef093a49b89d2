/*
 * Tracks the world objects of each ObjectGroup tag, each paired with a TreeInfo health, and moves
 * them between the collectable and default layers to allow or block picking them up. Init builds a
 * group for each tag present in the scene and restores collected state from the save. DeleteRes
 * spends health, and SaveObjects writes the names of emptied objects back. Bushes are never
 * deactivated: an empty bush shows matBush on the default layer, and Update periodically refills
 * bushes far from the player.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TreeController: MonoBehaviour
{
    /// <summary>
    /// Per-group state: enabled says whether collecting is allowed, and t is the countdown used by
    /// Update.
    /// </summary>
    public class ObjectsData
    {
        public bool enabled;
        public float t;
        public Dictionary<GameObject, TreeInfo> objects;       
        /// <summary>
        /// Adds the frame time and returns true once t passes resumeTimer, resetting it; with 15 it
        /// fires about every 15 s.
        /// </summary>
        public bool Update(float resumeTimer)
        {
            t += Time.deltaTime;
            if (t > resumeTimer)
            {
                t = 0;
                return true;
            }
            return false;
        }
    }

    public Dictionary<ObjectGroup, ObjectsData> objectsDictionary = new Dictionary<ObjectGroup, ObjectsData>();

    private readonly float tDelta = 5;

	[SerializeField] private string defaultLayerName = "Default";
    /// <summary>
    /// The layer is looked up by name on each read, and Unity returns -1 for an unknown name.
    /// </summary>
    public int DefaultLayer { get { return LayerMask.NameToLayer(defaultLayerName); } }

    [SerializeField] private string collectablesLayerName = "Collectable";
    public int CollectablesLayer { get { return LayerMask.NameToLayer(collectablesLayerName); } }

	[SerializeField] private string interactableLayerName = "Interactable";
    public int InteractableLayer { get { return LayerMask.NameToLayer(interactableLayerName); } }

	[SerializeField] private string transparentLayerName = "TransparentFX";
    public int TransparentLayer { get { return LayerMask.NameToLayer(transparentLayerName); } }

    public Material matBush;
	public Material matBushFood;
    public float resumeTimer = 15;
    public float sqrDist = 2500;

    private bool isInited;
    private ObjectsData bushesData;
    private Transform playerTransform;

	private void Awake()
	{
        isInited = false;
    }

    public void Init()
    {
        bool bushesUnlocked = GameController.Instance.saveManager.dataGame.BushesUnlocked;

        string[] keys = System.Enum.GetNames(typeof(ObjectGroup));
        for (int i = 0; i < keys.Length; i++)
        {
            if (GameObject.FindGameObjectsWithTag(keys[i]).Length > 0)
            {
                objectsDictionary.Add((ObjectGroup)System.Enum.Parse(typeof(ObjectGroup), keys[i]), new ObjectsData());
            }
        }

        float t = 0;
        foreach (var pair in objectsDictionary)
        {
            // Only bushes can start enabled, and only if the save marks them unlocked; every other
            // group starts on the default layer until SetResoursesEnabled.
            pair.Value.enabled = pair.Key == ObjectGroup.Bush && bushesUnlocked;
            // Start times are staggered by tDelta in dictionary order: 0, 5, 10 and so on.
            pair.Value.t = t;
            pair.Value.objects = new Dictionary<GameObject, TreeInfo>();
            string[] collectedItems = GameController.Instance.saveManager.dataObjects.GetCollectedItems(pair.Key);
            GameObject[] objects = GameObject.FindGameObjectsWithTag(pair.Key.ToString());

			int layerDef = DefaultLayer;
            int layerCol = pair.Value.enabled ? CollectablesLayer : layerDef;

			if (pair.Key == ObjectGroup.Bush)
			{
                int i;
                TreeInfo treeinfo;
                for (i = 0; i < objects.Length; i++)
                {
                    treeinfo = new TreeInfo(1);
                    // A collected bush stays active but shows matBush on the default layer with
                    // health 0.
                    if (collectedItems.Contains(objects[i].name))
                    {
                        treeinfo.health = 0;
                        objects[i].layer = layerDef;
                        objects[i].GetComponent<Renderer>().sharedMaterial = matBush;
                        pair.Value.objects.Add(objects[i], treeinfo);
                    }
                    else
                    {
                        // An uncollected bush is collectable only if it shows matBushFood and
                        // bushes are enabled; otherwise it sits on the default layer with health
                        // 0.
                        objects[i].layer = objects[i].GetComponent<Renderer>().sharedMaterial == matBushFood ? layerCol : layerDef;
						treeinfo.health = objects[i].layer == layerDef ? 0 : 1;
                        pair.Value.objects.Add(objects[i], treeinfo);
                    }
                }
			}
            else
            {
                for (int i = 0; i < objects.Length; i++)
                {
                    TreeInfo treeinfo = new TreeInfo(1);
                    if (collectedItems.Contains(objects[i].name))
                    {
                        treeinfo.health = 0;
                        // Collected non-bush objects are deactivated but still tracked with health
                        // 0, so SaveObjects keeps listing them.
                        objects[i].SetActive(false);
                    }
                    objects[i].layer = layerCol;
                    pair.Value.objects.Add(objects[i], treeinfo);
                }
            }
            t += tDelta;
        }

        // Requires at least one Bush-tagged object in the scene, or the indexer throws.
        bushesData = objectsDictionary[ObjectGroup.Bush];
        playerTransform = PlayerController.Instance.transform;
        isInited = true;
    }

    private void Update()
    {
        // Every resumeTimer seconds while bushes are enabled, each bush farther than the square
        // root of sqrDist (50 for 2500) gets a 20% chance to refill to full health, the
        // collectable layer and matBushFood.
        if (isInited && bushesData.enabled && bushesData.Update(resumeTimer))
        {
            float sqrR = 0;
            foreach (var pair in bushesData.objects)
            {
                sqrR = (playerTransform.position - pair.Key.transform.position).sqrMagnitude;
                if (sqrR > sqrDist && Random.value < 0.2f)
                {
                    pair.Value.health = pair.Value.healthMax;
                    pair.Key.layer = CollectablesLayer;
                    pair.Key.GetComponent<Renderer>().sharedMaterial = matBushFood;
                }
            }
        }
    }

    public bool DeleteRes(GameObject go, ObjectGroup og, int hp = 1)
    {
        // Throws if the group or object is not tracked; health can go far below zero, for example
        // 1 - 1000000.
        TreeInfo treeinfo = objectsDictionary[og].objects[go];
        treeinfo.health -= hp;
        if (treeinfo.health <= 0)
        {
			if (og == ObjectGroup.Bush)
			{
                go.GetComponent<Renderer>().sharedMaterial = matBush;
                go.layer = DefaultLayer;
            }
            else
            {
                go.SetActive(false);
            }
            return true;
        }
        return false;
    }

    public void SetResoursesEnabled(ObjectGroup objectGroup, bool enabled)
    {
        ObjectsData objectsData = objectsDictionary[objectGroup];
        if (objectsData.enabled != enabled)
        {
            objectsData.enabled = enabled;
            if (objectGroup == ObjectGroup.Bush)
            {
                if (enabled)
                {
                    GameController.Instance.saveManager.dataGame.BushesUnlocked = true;
                }
                int colLayer = CollectablesLayer;
                int defLayer = DefaultLayer;
                foreach (var item in objectsData.objects)
                {
					// Bushes become collectable only when enabling and only if they show
					// matBushFood; disabling moves every bush to the default layer. Enabling also
					// saves BushesUnlocked, and disabling leaves it set.
					item.Key.layer = item.Key.GetComponent<Renderer>().sharedMaterial != matBushFood || !enabled ? defLayer : colLayer;
                }
            }
            else
            {
                // Every object of a non-bush group switches layer, including collected,
                // deactivated ones.
                int l = !enabled ? DefaultLayer : CollectablesLayer;
                foreach (var item in objectsData.objects)
                {
                    item.Key.layer = l;
                }
            }

        }
    }

    public void SaveObjects()
    {
        List<string> collectedItems = new List<string>();
        foreach (var pair in objectsDictionary)
        {
            collectedItems.Clear();
            if (pair.Key == ObjectGroup.Bush)
            {
                foreach (var item in pair.Value.objects)
                {
                    // A bush counts as collected only while it is empty and still shows matBush,
                    // so a bush refilled by Update drops out of the list.
                    if (item.Value.health <= 0 && item.Key.GetComponent<Renderer>().sharedMaterial == matBush)
                        collectedItems.Add(item.Key.name);
                }
            }
            else
            {
                foreach (var item in pair.Value.objects)
                {
                    if (item.Value.health <= 0)
                        collectedItems.Add(item.Key.name);
                }
            }
            // Each group's saved list is replaced; ToArray copies the shared list before it is
            // cleared for the next group.
            GameController.Instance.saveManager.dataObjects.SetCollectedItems(pair.Key,  collectedItems.ToArray());
        }
    }
}

/// <summary>
/// Health starts at the maximum; healthMax is what TreeController restores when a bush refills.
/// </summary>
public class TreeInfo
{
    public int health;
    public int healthMax;

    public TreeInfo(int hp)
    {
        health = hp;
        healthMax = health;
    }
}
