/*
 * A confirm button that can show or hide an exclamation icon through ShowCanUpgradeIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : ConfirmButton
{
    public Transform exclamationIcon;

    public void ShowCanUpgradeIcon(bool state)
    {
        exclamationIcon.gameObject.SetActive(state);
    }
}
