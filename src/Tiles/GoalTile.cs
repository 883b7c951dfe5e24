/*
 * Level exit: movement stops on it, and entering it finishes the level and spawns a firework at
 * the cell.
 */
using Singletons;
using UnityEngine;

namespace Tiles
{
    [CreateAssetMenu(menuName = "Syrano/GoalTile", fileName = "GoalTile")]
    public class GoalTile : BasicTile
    {
        [SerializeField] private GameObject fireworkPrefab = default;
        public override MovementStrategy GetMovementStrategy(Vector3Int position, Vector3Int direction)
        {
            return MovementStrategy.StopOn;
        }

        public override void OnEnter(Vector3Int position, Vector3Int direction)
        {
            GameplayStatics.Instance.FinishLevel();
            
            var currentGameMap = GameplayStatics.Instance.CurrentGameMap;
            // The firework is placed at the current game map's world anchor for the cell and is
            // not destroyed here.
            Object.Instantiate(fireworkPrefab, currentGameMap.GetCellWorldAnchor(position), Quaternion.identity);
        }
    }
}
