/*
 * Drives the tower screen for whichever floor the tower manager reports as active. UpdatePanel
 * reads that floor's entity array at index 0, copies it into a list and hands it to the shop
 * holder, using the floor's own panel as the template. It then picks and refreshes panels, updates
 * the promotional panel and the floor number, and resets the movement buttons.
 * RefreshAllGameEntities sets activeFloorPanel, which UpdateProgressBars then forwards to, so
 * progress bars stay idle until a refresh has found panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITower : UIClass
{

    //Public Vars
    public UIFloorPanel activeFloorPanel;
    public RectTransform holder;


    public Text floorNumber;
    public UIShopHolder shopHolder;
    public Transform shopContentHolder;

    public UIPromotional promotionalUI;

    /// <summary>
    /// Indexed 0 to 3 by UpdateMovementButtons: 0 and 1 are disabled on a build-above floor and 2
    /// and 3 on a build-below floor, so the array needs at least four entries.
    /// </summary>
    public GameButton[] movementButtons;

    public override void UpdateProgressBars()
    {
        // Stays null unless set in the inspector or by RefreshAllGameEntities with panels present,
        // so until then no progress bars are updated.
        if (activeFloorPanel != null)
        {
            activeFloorPanel.UpdateProgressBars();
        }
    }

    public void UpdateMovementButtons()
    {
        // Every button is enabled first, so a pair disabled for a previous floor does not stay
        // disabled.
        for (int i = 0; i < movementButtons.Length; i++)
        {
            UpdateMovementButton(i, true);
        }

        if(GetTowerManager().GetActiveFloor().GetEntityID() == EntityID.FloorBuildAbove)
        {
            UpdateMovementButton(0, false);
            UpdateMovementButton(1, false);
        }
        else if (GetTowerManager().GetActiveFloor().GetEntityID() == EntityID.FloorBuildBelow)
        {
            UpdateMovementButton(2, false);
            UpdateMovementButton(3, false);
        }
    }

    void UpdateMovementButton(int number, bool state)
    {
        movementButtons[number].SetInteractability(state);
    }

    public override void UpdatePanel()
    {
        FloorEntity chosen = GetTowerManager().GetActiveFloor();

        GameEntity[] chosenEntities = chosen.GetFloorGameEntities(0);



        if (chosenEntities != null)
        {
            if (chosenEntities.Length > 0)
            {
                List<GameEntity> extraEntities = new List<GameEntity>();
                for (int i = 0; i < chosenEntities.Length; i++)
                {
                    extraEntities.Add(chosenEntities[i]);
                }

                // With no template panel the holder is not repopulated, but the existing panels
                // are still refreshed below.
                if (chosen.GetFloorPanel() != null)
                {
                    shopHolder.templatePanel = chosen.GetFloorPanel();
                    shopHolder.SetGameEntities(extraEntities, chosen.ShowBuildingUpgradePanel(), chosen.GetEntityID());
                }

                RefreshAllGameEntities();
            }
            else
            {
                // A null or empty entity array clears the holder by passing null.
                shopHolder.SetGameEntities(null, chosen.ShowBuildingUpgradePanel(), chosen.GetEntityID());
            }
        }
        else
        {
            shopHolder.SetGameEntities(null, chosen.ShowBuildingUpgradePanel(), chosen.GetEntityID());
        }

        UpdatePromotionalPanel();

        // N0 adds group separators and no decimals; for example, floor 1234 shows as 1,234 in an
        // English culture.
        floorNumber.text = chosen.GetFloorNumber().ToString("N0");
        UpdateMovementButtons();
    }

    public void UpdatePromotionalPanel()
    {
        promotionalUI.UpdatePanel();
    }

    public void RefreshAllGameEntities()
    {
        if (shopHolder.uiPanels.Count > 0)
        {
            int start = 0;
            // A building upgrade panel takes index 0, so floor entity panels start at 1 and index
            // 1 is the default active panel.
            if (GetTowerManager().GetActiveFloor().ShowBuildingUpgradePanel())
            {
                activeFloorPanel = (UIFloorPanel)shopHolder.uiPanels[1];
                start = 1;
            }
            else
            {
                activeFloorPanel = (UIFloorPanel)shopHolder.uiPanels[0];
            }

            // On producer floors, a panel whose entity ID matches the producer's active entity
            // replaces the default active panel, and the last match wins. Every panel from start
            // onward is updated either way.
            for (int i = start; i < shopHolder.uiPanels.Count; i++)
            {
                UIFloorPanel uiPanel = (UIFloorPanel)shopHolder.uiPanels[i];

                if (GetTowerManager().GetActiveFloor().IsFloorAProducer())
                {
                    if (GetFloorProducerEntity().GetActiveGameEntity().GetEntityID() == uiPanel.GetGameEntity().GetEntityID())
                    {
                        activeFloorPanel = uiPanel;
                    }
                }

                uiPanel.UpdatePanel();

            }
        }
    }

    public FloorProducerEntity GetFloorProducerEntity()
    {
        // Direct cast, so the active floor must be a FloorProducerEntity; RefreshAllGameEntities
        // only calls this after IsFloorAProducer returns true.
        return (FloorProducerEntity)GetTowerManager().GetActiveFloor();
    }

}
