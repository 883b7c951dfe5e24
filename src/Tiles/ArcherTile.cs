/*
 * Archer enemy tile: it animates through a sprite list, hands its cell and facing to the spawned
 * ArcherController, and when entered announces the hit, removes itself from the objects layer and
 * leaves a corpse that is destroyed after one second.
 */
using Singletons;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Tilemaps;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/ArcherTile", fileName = "ArcherTile")]
    public class ArcherTile : BasicTile
    {
        /// <summary>
        /// Static, so every archer asset shares one event; listeners receive the cell that was hit.
        /// </summary>
        public static readonly UnityEvent<Vector3Int> OnPlayerHitsAnArcher = new UnityEvent<Vector3Int>();
        
        public Vector3Int facing;
        
        [SerializeField] private float animationSpeed = 1f;

        [SerializeField] private Sprite[] animatedSprites;

        [SerializeField] private GameObject deadBody;

        public override bool GetTileAnimationData(Vector3Int position, ITilemap tilemap, ref TileAnimationData tileAnimationData)
        {
            tileAnimationData.animatedSprites = animatedSprites;
            tileAnimationData.animationSpeed  = animationSpeed;
            // Returning true tells the tilemap to use this animation data.
            return true;
        }
        
        public override bool StartUp(Vector3Int position, ITilemap tilemap, GameObject go)
        {
            // Without a spawned GameObject there is no controller to configure, so startup reports
            // failure.
            if (go == null) return false;

            var archerController = go.GetComponent<ArcherController>();
            archerController.Position = position;
            archerController.Facing   = facing;
            
            return true;
        }

        public override void OnEnter(Vector3Int position, Vector3Int direction)
        {
            // The event fires while the archer is still in the objects layer, before the cell is
            // cleared.
            OnPlayerHitsAnArcher.Invoke(position);
            
            var currentMap = MapController.Current;
            currentMap.SetObjectsTile(position, null);
            
            // Instantiate dead archer at position
            Destroy(Instantiate(deadBody, 
                        currentMap.GetCellWorldAnchor(position),
                        Quaternion.identity),
                    1f);
        }
    }
}
