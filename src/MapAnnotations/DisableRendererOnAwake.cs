/*
 * Hides the tilemap's renderer at startup, so its tiles stay in the map but are not drawn.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

namespace MapAnnotations
{
    [RequireComponent(typeof(Tilemap))]
    public class DisableRendererOnAwake : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<TilemapRenderer>().enabled = false;
        }
    }
}
