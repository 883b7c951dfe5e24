/*
 * Shows the remaining move count and switches the icon to a flashing danger look as moves run low.
 * It registers as GameplayStatics.TextController, redraws the number on Start and each time
 * onPlayerFinishMoving fires, and checks the count every frame to flag danger.
 */
using Singletons;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TextController : MonoBehaviour
{
    [SerializeField] private Sprite dangerSprite;
    [SerializeField] private Text text;
    [SerializeField] private Image image;
    [SerializeField] private Material flashingMaterial;
    
    
    private GameplayStatics _gameplayStatics;


    private void Awake()
    {
        _gameplayStatics = GameplayStatics.Instance;
        if (_gameplayStatics.TextController != null)
        {
            Debug.LogError("Multiple text controllers!");
            Destroy(gameObject);
        }
        else
        {
            _gameplayStatics.TextController = this;
        }

        // A duplicate that destroyed itself still adds this listener, and OnDestroy removes it.
        _gameplayStatics.onPlayerFinishMoving.AddListener(OnPlayerFinishMoving);
    }

    private void OnDestroy()
    {
        _gameplayStatics.onPlayerFinishMoving.RemoveListener(OnPlayerFinishMoving);
        if (_gameplayStatics.TextController == this)
            _gameplayStatics.TextController = null;
    }

    private void Start()
    {
        // The event fires only after a roll, so the first value is drawn here.
        UpdateText();
    }

    private void OnPlayerFinishMoving()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        var moves = _gameplayStatics.CurrentLevelSettings.GetRemainingPlayerMoves();
        text.text = moves.ToString();
    }

    public void OnDanger()
    {
        image.sprite = dangerSprite;
        image.material = flashingMaterial;
    }

    private void Update()
    {
        var moves = _gameplayStatics.CurrentLevelSettings.GetRemainingPlayerMoves();
        // At 6 moves left only the player's InDanger is set, so counted moves start flashing the
        // player red. From 5 down the icon also switches, and it is reassigned every frame.
        if (moves <= 6)
        {
            _gameplayStatics.Player.InDanger = true;
            if(moves <= 5)
                OnDanger();
        }
    }
}
