using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The class name differs from its file name.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
