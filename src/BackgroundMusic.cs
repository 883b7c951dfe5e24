/*
 * Keeps the first music object alive across scene loads; any later copy sees the static flag set
 * and destroys itself.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    [HideInInspector] public static BackgroundMusic theBackgroundMusic;
    private static bool created = false;

    private void Awake()
    {
        if (created)
            Destroy(gameObject);
        else
        {
            DontDestroyOnLoad(gameObject);
            theBackgroundMusic = this;
            created = true;
        }
    }
}
