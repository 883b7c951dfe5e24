/*
 * Base for every gameplay tile: it supplies the sprite and the spawned object to the tilemap and
 * defines the movement hooks that subclasses override. By default movement passes through, and
 * entering or leaving does nothing.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/BasicTile", fileName = "BasicTile")]
    public class BasicTile : TileBase
    {
        [SerializeField] private Sprite     sprite;
        [SerializeField] private GameObject gameObject;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite     = sprite;
            // Locking transform and color keeps tilemap edits from overriding what this tile
            // supplies.
            tileData.flags      = TileFlags.LockTransform | TileFlags.LockColor;
            // Unity spawns this object for the cell and passes it to StartUp, where subclasses
            // configure it.
            tileData.gameObject = gameObject;
        }
        
        public enum MovementStrategy
        {
            MoveNext,
            StopOn,
            StopBefore,
            TurnLeft,
            TurnRight
        }

        public virtual MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction)
        {
            return MovementStrategy.MoveNext;
        }

        public virtual void OnEnter(Vector3Int position, Vector3Int direction)
        {
        }

        public virtual void OnExit(Vector3Int position, Vector3Int direction)
        {
        }
    }
}
