/*
 * Plays the intro as a chain of tweens while the main menu loads in the background, and enters the
 * menu only when the player continues after the chain ends. Start begins the load with activation
 * held back, runs IntroSequence, and releases activation once _enterMainMenu is set. IntroSequence
 * and Continue share _currentTween. Each step stores its tween, clears the field in OnComplete and
 * waits for it to become null, so Continue can skip a step by completing it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class IntroScreen : MonoBehaviour
{
    [SerializeField] private Image image1;
    [SerializeField] private Image image11;
    [SerializeField] private Image image2;
    [SerializeField] private Image image3;
    [SerializeField] private Image imageSurprise;
    [SerializeField] private Image image4;
    [SerializeField] private Image image5;

    [SerializeField] private TextMeshProUGUI continueHint;
    
    /// <summary>
    /// Set at the end of IntroSequence. Until then Continue skips the current step instead of
    /// leaving.
    /// </summary>
    private bool _introFinished;
    private bool _enterMainMenu;

    private Tween _currentTween;
    
    private IEnumerator Start()
    {
        
        var asyncOp = SceneManager.LoadSceneAsync("MainMenu");
        // With activation held back, the loaded menu does not replace the intro until the
        // WaitUntil below releases it.
        asyncOp.allowSceneActivation = false;
        
        StartCoroutine(IntroSequence());

        yield return new WaitUntil(() => _enterMainMenu);
        asyncOp.allowSceneActivation = true;
    }

    /// <summary>
    /// If no step is skipped, the steps take 1.5 + 1.5 + 3 + 1 + 1 + 3 + 3 + 1 = 15 seconds before
    /// the intro counts as finished.
    /// </summary>
    private IEnumerator IntroSequence()
    {
        _currentTween = image1
                        .DOFade(1, 1.5f)
                        .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _currentTween = image11
                        .DOFade(1, 1.5f)
                        .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _currentTween = image2
                        .DOFade(1, 3f)
                        .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _currentTween = image3
                        .DOFade(1, 1f)
                        .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _currentTween = imageSurprise.rectTransform
                                     .DOPunchScale(Vector3.one * .2f, 1)
                                     .OnStart(() => imageSurprise.color=new Color(imageSurprise.color.r, imageSurprise.color.g, imageSurprise.color.b, 1))
                                     .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _currentTween = image4
                        .DOFade(1, 3f)
                        .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _currentTween = image5.rectTransform
                              .DOPunchScale(Vector3.one * .2f, 3)
                              .OnStart(() => image5.color=new Color(image5.color.r, image5.color.g, image5.color.b, 1))
                              .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _currentTween = continueHint
                        .DOFade(1, 1)
                        .OnComplete(() => _currentTween = null);
        yield return new WaitUntil(() => _currentTween == null);

        _introFinished = true;
    }

    public void Continue()
    {
        if (_introFinished) _enterMainMenu = true;
        else
        {
            if (_currentTween == null) return;
            // Jumps the tween to its end state. Clearing the field then lets the waiting step move
            // on to the next tween. A press while no tween is stored does nothing.
            _currentTween.Complete();
            _currentTween = null;
        }


    }
}
