/*
 * Door in the objects layer that can be passed only along its axis and only while open.
 */
using UnityEngine;

namespace Tiles {
    [CreateAssetMenu(menuName = "Syrano/DoorTile", fileName = "DoorTile")]
    public class DoorTile : BasicTile
    {

        public bool isOpen = true;
        public bool horizontal;
        [SerializeField] private DoorTile altStateTile = default;

        public override MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction) {
            // A horizontal door blocks any move with a y component, so (0, 1) stops before it even
            // when open.
            if (horizontal) {
                if (direction.y != 0) return MovementStrategy.StopBefore;
            } else {
                if (direction.x != 0) return MovementStrategy.StopBefore;
            }

            if (!isOpen) return MovementStrategy.StopBefore;
            return MovementStrategy.MoveNext;
        }
        
        public void Toggle(Vector3Int position) {
            // Open and closed are separate assets that point at each other, so toggling swaps the
            // cell's asset.
            MapController.Current.SetObjectsTile(position, altStateTile);
            Debug.Log($"toggle door {position}");
        }
    }
}
