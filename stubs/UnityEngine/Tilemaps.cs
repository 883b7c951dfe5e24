// Stand-in for UnityEngine.Tilemaps: tiles on a grid, with each tile's GameObject instantiated at its cell.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    [Flags]
    public enum TileFlags
    {
        None = 0,
        LockColor = 1,
        LockTransform = 2
    }

    public struct TileData
    {
        public Sprite sprite;
        public GameObject gameObject;
        public TileFlags flags;
    }

    public struct TileAnimationData
    {
        public Sprite[] animatedSprites;
        public float animationSpeed;
    }

    public class ITilemap
    {
    }

    public abstract class TileBase : ScriptableObject
    {
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
        }

        public virtual bool GetTileAnimationData(Vector3Int position, ITilemap tilemap, ref TileAnimationData tileAnimationData) => false;

        public virtual bool StartUp(Vector3Int position, ITilemap tilemap, GameObject go) => true;
    }

    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();
        private readonly Dictionary<Vector3Int, GameObject> _instances = new Dictionary<Vector3Int, GameObject>();
        private readonly ITilemap _itilemap = new ITilemap();
        public Vector3 tileAnchor = new Vector3(0.5f, 0.5f);

        public TileBase GetTile(Vector3Int position) => _tiles.TryGetValue(position, out var tile) ? tile : null;

        /// <summary>
        /// One unit per cell, with the tilemap's rotation and scale ignored, unlike Unity, which
        /// uses the grid's cell size and the full transform.
        /// </summary>
        public Vector3 CellToWorld(Vector3Int position) => transform.position + new Vector3(position.x, position.y, position.z);

        /// <summary>
        /// Destroys the old tile's GameObject at the cell, instantiates the new tile's there and
        /// starts the tile up with it.
        /// </summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (_instances.Remove(position, out var old)) Destroy(old);
            _tiles.Remove(position);
            if (tile == null) return;
            _tiles[position] = tile;
            var data = new TileData();
            tile.GetTileData(position, _itilemap, ref data);
            // The instance is left without a parent, unlike Unity, which places tile GameObjects
            // under the tilemap.
            var instance = data.gameObject == null ? null : Instantiate(data.gameObject, CellToWorld(position) + tileAnchor, Quaternion.identity);
            if (instance != null) _instances[position] = instance;
            tile.StartUp(position, _itilemap, instance);
        }
    }

    public class TilemapRenderer : Renderer
    {
    }
}
