/*
 * Holds one level's move budget and tutorial, registers itself as the scene's current level
 * settings and picks the scene that loads after the level. Awake claims the shared slot and
 * re-enables swipe input, and OnDestroy frees the slot only if it still holds this object.
 * LoadNextLevel saves the highest build index reached in player prefs before loading.
 */
using System;
using Singletons;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

[RequireComponent(typeof(LevelSettings))]
public class LevelSettings : MonoBehaviour
{
    public string levelName = "CHANGE_ME";
    public int remainingMoves;
    public TutorialAsset tutorialAsset;

    [SerializeField] private bool lastLevelInCampaign;
    [SerializeField] private bool isBonusLevel;

    private GameplayStatics _gameplayStatics;
    private SwipeDetectorSingleton _swipeDetector;
    
    private void Awake()
    {
        _swipeDetector = SwipeDetectorSingleton.Instance;
        
        _gameplayStatics = GameplayStatics.Instance;
        
        // Ensure only one level and level settings pair per scene
        if (_gameplayStatics.CurrentLevelSettings != null)
        {
            Debug.LogError("Multiple level settings!");
            Object.Destroy(gameObject);
        }
        else
        {
            _gameplayStatics.CurrentLevelSettings = this;
        }

        _swipeDetector.isDisabled = false;
    }

    private void OnDestroy()
    {
        // Checking identity keeps a destroyed duplicate from clearing the slot held by the level
        // that was registered first.
        if (_gameplayStatics.CurrentLevelSettings == this)
            _gameplayStatics.CurrentLevelSettings = null;
    }

    public int GetRemainingPlayerMoves()
    {
        return remainingMoves;
    }

    public void UpdateRemainingPlayerMoves()
    {
        // Decrements by one with no lower bound here.
        remainingMoves--;

        _gameplayStatics.HUDController.PunchScaleBombCounter();
    }

    public void LoadNextLevel()
    {
        // Bonus levels return to level select without touching saved progress.
        if (isBonusLevel)
        {
            SceneManager.LoadScene("LevelSelect");
            return;    
        }
        
        var nextLevelIndex = SceneManager.GetActiveScene().buildIndex + 1;

        // Past the last scene in the build list, the main menu loads and no progress is saved.
        if (nextLevelIndex >= SceneManager.sceneCountInBuildSettings)
        {
            SceneManager.LoadScene("MainMenu");
            return;
        }

        var currentProgress = PlayerPrefs.GetInt("progress", 0);
        
        // Progress only grows: leaving build index 4 gives 5, which overwrites a stored 3 but
        // leaves a stored 7 alone.
        if (nextLevelIndex > currentProgress)
        {
            PlayerPrefs.SetInt("progress", nextLevelIndex);
        }

        if (lastLevelInCampaign)
        {
            PlayerPrefs.SetInt("campaign_finished", 1);
            CreditsScreen.EnterFromLastLevelInCampaign = true;
        }
        
        _gameplayStatics.ShouldShowTutorial = true;
        SceneManager.LoadScene(nextLevelIndex);
    }
}
