/*
 * Corner piece that turns movement arriving in one of two configured directions and blocks all
 * others.
 */
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/CornerTile", fileName = "CornerTile")]
    public class CornerTile : BasicTile
    {
        [SerializeField] private Vector3Int turnLeftDirection = default;
        [SerializeField] private Vector3Int turnRightDirection = default;
        
        public override MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction)
        {
            // The left check runs first, so if both fields hold the same direction the mover turns
            // left.
            if (direction == turnLeftDirection) return MovementStrategy.TurnLeft;
            if (direction == turnRightDirection) return MovementStrategy.TurnRight;
            return MovementStrategy.StopBefore;
        }
    }
}
