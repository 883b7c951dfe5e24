/*
 * Marks the player's spawn cell and hands that cell to the spawned PlayerController at tilemap
 * startup; without a spawned object, startup reports failure.
 */
using Singletons;
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/Player Start", fileName = "PlayerStart")]
    public class PlayerStart : BasicTile
    {
        public override bool StartUp(Vector3Int position, UnityEngine.Tilemaps.ITilemap tilemap, GameObject go)
        {
            if (go == null) return false;
            
            go.GetComponent<PlayerController>().Position = position;
            
            return true;
        }
    }
}
