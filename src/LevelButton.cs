/*
 * Loads the scene named levelName on click, and makes the button interactable when saved progress
 * has reached that scene's build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LevelButton : MonoBehaviour
{
    [SerializeField] private string levelName;

    private Button _button;

    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(LoadLevel);

        var index = SceneUtility.GetBuildIndexByScenePath(levelName);
        var progress = PlayerPrefs.GetInt("progress", 0);
        // For example, with "progress" at 3, a level at build index 2 or 3 is enabled, while index
        // 4 keeps whatever interactable state it already had.
        if (index <= progress) _button.interactable = true;
    }


    private void LoadLevel()
    {
        SceneManager.LoadScene(levelName);
    }
}
