/*
 * Drives the level HUD. It registers as GameplayStatics.HUDController, shows the level name and
 * possibly the tutorial on Start, and handles the pause, restart, menu, tutorial and volume
 * controls. Each panel that opens sets the swipe detector's isDisabled so swipes do not move the
 * player behind it, and closing the panel clears it. The volume sliders read their start values
 * from the AudioMixer parameters MusicVol and SFXVol and write changes back to them.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Singletons;
using DG.Tweening;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelName;
    
    public GameObject bombCounter;
    public GameObject pausePanel;
    public GameObject tutorialPanel;
    private GameplayStatics _gameplayStatics;
    private SwipeDetectorSingleton _swipeDetector;
    private Tween _bombCounterPunchScale;
    public Slider musicVolumeSlider;
    public Slider soundVolumeSlider;
    /// <summary>
    /// Stays false until the end of Start, so setting the slider values there plays no sample.
    /// After that it is cleared for half a second after each sample.
    /// </summary>
    private bool _canPlaySound;
    [SerializeField] private AudioClip sampleSound;
    public AudioMixer mixer;


    private void Awake()
    {
        _swipeDetector = SwipeDetectorSingleton.Instance;
        
        _gameplayStatics = GameplayStatics.Instance;
        // Only the first HUD registers. A duplicate destroys itself and returns before anything
        // else runs.
        if (_gameplayStatics.HUDController != null)
        {
            Debug.LogError("Multiple HUD controllers!");
            Destroy(gameObject);
            return;
        }
        _gameplayStatics.HUDController = this;
    }
    
    private void OnDestroy()
    {
        if (_gameplayStatics.HUDController == this)
            _gameplayStatics.HUDController = null;
    }

    private void Start()
    {
        var levelSettings = _gameplayStatics.CurrentLevelSettings;

        levelName.text = levelSettings.levelName.ToUpper();

        // The tutorial opens only when the level has a tutorial asset and the flag is still set.
        // CloseTutorial clears the flag and GotoMainMenu sets it again.
        if (_gameplayStatics.ShouldShowTutorial && levelSettings.tutorialAsset)
            ShowTutorial();

        mixer.GetFloat("MusicVol", out var musicVol);
        mixer.GetFloat("SFXVol", out var SFXVol);
        musicVolumeSlider.value = musicVol;
        soundVolumeSlider.value = SFXVol;

        _canPlaySound = true;
    }

    public void RestartLevel()
    {
        _gameplayStatics.Player.PlayerRestartLevel();
    }

    public void PauseGame()
    {
        // Toggles the panel and ties the swipe lock to its new state, so the same call both pauses
        // and resumes.
        pausePanel.SetActive(!pausePanel.activeSelf);
        _swipeDetector.isDisabled = pausePanel.activeSelf;
    }

    public void OnChangeMusicVolume(float volume)
    {
        mixer.SetFloat("MusicVol", volume);
        
    }

    public void OnChangeSoundVolume(float volume)
    {
        // Plays a sample so the player hears the new level. With the 0.5 s cooldown, dragging the
        // slider plays it at most once per half second.
        if (_canPlaySound)
        {
            GameplayStatics.Instance.PlayOneShot(sampleSound);
            StartCoroutine(SampleSoundCoolDown());
        }
        mixer.SetFloat("SFXVol", volume);
    }

    private IEnumerator SampleSoundCoolDown()
    {
        _canPlaySound = false;
        yield return new WaitForSeconds(.5f);
        _canPlaySound = true;
    }

    public void ContinueGame()
    {
        pausePanel.SetActive(false);
        _swipeDetector.isDisabled = false;
    }

    public void GotoMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
        // LoadScene finishes on a later frame, so this line still runs on this HUD.
        _gameplayStatics.ShouldShowTutorial = true;
    }

    #region Tutorial

    public void ShowTutorial()
    {
        tutorialPanel.SetActive(true);
        _swipeDetector.isDisabled = true;
    }

    public void CloseTutorial()
    {
        tutorialPanel.SetActive(false);
        _swipeDetector.isDisabled = false;
        _gameplayStatics.ShouldShowTutorial = false;
    }

    #endregion


    #region Effects

    public void PunchScaleBombCounter()
    {
        // Finishes any running punch first, which restores its scale before the new 0.2 punch over
        // 0.5 s starts. Without this the new punch would stack on a half-scaled counter.
        _bombCounterPunchScale?.Complete();
        _bombCounterPunchScale = bombCounter.transform
                                            .DOPunchScale(Vector3.one * .2f, .5f);
    }

    #endregion
}
