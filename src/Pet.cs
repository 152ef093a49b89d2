/*
 * Makes a pet follow the player's transform, which it looks up on Awake. Each frame it checks the
 * squared distance to the player: it teleports when too far, steers toward the player when beyond
 * the near threshold, and brakes otherwise. Velocity and the animator's Speed float both ease by
 * Lerp, so changes are gradual.
 */
using UnityEngine;

public class Pet : MonoBehaviour
{
    [HideInInspector] public Shop.PetShopItem shopItem;
    public float offsetY = 2f;
    public float minSqrDistanceToTarget = 4f;
    public float maxSqrDistanceToTarget = 200f;
    public float moveSpeed = 10f;
    public float acceleration = 1f;
    public float deceleration = 2f;

    private Rigidbody rigidbody;

    private Transform targetTransform;
    private Vector3 tempVector;
    private Animator animator;
    private float animSpeed;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        rigidbody = GetComponent<Rigidbody>();
        targetTransform = PlayerController.Instance.transform;
        TeleportToTarget();
    }
    private void Update()
    {
        tempVector = targetTransform.position - transform.position;        
        // Both thresholds are squared distances. The defaults of 4 and 200 mean about 2 and 14.1
        // units.
        if (tempVector.sqrMagnitude >= maxSqrDistanceToTarget)
        {
            TeleportToTarget();
        }
        else
        {
            if (tempVector.sqrMagnitude > minSqrDistanceToTarget)
            {
                tempVector = tempVector.normalized;
                // The vertical part is set after normalising, so the pet climbs or sinks at a
                // fixed 0.5 toward a height offsetY above the player, whatever the horizontal
                // distance.
                tempVector.y = transform.position.y > targetTransform.position.y + offsetY ? -0.5f : 0.5f;
                rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, tempVector * moveSpeed, Time.deltaTime * acceleration);
                animSpeed = Mathf.Lerp(animSpeed, 1f, Time.deltaTime * acceleration);
            }
            else
            {
                rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, Vector3.zero, Time.deltaTime * deceleration);
                animSpeed = Mathf.Lerp(animSpeed, 0f, Time.deltaTime * deceleration);
            }

            tempVector = targetTransform.position;
            // Putting the look target at the pet's own height keeps it turning only around the
            // vertical axis.
            tempVector.y = transform.position.y;
            transform.LookAt(tempVector, Vector3.up);
        }

        animator.SetFloat("Speed", animSpeed);
    }
    public void TeleportToTarget()
    {
        tempVector = targetTransform.position;
        tempVector.y += offsetY;
        transform.SetPositionAndRotation(tempVector, Quaternion.LookRotation(targetTransform.position - transform.position, Vector3.up));
    }
}
