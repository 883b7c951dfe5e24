/*
 * Shows the bonus text when the static flag is set on entry, and clears the flag on destroy so
 * later visits start without it.
 */
using TMPro;
using UnityEngine;

public class CreditsScreen : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI bonusText;

    public static bool EnterFromLastLevelInCampaign;

    private void Awake()
    {
        if (EnterFromLastLevelInCampaign)
            bonusText.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        EnterFromLastLevelInCampaign = false;
    }
}
