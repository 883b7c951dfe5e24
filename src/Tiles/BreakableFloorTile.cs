/*
 * First stage of breakable floor: leaving the cell plays the break sound and swaps in the broken
 * tile, which in turn becomes a pit on the next exit.
 */
using Singletons;
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/BreakableFloorTile", fileName = "BreakableFloorTile")]
    public class BreakableFloorTile : BasicTile
    {
        public BreakableFloorBrokenTile brokenTile;
        [SerializeField] private AudioClip breakableFloorSound;

        public override void OnExit(Vector3Int position, Vector3Int direction)
        {
            GameplayStatics.Instance.PlayOneShot(breakableFloorSound, 1f);

            MapController.Current.SetFloorTile(position, brokenTile);
        }
    }   
}
