/*
 * Lets a puzzle piece be dragged by touch and snapped onto a slot. Touching picks the piece up,
 * Update moves it with the finger, and releasing snaps it to the nearest overlapping collider. The
 * piece counts as placed when its XY position matches the origin stored by SavePosition. Each
 * change of that state is reported to the puzzle controller.
 */
using UnityEngine;

namespace MiniGames
{
    public class PuzzlePart : MonoBehaviour
    {        
        /// <summary>
        /// Holds the depth the piece had before its first snap. It is restored when the piece is
        /// lifted out of a slot, because snapping puts it 0.05 in front of the slot on z.
        /// </summary>
        private float savedZ;

        private bool selected;
        private bool placed;

        private Camera mainCamera;
        private Collider2D collider;
        private Collider2D[] contactedColliders = new Collider2D[10];
        private Collider2D placedDraftCollider;

        private Vector3 moveStartPosition;
        private Vector3 pointedStartPosition;

        private Vector3 originPosition;
        /// <summary>
        /// Shared by every piece, so while one piece is held, no other piece can be picked up.
        /// </summary>
        private static bool dragged;

        private void Awake()
        {
            dragged = false;
            collider = GetComponent<Collider2D>();
            mainCamera = PuzzleController.Instance.mainCamera;
            PuzzleController.Instance.AddPuzzle(this);
        }

        public void SavePosition(Vector3 position)
        {
            // Stored through XY() so it can be compared with the XY() form of the position in
            // CheckPlacedPosition.
            originPosition = position.XY();
        }

        void Update()
        {
            if (Input.touchCount > 0 && selected)
            {
                float edgeOffset = PuzzleController.Instance.screenEdgeOffsetPixels;

                Vector2 touchPosition = Input.GetTouch(0).position;
               
                // Clamps the touch to a margin inside the screen so a piece cannot be dragged off
                // it. For example, with a 50-pixel offset on a 1080-wide screen, x stays between
                // 50 and 1030.
                if (touchPosition.x < edgeOffset)
                    touchPosition.x = edgeOffset;
                else if (touchPosition.x > Screen.width - edgeOffset)
                    touchPosition.x = Screen.width - edgeOffset;

                if (touchPosition.y < edgeOffset)
                    touchPosition.y = edgeOffset;
                else if (touchPosition.y > Screen.height - edgeOffset)
                    touchPosition.y = Screen.height - edgeOffset;

                // Moves the piece by the finger's world-space offset from where the drag began, so
                // the piece does not jump to centre on the finger.
                Vector3 pointedDelta = (mainCamera.ScreenToWorldPoint(touchPosition) -
                    pointedStartPosition).XY();
                
                transform.position = moveStartPosition + pointedDelta;
            }
        }

        private void OnMouseDown()
        {
            if (Input.touchCount == 1 && !dragged)
            {
                dragged = true;
                selected = true;
                // A piece lifted from a slot re-enables that slot's collider for other pieces and
                // drops its placed state if it had one. It also goes back to its saved depth.
                if (placedDraftCollider != null)
                {
                    placedDraftCollider.enabled = true;
                    placedDraftCollider = null;
                    if (placed)
                    {
                        placed = false;
                        PuzzleController.Instance.PartsStateChanged(false);
                    }
                    transform.position = transform.position.XY() + Vector3.forward * savedZ;
                }
                else
                {
                    savedZ = transform.position.z;
                }
                moveStartPosition = transform.position;
                pointedStartPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                SoundsManager.Instance.PlaySoundType(SoundType.interactMiniGame);
            }
        }

        private void OnMouseUp()
        {
            if (selected)
            {
                selected = false;
                dragged = false;
                // OverlapCollider fills the array from index 0 and returns the hit count; entries
                // past that count can still hold colliders from earlier drops, so only the count is read.
                int count = collider.OverlapCollider(
                    PuzzleController.Instance.contactFilter, contactedColliders);
                if (count > 0)
                    SetToNearestContacted(count);
                
                CheckPlacedPosition();
                SoundsManager.Instance.PlaySoundType(SoundType.interactMiniGame);
            }
        }

        private void SetToNearestContacted(int count)
        {
            Vector3 position = transform.position;
            float prevDistance = float.MaxValue;
            float distance = 0;
            int nearestId = 0;

            for (int i = 0; i < count; i++)
            {
                if (contactedColliders[i] != null)
                {
                    distance = (position - 
                        contactedColliders[i].transform.position).sqrMagnitude;
                    if (distance < prevDistance)
                    {
                        prevDistance = distance;
                        nearestId = i;
                    }
                }
            }

            // Takes the slot's rotation and sits 0.05 in front of it on z. It then disables the
            // slot's collider, so no other piece snaps there until this piece is lifted again.
            transform.SetPositionAndRotation(
                contactedColliders[nearestId].transform.position - Vector3.forward * 0.05f, 
                contactedColliders[nearestId].transform.rotation);

            placedDraftCollider = contactedColliders[nearestId];
            placedDraftCollider.enabled = false;
        }

        void CheckPlacedPosition()
        {
            // True only when the snapped XY matches the stored origin, meaning the piece sits in
            // its own slot. Only changes are reported, so the controller sees each transition
            // once.
            bool placedState = transform.position.XY() == originPosition;
            if (placedState != placed)
            { 
                placed = placedState;
                PuzzleController.Instance.PartsStateChanged(placedState);
            }
        }
    }
}
