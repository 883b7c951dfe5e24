/*
 * Wall that blocks movement by answering StopBefore whatever the direction.
 */
using Singletons;
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/WallTile", fileName = "WallTile")]
    public class WallTile : BasicTile
    {
        public override MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction)
        {
            return MovementStrategy.StopBefore;
        }
    }
}
