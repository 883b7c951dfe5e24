using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Singletons
{
    /// <summary>
    /// Lives for the whole run, across scene loads. The scene's scripts register themselves in its
    /// slots and clear them when they are destroyed.
    /// </summary>
    public class GameplayStatics
    {
        public static GameplayStatics Instance { get; } = new GameplayStatics();

        public MapController CurrentGameMap;
        public LevelSettings CurrentLevelSettings;
        public PlayerController Player;
        public HUDController HUDController;
        public TextController TextController;
        public GameAudio GameAudio;

        public bool ShouldShowTutorial = true;

        public readonly UnityEvent<Vector3Int> onPlayerStartMoveOneGrid = new UnityEvent<Vector3Int>();
        public readonly UnityEvent<Vector3Int> onPlayerFinishMoveOneGrid = new UnityEvent<Vector3Int>();
        public readonly UnityEvent onPlayerFinishMoving = new UnityEvent();

        public void OnPlayerStartMoveOneGrid(Vector3Int position)
        {
            onPlayerStartMoveOneGrid.Invoke(position);
        }

        public void OnPlayerFinishMoveOneGrid(Vector3Int position)
        {
            onPlayerFinishMoveOneGrid.Invoke(position);
        }

        public void OnPlayerFinishMoving()
        {
            onPlayerFinishMoving.Invoke();
        }

        public void PlayOneShot(AudioClip clip, float volume = 1)
        {
            GameAudio.PlayOneShot(clip, volume);
        }

        public void RestartLevel()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public void FinishLevel()
        {
            Player.Win();
        }
    }
}
