/*
 * Serializable per-sector wheel data: display widgets plus the reward granted when a spin lands
 * here.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FortuneWheelSector
{
    [Tooltip("Text object where value will be placed (not required)")]
    public Text ValueTextObject;
    public Image ValueIcon;
    public CurrencyDisplay currencyDisplay;
    public SlotRewardEntity SlotReward;
}
