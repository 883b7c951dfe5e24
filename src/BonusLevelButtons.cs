/*
 * Makes each active Button on this object or its children interactable once the saved
 * campaign_finished flag equals 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusLevelButtons : MonoBehaviour
{
    private void Awake()
    {
        if (PlayerPrefs.GetInt("campaign_finished", 0) == 1)
        {
            var buttons = GetComponentsInChildren<Button>();
            foreach (var b in buttons)
            {
                b.interactable = true;
            }
        }
    }
}
