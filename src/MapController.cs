/*
 * Wraps the level's objects and floor tilemaps and registers itself as the single current game map
 * in GameplayStatics. Other code reads and writes tiles through it and converts cells to world
 * anchor points. It also forwards enter and exit triggers to both layers and looks up one-way cell
 * connections set in the inspector.
 */
using System;
using Singletons;
using Tiles;
using UnityEngine;
using UnityEngine.Tilemaps;

public class MapController : MonoBehaviour
{
    [SerializeField] private Tilemap objectsMap;
    [SerializeField] private Tilemap floorsMap;

    [Serializable]
    private struct Connection
    {
        public Vector3Int from;
        public Vector3Int to;
    }
    
    [SerializeField]
    private Connection[] connections;
    
    /// <summary>
    /// Static shortcut that is null when no map is registered.
    /// </summary>
    public static MapController Current => GameplayStatics.Instance.CurrentGameMap;

    private GameplayStatics _gameplayStatics;
    
    private void Awake()
    {
        _gameplayStatics = GameplayStatics.Instance;
        // A second map destroys itself, keeping the first registered.
        if (_gameplayStatics.CurrentGameMap != null)
        {
            Debug.LogError("Multiple game map!");
            Destroy(gameObject);
            return;
        }
        _gameplayStatics.CurrentGameMap = this;
        
    }

    private void OnDestroy()
    {
        // Only the registered map clears the slot, so a destroyed duplicate leaves the first one
        // in place.
        if (_gameplayStatics.CurrentGameMap == this)
            _gameplayStatics.CurrentGameMap = null;
    }

    public Vector3 GetCellWorldAnchor(Vector3Int position)
    {
        // Adds the tile anchor to the cell's corner; with an anchor of (0.5, 0.5, 0) on unit
        // cells, this gives the cell centre.
        return objectsMap.CellToWorld(position) + objectsMap.tileAnchor;
    }
    
    public BasicTile.MovementStrategy GetTileMovementStrategy(Vector3Int position, Vector3Int direction)
    {
        var tile = GetObjectsTile(position);
        // An empty objects cell lets movement continue.
        if (tile == null) return BasicTile.MovementStrategy.MoveNext;
        return tile.GetMovementStrategy(position, direction);
    }

    public BasicTile GetObjectsTile(Vector3Int position)
    {
        // Tiles that aren't a BasicTile come back as null, just like empty cells.
        return objectsMap.GetTile(position) as BasicTile;
    }

    public BasicTile GetFloorTile(Vector3Int position)
    {
        return floorsMap.GetTile(position) as BasicTile;
    }

    public void SetObjectsTile(Vector3Int position, BasicTile tile)
    {
        objectsMap.SetTile(position, tile);
    }
    
    public void SetFloorTile(Vector3Int position, BasicTile tile)
    {
        floorsMap.SetTile(position, tile);
    }

    public void TriggerEnterTile(Vector3Int position, Vector3Int direction)
    {
        // The objects layer is notified before the floor layer, and empty layers are skipped.
        GetObjectsTile(position)?.OnEnter(position, direction);
        GetFloorTile(position)?.OnEnter(position, direction);
    }

    public void TriggerExitTile(Vector3Int position, Vector3Int direction)
    {
        GetObjectsTile(position)?.OnExit(position, direction);
        GetFloorTile(position)?.OnExit(position, direction);
    }

    public Vector3Int? GetTargetPosition(Vector3Int from)
    {
        // Linear search where the first connection with a matching from wins; null means no
        // connection starts at this cell.
        foreach (var connection in connections)
        {
            if (connection.from == from)
                return connection.to;
        }

        return null;
    }
}
