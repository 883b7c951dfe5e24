/*
 * Second stage of breakable floor: leaving it plays the break sound and replaces the cell's floor
 * with the pit tile, so the next entry lands on a pit.
 */
using Singletons;
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/BreakableFloorBrokenTile", fileName = "BreakableFloorBrokenTile")]
    public class BreakableFloorBrokenTile : BasicTile
    {
        
        [SerializeField] private AudioClip breakableFloorSound;
        public PitTile pitTile = default;
        public override void OnExit(Vector3Int position, Vector3Int direction) {
            GameplayStatics.Instance.PlayOneShot(breakableFloorSound, 1f);

            MapController.Current.SetFloorTile(position, pitTile);
        }
    }   
}
