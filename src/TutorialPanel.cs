/*
 * Fills a tutorial panel from the current level's tutorial asset when the panel starts, and leaves
 * it untouched if the level has none.
 */
using Singletons;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour
{
    [SerializeField] private Text title;
    [SerializeField] private Image image1;
    [SerializeField] private Image image2;
    [SerializeField] private Image image3;
    [SerializeField] private Text text1;
    [SerializeField] private Text text2;
    [SerializeField] private Text text3;

    private TutorialAsset _tutorial;
    
    private void Start()
    {
        // Reading this in Start relies on LevelSettings having registered itself during its Awake.
        _tutorial = GameplayStatics.Instance.CurrentLevelSettings.tutorialAsset;
        if (_tutorial == null) return;
        title.text = _tutorial.title;
        text1.text = _tutorial.column1.text;
        image1.sprite = _tutorial.column1.image;
        // Preserving aspect keeps each column image from stretching to fit its frame.
        image1.preserveAspect = true;
        text2.text = _tutorial.column2.text;
        image2.sprite = _tutorial.column2.image;
        image2.preserveAspect = true;
        text3.text = _tutorial.column3.text;
        image3.sprite = _tutorial.column3.image;
        image3.preserveAspect = true;
    }
}
