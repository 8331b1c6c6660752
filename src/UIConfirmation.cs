/*
 * Runs the confirmation dialog. ShowConfirmPanelNow records the UI that was open, opens the
 * confirmation UI and instantiates the template panel matching a ConfirmID. UpdatePanel then
 * parents that panel into the holder and sets the cost display, instruction line and buttons from
 * it. Opening a panel while another is active parks the old one as backupConfirmPanel, and leaving
 * restores it unless the top panel was NotEnoughCurrency or Restart2. The Confirm, Deny and More
 * handlers decide whether to chain another panel, return to the recorded UI or jump to the gem
 * shop.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class UIConfirmation : UIClass {
    //UI STUFF FOR CONFIRMING
    public UIConfirmPanel[] confirmPanels;
    /// <summary>
    /// The instantiated panel now on screen; null when no dialog is up.
    /// </summary>
    public UIConfirmPanel activeConfirmPanel;
    /// <summary>
    /// A single hidden panel that was active when a newer one opened; RestoreBackUpPanel brings it
    /// back. It holds one panel only.
    /// </summary>
    public UIConfirmPanel backupConfirmPanel;
    public RectTransform holder; //create new holder to hold panels
    public RectTransform buttonHolder; //create holders for the buttons and uis
    public GameButton confirmButton; //confirm a purchase?
    public GameButton denyButton; //nope I hate this item!
    public GameButton moreButton; //I want to see the IAPS
    public Text confirmText;
    public CurrencyBundleDisplay currencyDisplay;
    public Text instructionText;
    public Transform instructionHolder;

    /// <summary>
    /// The UI that was active when the last panel was shown; LeaveConfirmUI may reopen it.
    /// </summary>
    private UIID oldUIID;
    /// <summary>
    /// 0 by default, 1 when opened from the gem shop, 2 from the soul shop; not recomputed when a
    /// panel is shown from inside the confirmation UI itself.
    /// </summary>
    private int backgroundColor;

    public UIConfirmation() {
    }

    public int GetPanelBackgroundColour() {
        return backgroundColor;
    }

    /// <summary>
    /// The follow-up ConfirmID and the entity are captured before the panel's own
    /// PressConfirmButton runs, and non-purchase panels never chain. If the panel returns true, a
    /// follow-up destroys all panels and opens the next one (ShowOfflineGold only destroys), and no
    /// follow-up leaves the dialog. If it returns false, the panel has already handled the press,
    /// for example by opening NotEnoughCurrency.
    /// </summary>
    public void PressConfirmButton() {
        if (activeConfirmPanel != null) {
            ConfirmID newConfirm = ConfirmID.None;
            if(activeConfirmPanel.activeGameEntity != null) {
                newConfirm = activeConfirmPanel.activeGameEntity.ShowConfirmOnPurchase();
            }
            GameEntity newEntity = activeConfirmPanel.activeGameEntity;
            if (!activeConfirmPanel.isPurchasePanel) {
                newConfirm = ConfirmID.None;
            }
            if(activeConfirmPanel.PressConfirmButton()) {
                   
                if (newConfirm != ConfirmID.None) {
                    DestroyPanels();
                    if (newConfirm != ConfirmID.ShowOfflineGold) {
                        ShowConfirmPanel(newConfirm, newEntity);
                    }
                } 
                else {
                    LeaveConfirmUI();
                }
            }


            //Handle Tutorials in some magic places we can screw it!
            if (newEntity) {
                // These tutorial triggers run whether or not the panel accepted the press, using
                // the entity captured before it.
                if (newEntity.GetEntityID() == EntityID.Creature1A) {
                    PlayTutorial(TutorialID.TutorialUpgradeGremlinComplete);
                }
                if (newEntity.GetEntityID() == EntityID.FloorOrcsProducer1) {
                    PlayTutorial(TutorialID.TutorialSelectOrcMages);
                }
            }
        }
    }

    public void PressDenyButton() {
        LeaveConfirmUI();
    }

    /// <summary>
    /// Reads the shop page before the panels are torn down, then restores any backup and leaves the
    /// dialog. Finally it opens the gem shop on that page with its scroll at normalized position 0,
    /// the bottom. The page at that index must be a UIPanelListHolder.
    /// </summary>
    public void PressMoreButton() {
        int shopPageIndex = 0;
        if (activeConfirmPanel != null) {
            shopPageIndex = activeConfirmPanel.ShopPanelToShow();
        }
        RestoreBackUpPanel();
        LeaveConfirmUI();
        UIPageHolder ui = (UIPageHolder)GetUIManager().FindUI(UIID.UIGemShop);
        UIPanelListHolder pageToOpen = (UIPanelListHolder)ui.pages[shopPageIndex];
        ui.SetPageNumber(shopPageIndex);
        pageToOpen.scrollRect.verticalNormalizedPosition = 0;
        GetUIManager().OpenUIByID(UIID.UIGemShop);
    }

    /// <summary>
    /// During a cutscene the panels are only destroyed and no UI is switched. Otherwise a
    /// restorable backup takes priority. Failing that, it reopens the recorded UI when the panel
    /// asks to return and that UI is returnable, or else presses the UI manager's return button.
    /// </summary>
    private void LeaveConfirmUI() {
        if (GetUIManager().activeUI.GetUIUD() == UIID.UICutscene) {
            DestroyPanels();
            return;
        }
        bool goBackToTarget = false;
        if (activeConfirmPanel != null && activeConfirmPanel.returnToPreviousUI) {
            if (GetUIManager().FindUI(oldUIID).returnable) {
                goBackToTarget = true;
            }
        }
        if(!RestoreBackUpPanel()) {
            if (goBackToTarget) {
                GetUIManager().OpenUIByID(oldUIID);
            } else {
                GetUIManager().PressReturnButton();
            }
        }
    }

    /// <summary>
    /// Destroys both the active and the backup panel, so nothing can be restored afterward.
    /// </summary>
    public void DestroyPanels() {
        if (activeConfirmPanel != null) {
            Destroy(activeConfirmPanel.gameObject);
            activeConfirmPanel = null;
        }
        if(backupConfirmPanel != null) {
            Destroy(backupConfirmPanel.gameObject);
            backupConfirmPanel = null;
        }
    }
    /// <summary>
    /// Destroys the active panel, then reactivates and redraws the backup and returns true. If the
    /// destroyed panel was NotEnoughCurrency or Restart2, the backup is destroyed as well and false
    /// is returned. False is also returned when there is no backup.
    /// </summary>
    private bool RestoreBackUpPanel() {
        bool restoreBackup = true;
        if (activeConfirmPanel != null) {
            if (activeConfirmPanel.GetConfirmID() == ConfirmID.NotEnoughCurrency) {
                restoreBackup = false;
            }
            if (activeConfirmPanel.GetConfirmID() == ConfirmID.Restart2) {
                restoreBackup = false;
            }
            Destroy(activeConfirmPanel.gameObject);
            activeConfirmPanel = null;
        }
        
        if (restoreBackup) {
            if (backupConfirmPanel != null) {
                activeConfirmPanel = backupConfirmPanel;
                backupConfirmPanel = null;
                activeConfirmPanel.gameObject.SetActive(true);
                UpdatePanel();
                return true;
            }
            
        } else {
            DestroyPanels();
        }
        return false;
    }


    //Show the confirm UI panel and element
    public void ShowConfirmPanelNow(ConfirmID confirmID, GameEntity newEntity) { //Alter the Panel

        // A panel already on screen is hidden and kept as the backup so it can return when the new
        // one closes.
        if (activeConfirmPanel != null) {//Move current panel into back if we are in the middle.
            backupConfirmPanel = activeConfirmPanel;
            backupConfirmPanel.gameObject.SetActive(false);
        }

        // Recorded on every call, even from inside the confirmation UI. The background colour is
        // recomputed only when coming from another UI, so a chained panel keeps the colour of the
        // UI that opened the dialog.
        oldUIID = GetUIManager().activeUI.GetUIUD();
         if (oldUIID != UIID.UIConfirmation) {
            if (oldUIID == UIID.UIGemShop) {
                backgroundColor = 1;
                
            } else if (oldUIID == UIID.UISoulShop) {
                backgroundColor = 2;
            } else {
                backgroundColor = 0;
            }
        }

        GetUIManager().OpenUIByID(UIID.UIConfirmation);
        BuildConfirmPanel(confirmID, newEntity);
    }

    /// <summary>
    /// The ConfirmID must have a template in confirmPanels. BuildPanel binds the entity before
    /// UpdatePanel reads it.
    /// </summary>
    private void BuildConfirmPanel(ConfirmID confirmID, GameEntity newEntity) {
        activeConfirmPanel = Instantiate(FindPanelByID(confirmID));
        activeConfirmPanel.BuildPanel(newEntity);
        UpdatePanel();
    }

    /// <summary>
    /// Parents the active panel under holder and resets its position and scale. The cost display
    /// appears only when ShowCurrencyDisplay passes, and the instruction holder is hidden when the
    /// text is empty.
    /// </summary>
    public override void UpdatePanel() { // Show Confirm Panel, Confirm Button, and Deny Button
        if (activeConfirmPanel != null) {
            GameEntity baseEntity = activeConfirmPanel.GetGameEntity();
            //Setup The Panel
            activeConfirmPanel.GetRectTransform().SetParent(holder);
            activeConfirmPanel.GetRectTransform().anchoredPosition = new Vector2(0, 0);
            activeConfirmPanel.GetRectTransform().localScale = new Vector2(1, 1);

            //Setup Currency
            if (ShowCurrencyDisplay(baseEntity)) {
                currencyDisplay.UpdatePanel(baseEntity.GetPurchaseRequirement());
                currencyDisplay.gameObject.SetActive(true);
            } else {
                currencyDisplay.gameObject.SetActive(false);
            }

            //Setup Instruction Text
            if (activeConfirmPanel.GetInstructionText() != string.Empty) {
                instructionHolder.gameObject.SetActive(true);
                instructionText.text = activeConfirmPanel.GetInstructionText();
            } else {
                instructionHolder.gameObject.SetActive(false);
            }

            //Setup Buttons
            UpdateButtons(activeConfirmPanel.GetButtonsToShow());
        }
    }


    /// <summary>
    /// All three buttons start hidden. ConfirmMore falls back to Confirm alone when the IAP
    /// manager's shop requirement fails. A lone confirm button sits at x 0, and paired with another
    /// button it moves to x 135. Any value not handled by the switch leaves every button hidden.
    /// </summary>
    private void UpdateButtons(ConfirmButtonsToShow buttonsToShow) {
        confirmButton.gameObject.SetActive(false);
        denyButton.gameObject.SetActive(false);
        moreButton.gameObject.SetActive(false);

        ConfirmButtonsToShow newButtonsToShow = buttonsToShow;
        if(newButtonsToShow == ConfirmButtonsToShow.ConfirmMore &&
            !GetIAPManager().shopRequirement.CheckRequirements()) {
            newButtonsToShow = ConfirmButtonsToShow.Confirm;
        }

        switch (newButtonsToShow) {
            case ConfirmButtonsToShow.Confirm:
                confirmButton.gameObject.SetActive(true);
                confirmButton.GetRectTransform().localPosition = new Vector2(0, 0);
                confirmText.text = "Okay";
                break;

            case ConfirmButtonsToShow.ConfirmDeny:
                confirmButton.gameObject.SetActive(true);
                denyButton.gameObject.SetActive(true);
                confirmButton.GetRectTransform().localPosition = new Vector2(135, 0);
                confirmText.text = "Yes";
                break;

            case ConfirmButtonsToShow.ConfirmMore:
                confirmButton.gameObject.SetActive(true);
                moreButton.gameObject.SetActive(true);
                confirmButton.GetRectTransform().localPosition = new Vector2(135, 0);
                confirmText.text = "Okay";
                break;
        }
    }

    /// <summary>
    /// Relies on an active panel. Returns true only for a non-null entity with a purchase
    /// requirement on a purchase panel.
    /// </summary>
    private bool ShowCurrencyDisplay(GameEntity newEntity) {
        if (newEntity != null && newEntity.GetPurchaseRequirement() != null && activeConfirmPanel.IsPurchasePanel()) {
            return true;
        } else {
            return false;
        }
    }


    /// <summary>
    /// Linear search returning the first template whose ConfirmID matches, or null.
    /// </summary>
    private UIConfirmPanel FindPanelByID(ConfirmID confirmID) {
        for (int i = 0; i < confirmPanels.Length; i++) {
            if (confirmPanels[i].GetConfirmID() == confirmID) {
                return confirmPanels[i];
            }
        }
        return null;
    }
}
