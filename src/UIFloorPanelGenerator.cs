/*
 * Panel for a generator floor. After the base floor fill, it updates the charge bar and shows the
 * research bonus as a percentage, the research description, and markers for the research level's
 * bounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFloorPanelGenerator : UIFloorPanel {
    public ProgressBar progressBar;
    public Text previousBoost;
    public Text nextBoost;

    public override void UpdatePanel() {
        base.UpdatePanel();
        UpdateProgressBars();
        if(mainDesc != null) {
            // The bonus is scaled by 100, so a bonus of 0.25 shows as "+25%".
            mainDesc.text = "+" + (GetFloorGeneratorEntity().GetResearchEntity().GetBonusAmount(GetFloorGeneratorEntity().GetResearchEntity().bonusID) * 100) + "%";
        }
        secondaryText.text = GetFloorGeneratorEntity().GetResearchEntity().entityDesc;
        SetPreviousNextText();
    }

    /// <summary>
    /// A research quantity of 1 or less shows "Min" and anything above shows "-". Below the max
    /// quantity shows "+", and at or above it shows "Max". Each text is skipped when its field is
    /// unassigned.
    /// </summary>
    public void SetPreviousNextText() {
        int curQuantity = (int)GetFloorGeneratorEntity().GetResearchEntity().GetQuantity();
        if (previousBoost != null) {
            if (curQuantity > 1) {
                previousBoost.text = "-";
            } else {
                previousBoost.text = "Min";
            }
        }
        if (nextBoost != null) {
            if (curQuantity < GetFloorGeneratorEntity().GetResearchEntity().GetMaxQuantity()) {
                nextBoost.text = "+";
            } else {
                nextBoost.text = "Max";
            }
        }
    }

    public FloorGeneratorEntity GetFloorGeneratorEntity() {
        return (FloorGeneratorEntity)GetGameEntity();
    }

    /// <summary>
    /// Both casts apply to the same entity, so it must convert to FloorGeneratorEntity for the
    /// texts and to FloorChargerEntity for the bar.
    /// </summary>
    public FloorChargerEntity GetFloorChargerEntity() {
        return (FloorChargerEntity)GetGameEntity();
    }

    public override void UpdateProgressBars() {
        progressBar.UpdateProgressBar(GetFloorChargerEntity().GetCurrentBonusProgress(), GetFloorChargerEntity().GetTapRequirement());
    }
}
