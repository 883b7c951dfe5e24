/*
 * Editor-created data asset holding a tutorial's title, body text and three columns of text and
 * image.
 */
using UnityEngine;

[CreateAssetMenu]
public class TutorialAsset : ScriptableObject
{
    public string title;

    [Multiline]
    public string text;

    public Column column1;
    public Column column2;
    public Column column3;

    [System.Serializable]
    public struct Column
    {
        public string text;
        public Sprite image;
    }
}
