/*
 * Marks a filled pit; a separate type so box pushes recognize it.
 */
using Singletons;
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/BoxFloorTile", fileName = "BoxFloorTile")]
    public class BoxFloorTile : BasicTile
    {
        
    }   
}
