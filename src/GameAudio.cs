/*
 * Plays one-shot clips on the attached AudioSource for code that reaches it through
 * GameplayStatics, where Awake registers it.
 */
using Singletons;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameAudio : MonoBehaviour
{
    private AudioSource _audioSource;
    private GameplayStatics _gameplayStatics;

    private void Awake()
    {
        _gameplayStatics = GameplayStatics.Instance;
        // Only the first instance registers. A duplicate destroys itself.
        if (_gameplayStatics.GameAudio != null)
        {
            Debug.LogError("Multiple game audio!");
            Destroy(gameObject);
        }
        else
        {
            _gameplayStatics.GameAudio = this;
        }

        // A duplicate reaches this line too, since Destroy takes effect at the end of the frame
        // rather than stopping Awake.
        _audioSource = GetComponent<AudioSource>();
    }

    private void OnDestroy()
    {
        // Clears the slot only if this instance owns it, so a destroyed duplicate leaves the
        // registered one in place.
        if (_gameplayStatics.GameAudio == this)
            _gameplayStatics.GameAudio = null;
    }

    public void PlayOneShot(AudioClip clip, float volume = 1)
    {
        _audioSource.PlayOneShot(clip, volume);
    }

}
