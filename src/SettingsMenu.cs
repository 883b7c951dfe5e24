/*
 * Syncs two volume sliders with exposed mixer parameters and writes slider changes back, playing a
 * sample sound when the effects volume changes; static helpers reset or unlock saved progress
 * keys.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    #region Sound Settings

    [SerializeField] private AudioClip sampleSound;
    public Slider musicVolumeSlider;
    public Slider soundVolumeSlider;
    public AudioMixer mixer;
    private bool _canPlaySound;

    void Start()
    {
        mixer.GetFloat("MusicVol", out var musicVol);
        mixer.GetFloat("SFXVol", out var soundVol);
        
        musicVolumeSlider.value = musicVol;
        soundVolumeSlider.value = soundVol;

        // The flag is raised only after the sliders are set, so slider callbacks fired by this
        // setup play no sample.
        _canPlaySound = true;
    }
    
    public void OnChangeMusicVolume(float volume)
    {
        mixer.SetFloat("MusicVol", volume);
    }

    public void OnChangeSoundVolume(float volume)
    {
        // While dragging, the sample plays at most once per half second, but the volume is applied
        // on every call.
        if (_canPlaySound)
        {
            Singletons.GameplayStatics.Instance.PlayOneShot(sampleSound, 1f);
            StartCoroutine(SampleSoundCoolDown());
        }

        mixer.SetFloat("SFXVol", volume);
    }

    private System.Collections.IEnumerator SampleSoundCoolDown()
    {
        _canPlaySound = false;
        yield return new WaitForSeconds(0.5f);
        _canPlaySound = true;
    }

    #endregion
    
    #region Developer Debug Buttons
    
    public static void ClearProgress()
    {
        // With both keys gone, reads fall back to the caller's default, such as the 0 that
        // LoadNextLevel passes for progress.
        PlayerPrefs.DeleteKey("progress");
        PlayerPrefs.DeleteKey("campaign_finished");
    }

    public static void UnlockCampaign()
    {
        PlayerPrefs.SetInt("progress", 99);
    }

    public static void UnlockBonusLevels()
    {
        PlayerPrefs.SetInt("campaign_finished", 1);
    }

    #endregion
}
