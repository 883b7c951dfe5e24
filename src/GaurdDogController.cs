/*
 * Runs a guard dog that watches the cell in front of it and the two cells beside it. Start derives
 * the left and right directions from Direction and places a danger hint on each watched cell.
 * After each one-cell player move, a player landing on a watched cell is attacked and killed at
 * once. A player landing on the dog's own cell destroys the dog instead, and its OnDestroy removes
 * the hints and the event listener.
 */
using System;
using System.Collections.Generic;
using Singletons;
using UnityEngine;
using Object = UnityEngine.Object;

public class GaurdDogController : MonoBehaviour
{
    /// <summary>
    /// Start reads this and Direction, so both must be set before it runs.
    /// </summary>
    [NonSerialized]
    public Vector3Int Position;
    [NonSerialized]
    public Vector3Int Direction;
    
    [NonSerialized]
    private Vector3Int leftDir;
    [NonSerialized]
    private Vector3Int rightDir;

    private GameplayStatics _gameplayStatics;
    private readonly List<GameObject> _dangerHints = new List<GameObject>();
    
    private void Awake()
    {
        _gameplayStatics = GameplayStatics.Instance;
        
        _gameplayStatics.onPlayerFinishMoveOneGrid.AddListener(OnPlayerFinishMoveOneGrid);
    }

    private void Start()
    {
        // Rotates Direction by 90 degrees: for Direction (1,0,0), leftDir is (0,1,0) and rightDir
        // is (0,-1,0).
        leftDir = new Vector3Int(-Direction.y, Direction.x, Direction.z);
        rightDir = new Vector3Int(Direction.y, -Direction.x, Direction.z);
        
        var gameMap = _gameplayStatics.CurrentGameMap;
        _dangerHints.Add(Instantiate(dangerHintPrefab, gameMap.GetCellWorldAnchor(Position + Direction), Quaternion.identity));
        _dangerHints.Add(Instantiate(dangerHintPrefab, gameMap.GetCellWorldAnchor(Position + leftDir), Quaternion.identity));
        _dangerHints.Add(Instantiate(dangerHintPrefab, gameMap.GetCellWorldAnchor(Position + rightDir), Quaternion.identity));
    }

    private void OnDestroy()
    {
        _gameplayStatics.onPlayerFinishMoveOneGrid.RemoveListener(OnPlayerFinishMoveOneGrid);

        foreach (var hint in _dangerHints)
        {
            Destroy(hint);
        }
    }

    
    [SerializeField] private AudioClip attackSound;
    [SerializeField] private GameObject barkParticleEffect;
    [SerializeField] private GameObject dangerHintPrefab;
    [SerializeField] private GameObject attackLeftPrefab;
    [SerializeField] private GameObject attackRightPrefab;
    [SerializeField] private GameObject attackUpPrefab;
    [SerializeField] private GameObject attackDownPrefab;
    
    private void Bark()
    {
        var map = _gameplayStatics.CurrentGameMap;
        _gameplayStatics.PlayOneShot(attackSound);
        Instantiate(barkParticleEffect, map.GetCellWorldAnchor(Position), Quaternion.identity);
    }
    
    /// <summary>
    /// Unlike the archer, this kills the player immediately, with no projectile delay.
    /// </summary>
    private void KillPlayer(Vector3Int direction)
    {
        Bark();
        
        var map = _gameplayStatics.CurrentGameMap;
        // Removes the dog's tile from the objects layer at its cell.
        map.SetObjectsTile(Position, null);
                
        if (direction == Vector3Int.left)
        {
            Instantiate(attackLeftPrefab, map.GetCellWorldAnchor(Position), Quaternion.identity);
        }
        else if (direction == Vector3Int.right)
        {
            Instantiate(attackRightPrefab, map.GetCellWorldAnchor(Position), Quaternion.identity);
        }
        else if (direction == Vector3Int.up)
        {
            Instantiate(attackUpPrefab, map.GetCellWorldAnchor(Position), Quaternion.identity);
        }
        else if (direction == Vector3Int.down)
        {
            Instantiate(attackDownPrefab, map.GetCellWorldAnchor(Position), Quaternion.identity);
        }
                
        _gameplayStatics.Player.Stop();
        _gameplayStatics.Player.Die();
    }
    
    private void OnPlayerFinishMoveOneGrid(Vector3Int position)
    {
        //Attack.
        if (position == Position + Direction)
        {
            KillPlayer(Direction);
        }

        // For a unit Direction the three watched cells differ, so at most one of these checks
        // kills the player per move.
        if (position == Position + leftDir)
        {
            KillPlayer(leftDir);
        }
        
        if (position == Position + rightDir)
        {
            KillPlayer(rightDir);
        }
        
        //Get hit by the player.
        if (position == Position)
        {
            Destroy(gameObject);
        }
    }
}
