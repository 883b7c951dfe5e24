/*
 * Runs an archer enemy that shoots along a single grid direction. Awake hooks it to the player's
 * start-move and finish-move events and to the static archer-hit event. Start and both move events
 * rebuild a line of rotated danger-hint sprites along the firing line. When the player starts a
 * one-cell move while standing on that line, the archer launches an arrow whose tween ends in the
 * player's death, clears its own map cell, spawns a directional attack effect and barks. Raycast
 * is the shared cell walker that both the hint drawing and the shot use, each with its own
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JetBrains.Annotations;
using Singletons;
using Tiles;
using UnityEngine;

public class ArcherController : MonoBehaviour
{
    [SerializeField] private GameObject arrowPrefab;
    
    /// <summary>
    /// Grid cell of the archer; Raycast starts one cell past it, so the archer's own tile never
    /// blocks its line.
    /// </summary>
    [NonSerialized] public Vector3Int Position;
    /// <summary>
    /// Unit step of the firing line; it drives both the walk in Raycast and the rotation of hints
    /// and arrows.
    /// </summary>
    [NonSerialized] public Vector3Int Facing;
    
    private GameplayStatics _gameplayStatics;
    /// <summary>
    /// Hints are kept in order of distance, so Last() is the farthest one, which gets the head
    /// sprite.
    /// </summary>
    private readonly List<GameObject> _dangerHints = new List<GameObject>();

    [SerializeField] private AudioClip deathSound;
    [SerializeField] private AudioClip catAttackSound;
    [SerializeField] private AudioClip barkSound;
    [SerializeField] private GameObject barkParticleEffect;
    [SerializeField] private Sprite dangerHintHead;
    [SerializeField] private GameObject dangerHintPrefab;
    [SerializeField] private GameObject attackLeftPrefab;
    [SerializeField] private GameObject attackRightPrefab;
    [SerializeField] private GameObject attackUpPrefab;
    [SerializeField] private GameObject attackDownPrefab;

    /// <summary>
    /// Returning true ends the walk before the hit check runs for that cell.
    /// </summary>
    private delegate bool StopCondition(BasicTile tile, Vector3Int position);
    private delegate bool HitCondition(BasicTile tile, Vector3Int position);
    private delegate void HitAction(BasicTile tile, Vector3Int position);
    
    private void Awake()
    {
        _gameplayStatics = GameplayStatics.Instance;
        
        _gameplayStatics.onPlayerStartMoveOneGrid.AddListener(OnPlayerStartMoveOneGrid);
        _gameplayStatics.onPlayerFinishMoveOneGrid.AddListener(OnPlayerFinishMoveOneGrid);

        ArcherTile.OnPlayerHitsAnArcher.AddListener(OnPlayerHitsAnArcher);
    }

    private void Start()
    {
        UpdateAttackRange();
    }

    private void OnDestroy()
    {
        foreach (var hint in _dangerHints)
        {
            Destroy(hint);
        }
        _dangerHints.Clear();
        
        _gameplayStatics.onPlayerStartMoveOneGrid.RemoveListener(OnPlayerStartMoveOneGrid);
        _gameplayStatics.onPlayerFinishMoveOneGrid.RemoveListener(OnPlayerFinishMoveOneGrid);
        
        ArcherTile.OnPlayerHitsAnArcher.RemoveListener(OnPlayerHitsAnArcher);
    }

    private void Bark()
    {
        var gMap = _gameplayStatics.CurrentGameMap;
        _gameplayStatics.PlayOneShot(barkSound);
        Instantiate(barkParticleEffect, gMap.GetCellWorldAnchor(Position), Quaternion.identity);
    }

    private void KillPlayer(Vector3Int direction)
    {
        var gMap = _gameplayStatics.CurrentGameMap;
        // Removes the archer from the objects layer, so the map no longer holds a tile at its
        // cell.
        gMap.SetObjectsTile(Position, null);
                
        // Only the four unit directions have an effect prefab; any other vector spawns none.
        if (direction == Vector3Int.left)
        {
            Instantiate(attackLeftPrefab, gMap.GetCellWorldAnchor(Position), Quaternion.identity);
        }
        else if (direction == Vector3Int.right)
        {
            Instantiate(attackRightPrefab, gMap.GetCellWorldAnchor(Position), Quaternion.identity);
        }
        else if (direction == Vector3Int.up)
        {
            Instantiate(attackUpPrefab, gMap.GetCellWorldAnchor(Position), Quaternion.identity);
        }
        else if (direction == Vector3Int.down)
        {
            Instantiate(attackDownPrefab, gMap.GetCellWorldAnchor(Position), Quaternion.identity);
        }
        
        _gameplayStatics.Player.Stop();
                
        Bark();
    }

    /// <summary>
    /// Checks cells Position + i * Facing for i from 1 to maxDistance - 1, so 99 cells by default;
    /// a hit does not end the walk, only the stop condition does.
    /// </summary>
    private void Raycast(StopCondition stopCondition, [CanBeNull] HitCondition hitCondition, [CanBeNull] HitAction hitAction, int maxDistance = 100)
    {
        var gameMap = _gameplayStatics.CurrentGameMap;
        
        for (var i = 1; i < maxDistance; i++)
        {
            var currentArrowPosition = Position + i * Facing;
            var tileAtPosition = gameMap.GetObjectsTile(currentArrowPosition);
            if (stopCondition(tileAtPosition, currentArrowPosition))
            {
                break;
            }

            if (hitCondition != null && hitCondition(tileAtPosition, currentArrowPosition) && hitAction != null)
            {
                hitAction(tileAtPosition, currentArrowPosition);
            }
        }
    }

    private static bool ShootStopCondition(BasicTile tile, Vector3Int currentArrowPosition)
    {
        // Closed doors and any tile type not listed block the shot; open doors, PlayerStart,
        // CornerTile and empty cells let it pass.
        switch (tile)
        {
            case DoorTile door:
                return !door.isOpen;
            case PlayerStart _:
            case CornerTile _:
                return false;
            case null:
                return false;
            default:
                return true;
        }
    }

    private void UpdateAttackRange()
    {
        // Old hints go first, so a rebuild after the map changes doesn't stack a second line.
        foreach (var hint in _dangerHints)
        {
            Destroy(hint);
        }
        _dangerHints.Clear();

        var gameMap = _gameplayStatics.CurrentGameMap;
        
        Raycast((tile, position) =>
        {if (ShootStopCondition(tile, position))
            {
                // If the very first cell blocks, no hint exists and no head sprite is set.
                if (_dangerHints.Count == 0)
                    return true;
                _dangerHints.Last().GetComponent<SpriteRenderer>().sprite = dangerHintHead;
                return true;
            }
            
            // Angle from Facing: right gives 0 degrees, up 90, left 180 and down -90.
            var rotation = Quaternion.Euler(0, 0, Mathf.Atan2(Facing.y, Facing.x) * Mathf.Rad2Deg);
            var hint = Instantiate(dangerHintPrefab, gameMap.GetCellWorldAnchor(position), rotation);
            _dangerHints.Add(hint);
            
            return false;
        }, null, null);
    }

    private void OnPlayerFinishMoveOneGrid(Vector3Int playerPosition)
    {
        UpdateAttackRange();
    }

    private void OnPlayerStartMoveOneGrid(Vector3Int playerPosition)
    {
        // Hints are redrawn from the map as it stands at move start, then the same line is walked
        // looking for the player.
        UpdateAttackRange();

        Raycast(ShootStopCondition,
            (tile, arrowPosition) => playerPosition == arrowPosition,
            (tile, arrowPosition) =>
            {
                var gameMap = MapController.Current;
                var angle = Mathf.Atan2(Facing.y, Facing.x);
                // The arrow flies from the archer's cell to the player's cell in 0.2 seconds at
                // constant speed, and Player.Die runs only when the tween completes, while
                // KillPlayer below runs at once.
                Instantiate(arrowPrefab, gameMap.GetCellWorldAnchor(Position), Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg))
                    .transform.DOMove(gameMap.GetCellWorldAnchor(arrowPosition), 0.2f)
                    .SetEase(Ease.Linear).OnComplete(_gameplayStatics.Player.Die);
                
                KillPlayer(Facing);
            });
    }

    private void OnPlayerHitsAnArcher(Vector3Int position)
    {
        // The event reaches every archer; only the one whose cell matches reacts, and destroying
        // it runs OnDestroy, which removes its hints and listeners.
        if (position == Position)
        {
            _gameplayStatics.PlayOneShot(catAttackSound, 0.4f);
            _gameplayStatics.PlayOneShot(deathSound);
            Destroy(gameObject);
        }
    }
}
