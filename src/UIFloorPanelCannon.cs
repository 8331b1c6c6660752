/*
 * Panel for a cannon floor. It shows the fire speed as a time and the spell's damage at the
 * spell's current quantity. It also shows a charge bar and, only for the Tesla floor, an
 * electricity icon in place of the "nothing" text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFloorPanelCannon : UIFloorPanelGenerator {

    public Transform nothingText;
    public Transform electricityIcon;


    private FloorCannonEntity GetCannonEntity() {
        return (FloorCannonEntity)GetGameEntity();
    }

    /// <summary>
    /// Does not call the base UpdatePanel, so the generator's research texts and the level text are
    /// not written here.
    /// </summary>
    public override void UpdatePanel() {
        UpdateProgressBars();
        mainDesc.text = ConvertToTime(GetCannonEntity().fireSpeed, true);
        secondaryText.text = ConvertToNiceNumber(GetCannonEntity().spell.GetSpellDamage((int)GetCannonEntity().spell.GetQuantity()));
        if(GetCannonEntity().GetEntityID() == EntityID.FloorTesla1) {
            electricityIcon.gameObject.SetActive(true);
            nothingText.gameObject.SetActive(false);
        } else {
            electricityIcon.gameObject.SetActive(false);
            nothingText.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Fills the bar with bonus progress out of the tap requirement, then replaces the bar text
    /// with "Empty" when progress is exactly zero.
    /// </summary>
    public override void UpdateProgressBars() {
        progressBar.UpdateProgressBar(GetFloorChargerEntity().GetCurrentBonusProgress(), GetFloorChargerEntity().GetTapRequirement());
        if(GetFloorChargerEntity().GetCurrentBonusProgress() == 0) {
            progressBar.barText.text = "Empty";
        }
    }
}
