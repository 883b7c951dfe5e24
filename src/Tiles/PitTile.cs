/*
 * Pit floor: movement stops on it and entering it always kills the player, while a pushed box
 * fills it instead.
 */
using UnityEngine;
using Singletons;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/PitTile", fileName = "PitTile")]
    public class PitTile : BasicTile
    {
        public override MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction)
        {
            return MovementStrategy.StopOn;
        }

        public override void OnEnter(Vector3Int position, Vector3Int direction)
        {
            // Kill the player when he steps on this tile
            GameplayStatics.Instance.Player.Die();
        }
    }
}
