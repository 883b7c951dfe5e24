/*
 * Moves the player across a grid in rolls driven by swipes. A swipe fixes a direction and sets
 * IsMoving. Update then runs one tween per cell, asking MapController how each next tile treats
 * the player, until a tile ends the roll or turns it. The IsMoving setter is where a roll ends: it
 * counts one move and notifies GameplayStatics if the cell changed, and otherwise plays the
 * can't-roll sound. Die, PlayerRestartLevel and Win stop movement through flags and hand off to
 * GameplayStatics or the level settings after their effects.
 */
using System;
using System.Collections;
using DG.Tweening;
using Tiles;
using Singletons;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(SpriteRenderer))]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Seconds per one-cell step. Every cell of a roll takes this long at a linear ease.
    /// </summary>
    public float moveTileTime = .1f;
    /// <summary>
    /// Shake strength and duration passed to CameraShake for each counted move. The death pair
    /// below is used when the player dies.
    /// </summary>
    public float movementShakeFactor = .1f;
    public float movementShakeTimer = .2f;
    public float deathShakeFactor = .4f;
    public float deathShakeTimer = .7f;
    /// <summary>
    /// Set from outside this file. While true, each counted move also flashes the sprite red and
    /// plays the fuse sound.
    /// </summary>
    [NonSerialized] public bool InDanger;
    /// <summary>
    /// Grid cell the player occupies. It changes only when a step's tween completes, so during a
    /// step it still names the cell being left.
    /// </summary>
    [NonSerialized] public Vector3Int Position;
    private SpriteRenderer _spriteRenderer;
    private Animator _animator;

    /// <summary>
    /// Current roll direction. Turn tiles rotate it in the middle of a roll.
    /// </summary>
    private Vector3Int _direction = Vector3Int.zero;
    private SwipeDetectorSingleton _swipeDetector;
    private GameplayStatics _gameplayStatics;
    private bool _isMoving;
    /// <summary>
    /// Non-null while a one-cell step runs. Update starts the next step only after OnComplete
    /// clears it.
    /// </summary>
    private Tween _tween;
    private bool _isDead;
    private bool _winning;

    /// <summary>
    /// Cell where the current roll began. It is compared with the stop cell when IsMoving turns
    /// false, to decide whether a move is counted.
    /// </summary>
    private Vector3Int startingMovePosition;
    private Vector3Int endingMovePosition;

    #region Properties

    private static readonly int AnimatorKeyDeath = Animator.StringToHash("Death");
    private static readonly int AnimatorKeyRolling = Animator.StringToHash("Rolling");

    /// <summary>
    /// Setting true only raises the rolling sound. Setting false ends a roll: if the cell changed,
    /// one move is counted and OnPlayerFinishMoving fires once for the whole roll, so rolling from
    /// (2,3) to (5,3) costs one move, not three. If the cell did not change, the can't-roll sound
    /// plays unless the restart effect is running. These effects run on every false assignment,
    /// even when the value was already false.
    /// </summary>
    private bool IsMoving
    {
        get => _isMoving;
        set
        {
            _isMoving = value;
            if (value) RollingSound.volume = 1;
            else
            {
                RollingSound.volume = 0;
                endingMovePosition = Position;
                if (startingMovePosition != endingMovePosition)
                {
                    startingMovePosition = endingMovePosition;
                    UpdateNumberOfMoves();
                    _gameplayStatics.OnPlayerFinishMoving();
                }
                else if (!RestartEffect.isPlaying)
                {
                    _gameplayStatics.PlayOneShot(CantRollSound);
                }
            }
        }
    }

    #endregion

    #region Sounds
    
    [SerializeField] private AudioClip BombTickSound;
    [SerializeField] private AudioClip CatDeathSound;
    [SerializeField] private AudioClip WinningSound;
    /// <summary>
    /// An AudioSource whose volume is switched between 1 and 0 instead of starting and stopping
    /// playback.
    /// </summary>
    [SerializeField] private AudioSource RollingSound;
    [SerializeField] private AudioClip CantRollSound;
    [SerializeField] private AudioClip PoofSound;
    [SerializeField] private AudioClip FuseSound;
    
    #endregion

    #region Effects

    [SerializeField] private ParticleSystem DeathEffect;
    /// <summary>
    /// While this effect plays, a stop counts no move and plays no can't-roll sound.
    /// </summary>
    [SerializeField] private ParticleSystem RestartEffect;
    [SerializeField] private ParticleSystem rollingEffect;

    #endregion

    /// <summary>
    /// Fetched from this GameObject in Start and used for the movement and death shakes.
    /// </summary>
    private CameraShake shaker;
    #region Unity Calls

    /// <summary>
    /// Swipe listeners are added before the duplicate check. A destroyed duplicate still removes
    /// them in OnDestroy.
    /// </summary>
    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _animator = GetComponent<Animator>();

        _swipeDetector = SwipeDetectorSingleton.Instance;
        _swipeDetector.onSwipeUp.AddListener(OnSwipeUp);
        _swipeDetector.onSwipeDown.AddListener(OnSwipeDown);
        _swipeDetector.onSwipeLeft.AddListener(OnSwipeLeft);
        _swipeDetector.onSwipeRight.AddListener(OnSwipeRight);

        _gameplayStatics = GameplayStatics.Instance;
        if (_gameplayStatics.Player != null)
        {
            Debug.LogError("Multiple players!");
            Destroy(gameObject);
            return;
        }

        _gameplayStatics.Player = this;
    }

    private void Start()
    {
        // Both start at the current cell, so the first stop is compared against where the level
        // placed the player.
        startingMovePosition = Position;
        endingMovePosition = Position;
        shaker = transform.GetComponent<CameraShake>();
    }

    private void OnDestroy()
    {
        _swipeDetector.onSwipeUp.RemoveListener(OnSwipeUp);
        _swipeDetector.onSwipeDown.RemoveListener(OnSwipeDown);
        _swipeDetector.onSwipeLeft.RemoveListener(OnSwipeLeft);
        _swipeDetector.onSwipeRight.RemoveListener(OnSwipeRight);

        if (_gameplayStatics.Player == this)
            _gameplayStatics.Player = null;
    }

    /// <summary>
    /// Asks the map how the tile one step ahead in the given direction treats a player moving that
    /// way.
    /// </summary>
    private BasicTile.MovementStrategy GetNextTileMovementStrategy(Vector3Int direction)
    {
        return MapController.Current.GetTileMovementStrategy(Position + direction, direction);
    }

    private void Update()
    {
        if (_isDead)
        {
            // A dead player only keeps the death animation on, so no further steps start.
            _animator.SetBool(AnimatorKeyDeath, true);
            return;
        }

        if (_winning)
        {
            // Mutes the rolling sound even if a step was running when Win was called.
            RollingSound.volume = 0;
            _animator.SetBool(AnimatorKeyRolling, false);
            return;
        }

        _animator.SetBool(AnimatorKeyRolling, IsMoving);

        // Die sets _isDead, so from the next frame Update returns at the top.
        if (_gameplayStatics.CurrentLevelSettings.GetRemainingPlayerMoves() == 0) Die();

        // Steps run one at a time: while a tween runs, or while the player is idle, there is
        // nothing to start.
        if (_tween != null || !IsMoving) return;
        
        rollingEffect.Play();
        RollingSound.volume = 1;

        var nextTilePosition = Position + _direction;
        var gameMap = MapController.Current;
        // Every strategy except StopBefore tweens to the next cell. The enter-tile trigger fires
        // when the tween starts, and the exit-tile trigger fires at the end with the old Position,
        // before it is advanced.
        switch (GetNextTileMovementStrategy(_direction))
        {
            // IsMoving stays true, so the next frame starts a step to the following cell.
            case BasicTile.MovementStrategy.MoveNext:
                _tween = transform
                           .DOMove(gameMap.GetCellWorldAnchor(nextTilePosition), moveTileTime)
                           .SetEase(Ease.Linear)
                           .OnStart(() =>
                           {
                               gameMap.TriggerEnterTile(nextTilePosition, _direction);
                               _gameplayStatics.OnPlayerStartMoveOneGrid(nextTilePosition);
                           })
                           .OnComplete(() =>
                           {
                               gameMap.TriggerExitTile(Position, _direction);
                               Position += _direction;
                               _tween = null;
                               _gameplayStatics.OnPlayerFinishMoveOneGrid(Position);
                           })
                    ;
                break;

            // Steps onto the tile and ends the roll there. IsMoving is cleared after Position
            // advances, so the setter sees the new cell.
            case BasicTile.MovementStrategy.StopOn:
                _tween = transform
                           .DOMove(gameMap.GetCellWorldAnchor(nextTilePosition), moveTileTime)
                           .SetEase(Ease.Linear)
                           .OnStart(() =>
                           {
                               gameMap.TriggerEnterTile(nextTilePosition, _direction);
                               _gameplayStatics.OnPlayerStartMoveOneGrid(nextTilePosition);
                           })
                           .OnComplete(() =>
                           {
                               gameMap.TriggerExitTile(Position, _direction);
                               Position += _direction;
                               _tween = null;
                               IsMoving = false;
                               _gameplayStatics.OnPlayerFinishMoveOneGrid(Position);
                           })
                    ;
                break;

            // Ends the roll without leaving the cell. If the roll had not moved yet, this plays
            // the can't-roll sound.
            case BasicTile.MovementStrategy.StopBefore:
                IsMoving = false;
                break;

            // The direction turns after the step, so rolling right (1,0) onto a left-turn tile
            // continues up (0,1).
            case BasicTile.MovementStrategy.TurnLeft:
                _tween = transform
                           .DOMove(gameMap.GetCellWorldAnchor(nextTilePosition), moveTileTime)
                           .SetEase(Ease.Linear)
                           .OnStart(() =>
                           {
                               gameMap.TriggerEnterTile(nextTilePosition, _direction);
                               _gameplayStatics.OnPlayerStartMoveOneGrid(nextTilePosition);
                           })
                           .OnComplete(() =>
                           {
                               gameMap.TriggerExitTile(Position, _direction);
                               Position += _direction;
                               _direction = RotateLeft(_direction);
                               _tween = null;
                               _gameplayStatics.OnPlayerFinishMoveOneGrid(Position);
                           })
                    ;
                break;

            case BasicTile.MovementStrategy.TurnRight:
                _tween = transform
                           .DOMove(gameMap.GetCellWorldAnchor(nextTilePosition), moveTileTime)
                           .SetEase(Ease.Linear)
                           .OnStart(() =>
                           {
                               gameMap.TriggerEnterTile(nextTilePosition, _direction);
                               _gameplayStatics.OnPlayerStartMoveOneGrid(nextTilePosition);
                           })
                           .OnComplete(() =>
                           {
                               gameMap.TriggerExitTile(Position, _direction);
                               Position += _direction;
                               _direction = RotateRight(_direction);
                               _tween = null;
                               _gameplayStatics.OnPlayerFinishMoveOneGrid(Position);
                           })
                    ;
                break;

            default:
                Debug.LogError("unknown movement strategy");
                break;
        }
    }

    #endregion

    #region Move

    private static Vector3Int RotateLeft(Vector3Int direction)
    {
        // Quarter turn counterclockwise in the xy plane: (x, y) becomes (-y, x), so up (0,1)
        // becomes left (-1,0).
        return new Vector3Int(-direction.y, direction.x, direction.z);
    }

    private static Vector3Int RotateRight(Vector3Int direction)
    {
        // Quarter turn clockwise: (x, y) becomes (y, -x), so up (0,1) becomes right (1,0).
        return new Vector3Int(direction.y, -direction.x, direction.z);
    }

    private void TryMoveInDirection(Vector3Int direction)
    {
        // Swipes during a roll are ignored, so the direction stays fixed until the roll stops.
        if (IsMoving) return;
        IsMoving = true;
        _direction = direction;
    }

    private void UpdateNumberOfMoves()
    {
        // A restart in progress costs no move, no shake and no tick sound.
        if (RestartEffect.isPlaying) return;
        _gameplayStatics.CurrentLevelSettings.UpdateRemainingPlayerMoves();
        shaker.shakeCamera(movementShakeFactor,movementShakeTimer);
        _gameplayStatics.PlayOneShot(BombTickSound);
        if (InDanger && !_winning)
        {
            // Tints toward light red over 0.2 s, then back to white over another 0.2 s.
            _spriteRenderer
                .DOBlendableColor(new Color(1, .6f, .6f), 0.2f)
                .OnComplete(() => _spriteRenderer.DOBlendableColor(Color.white, 0.2f));
            _gameplayStatics.PlayOneShot(FuseSound);
        }
    }

    #endregion

    #region Swipe callbacks

    private void OnSwipeUp()
    {
        TryMoveInDirection(Vector3Int.up);
    }

    private void OnSwipeDown()
    {
        TryMoveInDirection(Vector3Int.down);
    }

    private void OnSwipeLeft()
    {
        TryMoveInDirection(Vector3Int.left);
    }

    private void OnSwipeRight()
    {
        TryMoveInDirection(Vector3Int.right);
    }

    #endregion

    #region Actions

    public void Stop()
    {
        // Lets other code end the current roll. The setter then counts the move or plays the
        // can't-roll sound, as for any stop.
        IsMoving = false;
    }

    public void Die()
    {
        // The flag is set first so Update stops at once. The coroutine restarts the level after
        // one second of effect, sound and death shake.
        _isDead = true;
        StartCoroutine(DieCoroutine());
    }

    private IEnumerator DieCoroutine()
    {
        DeathEffect.Play();
        _gameplayStatics.PlayOneShot(CatDeathSound);
        shaker.shakeCamera(deathShakeFactor,deathShakeTimer);
        yield return new WaitForSeconds(1);
        _gameplayStatics.RestartLevel();
    }

    public void PlayerRestartLevel()
    {
        // Swipes are locked before the guard, so repeated presses during the effect keep input off
        // and start no second restart.
        _swipeDetector.isDisabled = true;
        if (RestartEffect.isPlaying) return;
        StartCoroutine(RestartCoroutine());
    }

    private IEnumerator RestartCoroutine()
    {
        RestartEffect.Play();
        // The effect is started before IsMoving is cleared, so this stop neither costs a move nor
        // plays the can't-roll sound.
        IsMoving = false;
        _gameplayStatics.PlayOneShot(PoofSound);
        // Hides the sprite and waits for the poof to finish before GameplayStatics restarts the
        // level.
        _spriteRenderer.enabled = false;
        yield return new WaitUntil(() => !RestartEffect.isPlaying);
        _gameplayStatics.RestartLevel();
    }
    public void Win()
    {
        // Update stops starting steps from the next frame. After the winning sound and two
        // seconds, the level settings load the next level.
        _winning = true;
        StartCoroutine(WinCoroutine());
    }

    private IEnumerator WinCoroutine()
    {
        _gameplayStatics.PlayOneShot(WinningSound);
        yield return new WaitForSeconds(2);
        _gameplayStatics.CurrentLevelSettings.LoadNextLevel();
    }
    #endregion
}
