/*
 * Moves the player from joystick input, keeps it aligned to the ground beneath it, slows it at
 * walls and ledges, and freezes it during a timed collect animation. The magnitude of joyDir sets
 * whether and how fast it moves, while moveDirection from UpdateMove sets where it turns. Update
 * does nothing until Init, because both the joystick subscription and rotateToGround are set only
 * there. The inventory keeps berries (the Bush group) in gameData.BerriesCount and other groups in
 * a dictionary written back to the save as parallel name and count arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerController : MonoBehaviour
{
    public LayerMask groundMask;
    public LayerMask wallsMask;
    public Animator animator;
    public ItemsTrigger collectablesTrigger;
    public ItemsTrigger interactablesTrigger;

    public float speed = 10;
    public float speedTurn = 60;
    public float runSpeedMultiplayer = 1.5f;
    public float acceleration = 2;
    public float turnDecelerationCoef = 270;
    public float collectAnimationDuration = 1;
    public float stepSoundsRate = 0.5f;
    public float wallsCheckHeightCoef = 0;

    [HideInInspector] public bool checkGround;

    private Vector2 joyDir;
    private Vector3 moveDirection;
    private Vector3 newPosition;
    private Vector3 rayDownDirection;
    private CapsuleCollider capsuleCollider;
    private Quaternion newRotation;
    private TreeController treeController;
    private RaycastHit hit;
    private SaveDataGame gameData;
    private Dictionary<ObjectGroup, int> invetory;

    private System.Action onAnimated;
    private float wallInFront = 1;
    private float speedMultiplayer;
    private float currentAnimation;
    private float stepTimer;
    private float groundY = float.MinValue;
    private bool rotateToGround;

    /// <summary>
    /// Awake sets this field; the Instance getter falls back to a scene search if it is read before
    /// Awake.
    /// </summary>
    private static PlayerController instance;

	public float SpeedMultiplayer
	{
		get
		{
			return speedMultiplayer;
		}
	}

	public static PlayerController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<PlayerController>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		rotateToGround = false;
        invetory = new Dictionary<ObjectGroup, int>();
	}

	void OnDestroy()
	{
		Joystick.onJoystickUpdate -= UpdateJoy;
	}

    public void Init()
    {
        // Removed again in OnDestroy, so the static callback does not hold a destroyed player.
        Joystick.onJoystickUpdate += UpdateJoy;
        capsuleCollider = GetComponent<CapsuleCollider>();
        treeController = LocationController.Instance.treeController;

        RaycastHit hit;
        // Snaps to ground found within 5 units below the spawn point; if nothing is hit, the
        // position and facing are left as they are.
        if (Physics.Raycast(LocationController.Instance.GetPlayerSpawn().position, Vector3.down, out hit, 5, groundMask))
        {
            transform.position = hit.point;
            transform.forward = LocationController.Instance.GetPlayerSpawn().forward;
        }

        rotateToGround = true;
        rayDownDirection = -transform.up;
        gameData = GameController.Instance.saveManager.dataGame;
        string[] objs = gameData.CollectedItems;
        int[] counts = gameData.CollectedCounts;
        // Name i pairs with count i; each name must parse as an ObjectGroup member or Enum.Parse
        // throws, and a repeated name makes Add throw.
        for (int i = 0; i < objs.Length; i++)
        {
            invetory.Add((ObjectGroup)Enum.Parse(typeof(ObjectGroup), objs[i]), counts[i]);
        }
    }

    public void UpdateMove(Vector3 direction)
    {
        moveDirection = direction;
    }

    public void UpdateJoy(Vector2 joyDir)
    {
		this.joyDir = joyDir;
    }

    /// <summary>
    /// Rotate runs every frame. Movement runs only when no collect animation is playing; otherwise
    /// the timer counts down, and when it reaches zero it clears the animator flag and runs the
    /// queued onAnimated once.
    /// </summary>
    void Update()
    {
        Rotate();

        if (currentAnimation <= 0)
        {
            TranslateMove();
        }
        else
        {
            currentAnimation -= Time.deltaTime;
            if (currentAnimation <= 0)
            {
                animator.SetBool("ActionAnimation", false);
                if (onAnimated != null)
                {
                    onAnimated();
                    onAnimated = null;
                }
            }
        }

    }

    private void Rotate()
    {
        if (rotateToGround)
        {
            // The ray direction eases toward the current down vector at deltaTime/2 per frame,
            // smoothing sudden slope changes.
            rayDownDirection = Vector3.Lerp(rayDownDirection, -transform.up, Time.deltaTime / 2);
            Ray ray = new Ray(transform.position + capsuleCollider.center + transform.up * capsuleCollider.radius, rayDownDirection);

            // The ray length is 2.5 radii when checkGround is set and 10 otherwise. On a miss, hit
            // still holds the last result written by this method, CheckGround or CheckWallInFront,
            // and that result is used if it has a collider.
            if (Physics.Raycast(ray, out hit, checkGround ? (capsuleCollider.radius * 2.5f) : 10, groundMask, QueryTriggerInteraction.Ignore) || hit.collider != null)
            {
                groundY = hit.point.y;
                // The cross product of right and the surface normal lies in the surface and points
                // forward, so facing eases onto the slope; capping y at 0.5 limits how far the
                // player pitches up.
                Vector3 forward = Vector3.Lerp(transform.forward, Vector3.Cross(transform.right, hit.normal).normalized, Time.deltaTime * 4);
                forward.y = Mathf.Min(forward.y, 0.5f);
                transform.LookAt(transform.position + forward, Vector3.up);
            }
        }
    }

    private void TranslateMove()
    {
        if (joyDir != Vector2.zero)
        {
            newRotation = Quaternion.LookRotation(moveDirection, transform.up);
            
            // The target speed is clamp(joy² + 0.5) minus clamp(turn angle /
            // turnDecelerationCoef), and the stored speed eases toward it. For example, joy length
            // 0.5 gives 0.75, and a 90° turn with 270 subtracts 0.333, for a target of about 0.42.
            // A negative target ends in the standing branch below.
            speedMultiplayer = Mathf.Lerp(speedMultiplayer, Mathf.Clamp(joyDir.sqrMagnitude + 0.5f, 0f, 1f) - 
                Mathf.Clamp(Quaternion.Angle(transform.rotation, newRotation) / turnDecelerationCoef, 0f, 1f), Time.deltaTime * acceleration);
            // Lerp clamps its factor to 1, so with speedTurn 60 at about 60 fps the turn is nearly
            // immediate.
            newRotation = Quaternion.Lerp(transform.rotation, newRotation, Time.deltaTime * speedTurn);

            if (checkGround && speedMultiplayer != 0)
            {
                CheckGround();
            }

            if (speedMultiplayer != 0)
            {
                // A wall scales both the stored speed and the step itself by 0.2. For example,
                // speed 0.8 becomes 0.16, and that frame's step uses 0.032 times speed.
                CheckWallInFront();
                speedMultiplayer *= wallInFront;
                // Speeds from 0.1 to 0.2 walk at base speed with no step sounds, speeds of 0.2 and
                // above run with runSpeedMultiplayer and step sounds, and lower values, including
                // negatives, stay in place.
                if (speedMultiplayer > 0.1f && speedMultiplayer < 0.2)
                {
                    newPosition = transform.position + transform.forward * wallInFront * speedMultiplayer * speed * Time.deltaTime;
                }
                else if (speedMultiplayer >= 0.2f)
                {
                    newPosition = transform.position + transform.forward * wallInFront * speedMultiplayer * runSpeedMultiplayer * speed * Time.deltaTime;
                    stepTimer += Time.deltaTime;
                    // The step interval shrinks as speed rises; for example, rate 0.5 at speed 0.8
                    // plays a step every 0.1 s.
                    if (stepTimer > stepSoundsRate * (1 - speedMultiplayer))
                    {
                        SoundsManager.Instance.PlaySoundType(SoundType.step);
                        stepTimer = 0;
                    }
                }
                else
                {
                    newPosition = transform.position;
                }
            }
            else
            {
                newPosition = transform.position;
            }

            // Height eases toward the last ground y found by Rotate; until Rotate finds ground,
            // groundY stays at MinValue and the height is kept.
            newPosition.y = groundY == float.MinValue ? newPosition.y : Mathf.Lerp(newPosition.y, groundY, Time.deltaTime * 2f);
            transform.SetPositionAndRotation(newPosition, newRotation);

            animator.SetFloat("MoveSpeed", speedMultiplayer);
        }
        else
        {
            // With no input, speed decays toward 0 at 3·deltaTime per frame; the animator is only
            // updated while speed is at least 0.04, so it keeps the last value above that.
            speedMultiplayer = Mathf.Lerp(speedMultiplayer, 0, Time.deltaTime * 3);
            if (speedMultiplayer >= 0.04f)
            {
                animator.SetFloat("MoveSpeed", speedMultiplayer);
            }
        }
    }

    private void CheckWallInFront()
    {
        // Casts a sphere of half the capsule radius from the capsule center, raised by
        // wallsCheckHeightCoef, forward by 0.55 of the capsule height.
        float r = capsuleCollider.radius * 0.5f;
        Vector3 p1 = transform.position + capsuleCollider.center + transform.up * r * wallsCheckHeightCoef;

        if (Physics.SphereCast(p1, r, transform.forward, out hit, capsuleCollider.height * 0.55f, wallsMask))
        {
            wallInFront = 0.2f;
        }
        else
        {
            wallInFront = 1;
        }
    }

    private void CheckGround()
    {
        // Casts down 3 radii from a point half a capsule height ahead and one radius up; with no
        // ground there, movement stops for the frame.
        Vector3 p1 = transform.position + capsuleCollider.center + transform.forward * capsuleCollider.height / 2 + transform.up * capsuleCollider.radius;
        if (!Physics.Raycast(p1, -transform.up, out hit, capsuleCollider.radius * 3, groundMask))
        {
            speedMultiplayer = 0;
        }
    }

    /// <summary>
    /// Ignored while an animation plays; otherwise it needs at least one triggered collectable, or
    /// the index throws. The object leaves the trigger immediately, its tag is parsed as its group,
    /// and the reward is given only when the animation ends, through onAnimated.
    /// </summary>
    public void CollectTriggeredItem()
    {
        if (currentAnimation > 0)
        {
            return;
        }

        GameObject triggeredObj = collectablesTrigger.triggeredObjects[0].gameObject;

        PlayCollectAnimation();
        collectablesTrigger.OnTriggerExit(triggeredObj.GetComponent<Collider>());

        ObjectGroup group = (ObjectGroup)Enum.Parse(typeof(ObjectGroup), triggeredObj.tag);
        // Update clears onAnimated after invoking it, and the early return above blocks a second
        // add during an animation, so one reward is queued at a time.
        onAnimated += delegate
        {
            // The large hit value empties any health in one call.
            treeController.DeleteRes(triggeredObj, group, 1000000);
            int count = 1;
            if (group == ObjectGroup.Bush)
            {
                // The upper bound of the integer Random.Range is exclusive, so a bush gives 1 to 3
                // berries.
                count = UnityEngine.Random.Range(1, 4);
            }
            for (int i = 0; i < count; i++)
            {
                CollectItem(group, 1);
            }
            if (group == ObjectGroup.Crystal)
            {
                SoundsManager.Instance.PlaySoundType(SoundType.pickUpCrystal);
            }
            else
            {
                SoundsManager.Instance.PlaySoundType(SoundType.pickUp);
            }

        };
    }

    /// <summary>
    /// Zeroing the input keeps the player still until the joystick sends again; Update skips
    /// movement while currentAnimation is above zero.
    /// </summary>
    private void PlayCollectAnimation()
    {
        speedMultiplayer = 0;
        joyDir = Vector2.zero;
        moveDirection = Vector3.zero;

        currentAnimation = collectAnimationDuration;
        animator.SetBool("ActionAnimation", true);
        animator.SetTrigger("Collect");
    }

    /// <summary>
    /// Zero is allowed and negative counts throw. Berries only raise BerriesCount, with no
    /// inventory save and no mission report; other groups update the dictionary, rewrite the saved
    /// arrays and report to missionsManager.
    /// </summary>
    public void CollectItem(ObjectGroup group, int count = 1)
    {
        if (count < 0)
        {
            throw new ArgumentException("Count should be positive or zero");
        }

        if (group == ObjectGroup.Bush)
        {
            gameData.BerriesCount += count;
        }
        else
        {
            if (!invetory.ContainsKey(group))
            {
                invetory.Add(group, count);
            }
            else
            {
                invetory[group] += count;
            }
            SaveInvetory();
            LocationController.Instance.missionsManager.ItemCollected(group, count);
        }
    }

    /// <summary>
    /// All or nothing: if the stock is short, it returns false and changes nothing; for example,
    /// removing 3 from 2 fails.
    /// </summary>
    public bool RemoveItem(ObjectGroup objectGroup, int count)
    {
        if (count < 0)
        {
            throw new ArgumentException("Count should be positive or zero");
        }

        if (objectGroup == ObjectGroup.Bush)
        {
            if (gameData.BerriesCount >= count)
            {
                gameData.BerriesCount -= count;
                return true;
            }
        }
        else if (invetory.ContainsKey(objectGroup) && invetory[objectGroup] >= count)
        {
            invetory[objectGroup] -= count;
            SaveInvetory();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The sign chooses the action, so -3 removes 3 and can fail, while adding always returns true.
    /// </summary>
    public bool TryChangeItemsCount(ObjectGroup objectGroup, int count)
    {
        if (count >= 0)
        {
            CollectItem(objectGroup, count);
            return true;
        }
        else
        {
            return RemoveItem(objectGroup, -count);
        }
    }

    /// <summary>
    /// Rebuilds both saved arrays from the dictionary; entries with a count of zero are left out
    /// unless the key is Bush.
    /// </summary>
    public void SaveInvetory()
    {
        List<int> counts = new List<int>();
        List<string> obj = new List<string>();
        foreach (var d in invetory)
        {
            if (d.Value > 0 || d.Key == ObjectGroup.Bush)
            {
                counts.Add(d.Value);
                obj.Add(d.Key.ToString());
            }
        }
        gameData.CollectedCounts = counts.ToArray();
        gameData.CollectedItems = obj.ToArray();
    }

    /// <summary>
    /// A group never collected counts as 0.
    /// </summary>
    public int GetItemsCount(ObjectGroup objectGroup)
    {
        if (objectGroup == ObjectGroup.Bush)
        {
            return gameData.BerriesCount;
        }
        else if (invetory.ContainsKey(objectGroup))
        {
            return invetory[objectGroup];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Needs at least one triggered interactable, or the index throws; an object without an NPC
    /// component is ignored.
    /// </summary>
    public void InteractWhithTriggered()
    {
        NPC npc = interactablesTrigger.triggeredObjects[0].GetComponent<NPC>();
        if (npc != null)
        {
            npc.Interact();
        }
    }
}
