/*
 * Moves a tower-defence enemy sideways at the speed given to Init; flying enemies also follow a
 * sine wave and spin. A tap makes the enemy fall straight down with a sprite from the controller.
 * Leaving the camera view after having been seen hands the enemy back to the controller.
 */
using UnityEngine;

namespace MiniGames
{
    public class TdEnemy : MonoBehaviour
    {
        public bool isLeft;
        public bool onGround = true;
        public float rotationSpeed = 120f;
        public float moveDownSpeedMultiplayer = 5f;

        [HideInInspector]
        public GameObject trailRenderer;
        [HideInInspector]
        public SpriteRenderer spriteRenderer;

        private float moveSpeed;
        private float startX, flyHeigth, savedZ;
        private Vector3 moveDelta;

        private int xMoveDirection = 1;

        private bool visible;
        private bool tapped;

        private void Awake()
        {
            savedZ = transform.position.z;
            spriteRenderer = GetComponent<SpriteRenderer>();
            trailRenderer = GetComponentInChildren<CustomTrailRenderer>().gameObject;
            trailRenderer.SetActive(false);
        }

        public void Init(bool isLeft, float moveSpeed)
        {
            Vector3 savedPos = transform.position.XY();
            savedPos.z = savedZ;
            if(!onGround)
                savedPos.y = savedPos.y + 1;
            transform.position = savedPos;
            trailRenderer.SetActive(true);
            startX = transform.position.x;

            // flipX is true only when the requested side differs from the prefab's isLeft and the
            // requested side is left. For example, a prefab isLeft of false with Init isLeft true
            // gives true; any other mix gives false.
            spriteRenderer.flipX = this.isLeft == isLeft ? false : isLeft;
            
            xMoveDirection = isLeft ? 1 : -1;
            this.moveSpeed = moveSpeed;
            // The wave amplitude lies between 0.75 and 3.75 times moveSpeed, since Random.value is
            // between 0 and 1.
            flyHeigth = moveSpeed * (Random.value + 0.25f) * 3f;
            moveDelta = Vector3.zero;
            enabled = true;

            tapped = false;
        }

        void Update()
        {
            if(tapped)
            {
                transform.position +=
                    Vector3.down * moveSpeed * Timer.DeltaTime * moveDownSpeedMultiplayer;
            }
            else
            {
                moveDelta.x = xMoveDirection * moveSpeed;
                if (!onGround)
                {
                    // The wave phase is the next x divided by the starting x, so it depends on
                    // where the enemy spawned. moveDelta.y is a velocity that is scaled by the
                    // frame time below.
                    moveDelta.y = Mathf.Sin((transform.position + moveDelta).x / startX) * flyHeigth;
                    transform.eulerAngles -= Vector3.forward * xMoveDirection * rotationSpeed * Timer.DeltaTime;
                }

                transform.position += moveDelta * Timer.DeltaTime;
            }
        }

        private void OnMouseDown()
        {
            tapped = true;
            trailRenderer.SetActive(false);
            spriteRenderer.sprite = TowerDefenceController.Instance.GetTappedSprite(onGround);
        }

        private void OnBecameVisible()
        {
            visible = true;
        }

        private void OnBecameInvisible()
        {
            // Only an enabled enemy that has been seen on screen is pulled, so an off-screen spawn
            // is not returned early. Exceptions from the pull are swallowed.
            if (visible && enabled)
            {
                try
                {
                    TowerDefenceController.Instance.PullEnemy(this);
                }
                catch { }
                visible = false;
            }
        }
    }
}
