/*
 * Pickup in the objects layer that lets movement pass over it unchanged and removes itself from
 * the map when entered.
 */
using UnityEngine;
using Singletons;
using Tiles;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/ExtraLifeTile", fileName = "ExtraLifeTile")]
    public class ExtraLifeTile : BasicTile
    {
        public override MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction)
        {
            return MovementStrategy.MoveNext;
        }

        public override void OnEnter(Vector3Int position, Vector3Int direction)
        {
            // Picking this up only removes the tile; it adds no moves.
            MapController.Current.SetObjectsTile(position, null);
        }
    }
}
