/*
 * Base panel for one entity a producer floor can make. The floor always comes from the tower
 * manager's active floor, while the panel's own entity is one candidate output. Pressing toggles
 * pause if this entity is already the active output, or else makes it active and unpaused, and
 * then refreshes every entity panel in the tower UI. UpdatePanel shows the costs, progress bar and
 * pause button state for that choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFloorPanelProducer : UIFloorPanel {
    public ProgressBar progressBar;
    public Text timeLeftText;
    public CurrencyBundleDisplay purchaseCost;
    public GameButton pauseButton;


    //Convert UIE to FPE
    public FloorProducerEntity GetFloorProducerEntity() {
        // Ignores this panel's own entity; the tower's active floor must be a FloorProducerEntity.
        return (FloorProducerEntity)GetTowerManager().GetActiveFloor();
    }

    public override void OnPress() {
        if (IsActiveFloorEntity()) {
            GetFloorProducerEntity().TogglePause();
        } else {
            GetFloorProducerEntity().SetActiveGameEntity(GetGameEntity());
            GetFloorProducerEntity().SavePause(false);
        }

        UITower tower = (UITower)GetUIManager().FindUI(UIID.UITower);
        tower.RefreshAllGameEntities();
    }

    /// <summary>
    /// The bar shows elapsed time, spawn time minus time left; for example, a 10 second spawn with
    /// 4 left shows 6 of 10. A paused floor shows "---" instead of a countdown.
    /// </summary>
    public override void UpdateProgressBars() {
        if(progressBar != null) {
            progressBar.UpdateProgressBar(GetFloorProducerEntity().GetSpawnTime() - GetFloorProducerEntity().GetTimeUntilNextProduction(), GetFloorProducerEntity().GetSpawnTime());
            if(GetFloorProducerEntity().IsPaused()) {
                timeLeftText.text = "---";
            } else {
                timeLeftText.text = ConvertToTime(GetFloorProducerEntity().GetTimeUntilNextProduction(), true);
            }
            
        }
    }

    /// <summary>
    /// Does not call the base UpdatePanel. The pause button override finally becomes false when
    /// this entity is inactive or paused, and true only when it is the active, running output,
    /// which also advances the bar.
    /// </summary>
    public override void UpdatePanel() {
        if (mainIcon != null) {
            mainIcon.sprite = GetGameEntity().GetEntityIcon();
        }
        if (purchaseCost != null) {
            purchaseCost.UpdatePanel(GetGameEntity().purchaseRequirement);

        }
        if (currencyDisplay != null) {
            currencyDisplay.UpdatePanel(GetGameEntity().spawnRequirement);

        }
        bool showButton = true;
        pauseButton.OverrideButton(GetFloorProducerEntity().IsPaused());
        if (IsActiveFloorEntity()) {
            if (GetFloorProducerEntity().IsPaused()) {
                if (timeLeftText != null) {
                    timeLeftText.text = "---";
                }
            } else {
                showButton = false;
                UpdateProgressBars();
            }
        } else {
            // An inactive output shows an empty bar (0 of 1) and no time.
            if (progressBar != null) {
                progressBar.UpdateProgressBar(0, 1);
                timeLeftText.text = "---";  
            }
        } 
        if (showButton) {
            pauseButton.OverrideButton(false);
        } else {
            pauseButton.OverrideButton(true);
        }
        pauseButton.CheckIfInteractable();
        pauseButton.UpdateInteractibility();

        UpdateTutorialPointers();
    }

    /// <summary>
    /// Compares EntityIDs, not references, so any entity with the same ID as the floor's active one
    /// counts as active.
    /// </summary>
    public bool IsActiveFloorEntity() {
        if (GetFloorProducerEntity().GetActiveGameEntity().GetEntityID() == GetGameEntity().GetEntityID()) {
            return true;
        }
        return false;
    }

}
