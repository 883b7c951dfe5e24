/*
 * Pushable box: asking it for a movement strategy also performs the push. It checks the cell
 * ahead, moves itself there or into a pit, updates the floor it lands on and reports how the
 * pusher should stop.
 */
using Singletons;
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/BoxTile", fileName = "BoxTile")]
    public class BoxTile : BasicTile
    {
        [SerializeField] private BreakableFloorBrokenTile breakableFloorBrokenTile = default;
        [SerializeField] private AudioClip BoxMoveSound = default;
        [SerializeField] private AudioClip BoxFillPitSound = default;
        [SerializeField] private BoxFloorTile BoxFloorTile = default;

        /// <summary>
        /// Releases a pressed button under the box's old cell, clears that cell and, unless the box
        /// fills a pit, places this tile one step ahead.
        /// </summary>
        private void MoveBox(Vector3Int position, Vector3Int direction, bool fillPit = false)
        {
            var map = MapController.Current;
                    
            (map.GetFloorTile(position) as ButtonPressedTile)?.Release(position);
                    
            map.SetObjectsTile(position, null);

            if(!fillPit) map.SetObjectsTile(position + direction, this);
                    
            GameplayStatics.Instance.PlayOneShot(BoxMoveSound, .5f);
        }
        
        public override MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction)
        {
            var currentMap = MapController.Current;
        
            // Box is blocked
            
            if(currentMap.GetObjectsTile(position + direction)) return MovementStrategy.StopBefore;
            
            // Check the floor tile in front of this box
            switch (currentMap.GetFloorTile(position + direction))
            {
                    case BreakableFloorTile tile:
                    
                        MoveBox(position, direction);
                        
                        // Calling the floor's own exit step cracks it under the box, swapping in
                        // the broken tile and playing its sound.
                        tile.OnExit(position + direction, direction);
                        
                        return MovementStrategy.StopOn;
                    
                    case BreakableFloorBrokenTile brokenTile:
                    
                        MoveBox(position, direction);
                        
                        // Here the broken floor becomes a pit while the box stays in the objects
                        // layer on that cell.
                        brokenTile.OnExit(position + direction, direction);
                        
                        return MovementStrategy.StopOn;
                    
                    // Pushing a box at (2, 3) right into a pit at (3, 3) removes the box, turns
                    // (3, 3) into box floor and lets the pusher keep moving.
                    case PitTile _:
                        MoveBox(position, direction, true);

                        currentMap.SetFloorTile(position + direction, BoxFloorTile);

                        GameplayStatics.Instance.PlayOneShot(BoxFillPitSound, 1f);

                        return MovementStrategy.MoveNext;
                    
                    case ButtonTile buttonTile:
                    
                        MoveBox(position, direction);

                        buttonTile.Press(position + direction);

                        return MovementStrategy.StopOn;
                    
                    case BoxFloorTile _:
                        MoveBox(position, direction);

                        return MovementStrategy.StopOn;
                    
                    // No floor tile ahead counts as open ground.
                    case null:
                        MoveBox(position, direction);

                        return MovementStrategy.StopOn;
            }
            
            // Any other floor type blocks the box without moving it.
            return MovementStrategy.StopBefore;
        }
    }   
}
