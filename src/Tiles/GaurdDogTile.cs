/*
 * Guard dog enemy tile: at startup it gives the spawned GaurdDogController its cell and the
 * asset's direction; when entered it plays attack and death sounds, clears itself from the objects
 * layer and leaves a corpse that is destroyed after one second.
 */
using System;
using Singletons;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/GaurdDogTile", fileName = "GaurdDogTile")]
    public class GaurdDogTile : BasicTile
    {
        [SerializeField] private AudioClip dogDeathSound = default;
        [SerializeField] private AudioClip catAttackSound = default;
        
        [SerializeField] private GameObject deadBody = default;

        public Vector3Int direction;
        
        public override bool StartUp(Vector3Int position, UnityEngine.Tilemaps.ITilemap tilemap, GameObject go)
        {
            if (go == null) return false;

            var gaurdDogController = go.GetComponent<GaurdDogController>();
            gaurdDogController.Position = position;
            // This reads the asset's direction field, shared by every cell painted with the same
            // asset.
            gaurdDogController.Direction = direction;
            
            return true;
        }

        /// <summary>
        /// Inside this method the parameter hides the direction field.
        /// </summary>
        public override void OnEnter(Vector3Int position, Vector3Int direction)
        {
            GameplayStatics.Instance.PlayOneShot(catAttackSound, 0.4f);
            GameplayStatics.Instance.PlayOneShot(dogDeathSound, 1f);

            var currentMap = MapController.Current;
            currentMap.SetObjectsTile(position, null);
            
            // Instantiate dead dog at position
            Object.Destroy(Object.Instantiate(deadBody, 
                        currentMap.GetCellWorldAnchor(position),
                        Quaternion.identity),
                    1f);
        }
    }
}
