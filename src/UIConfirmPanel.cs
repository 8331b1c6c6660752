/*
 * Base confirmation panel that the confirmation UI instantiates per ConfirmID and queries for what
 * to show: instruction text, button layout, which shop page the More button opens and whether
 * confirming is a purchase. Subclasses override UpdatePanel to fill their own widgets and
 * PressConfirmButton to act. The bool that PressConfirmButton returns tells the caller whether it
 * may close or chain the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmPanel : UIPanel {
    public ConfirmButtonsToShow buttonsToShow;
    public ConfirmID confirmID;
    public bool returnToPreviousUI;
    public string instructionText;
    public bool isPurchasePanel = true;

    public UIConfirmPanel() {
    }

    /// <summary>
    /// Idle lair floor entities always get the fixed prompt "Summon?". Every other case, including
    /// a null entity, falls back to the serialized instructionText.
    /// </summary>
    public string GetInstructionText() {
        if (GetGameEntity() != null) {
            switch (GetGameEntity().GetEntityID()) {
                case EntityID.FloorIdleLair1:
                case EntityID.FloorIdleLair2:
                case EntityID.FloorIdleLair3:
                case EntityID.FloorIdleLair4:
                case EntityID.FloorIdleLair5:
                    return "Summon?";
            }
        }
        return instructionText;
    }

    public bool IsPurchasePanel() {
        return isPurchasePanel;
    }

    /// <summary>
    /// A Currency component with openShopIfNotEnough above zero forces the ConfirmMore layout,
    /// overriding the configured buttonsToShow.
    /// </summary>
    public ConfirmButtonsToShow GetButtonsToShow() {
        if(GetGameEntity() != null && GetGameEntity().GetComponent<Currency>() != null) {
            if(GetGameEntity().GetComponent<Currency>().openShopIfNotEnough > 0) {
                return ConfirmButtonsToShow.ConfirmMore;
            }
        }
        return buttonsToShow;
    }

    /// <summary>
    /// openShopIfNotEnough is one-based here, so a value of 3 opens shop page index 2. A value of
    /// zero, or no Currency component, gives page 0.
    /// </summary>
    public int ShopPanelToShow() {
        if (GetGameEntity() != null && GetGameEntity().GetComponent<Currency>() != null) {
            if (GetGameEntity().GetComponent<Currency>().openShopIfNotEnough > 0) {
                return GetGameEntity().GetComponent<Currency>().openShopIfNotEnough-1;
            }
        }
        return 0;
    }

    public ConfirmID GetConfirmID() {
        return confirmID;
    }

    /// <summary>
    /// For a purchase panel with an entity, this buys or unlocks the entity when its requirement
    /// holds. Otherwise it opens a NotEnoughCurrency panel for the first currency that fails at the
    /// entity's current quantity and returns false, so the caller does not close or chain.
    /// Non-purchase panels and panels without an entity just return true.
    /// </summary>
    public virtual bool PressConfirmButton() {
        if (IsPurchasePanel() && GetGameEntity() != null) {
            if (GetGameEntity().CheckPurchaseRequirement()) {
                GetGameEntity().PurchaseOrUnlockEntity();
            } else {
                ShowConfirmPanel(ConfirmID.NotEnoughCurrency, GetCurrencyManager().FindCurrencyByID(GetGameEntity().GetPurchaseRequirement().FindFirstFailedCurrency((int)GetGameEntity().GetQuantity())));
                return false;
            }
        }
        return true;
    }
}
