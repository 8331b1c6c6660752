/*
 * Owns every UI panel and switches between them. SetActivePanel hides all panels, shows the new
 * one and sets the shared chrome (black background, top buttons, tabs, back button, top bar) from
 * that panel's flags. The panel being left is kept in lastUI only if it is returnable.
 */
using UnityEngine;

public class UIManager : Manager
{
    public UIClass[] allUI;
    public UIClass activeUI;
    public UIClass lastUI;

    public UICurrency uiCurrency;
    public UIClass uiTopButtons;

    public UIClass uiBackButton;
    public UIClass blackBackground;
    public UIClass topBar;

    public UIClass uiTabs;

    public UIConfirmation confirmUI;


    public Color affordColor;
    public Color cannotAffordColor;

    public ConfirmButton currencyInfoButton;

    public ConfirmButton GetCurrencyInfoButton()
    {
        return currencyInfoButton;
    }

    public Color GetAffordColor()
    {
        return affordColor;
    }

    public Color GetCannotAffordColor()
    {
        return cannotAffordColor;
    }

    public void OpenUIByID(UIID uiID)
    {
        UIClass ui = FindUI(uiID);
        if (ui != null)
        {
            SetActivePanel(ui);
        }
    }

    /// <summary>
    /// Returns the first panel with the ID, or null; OpenUIByID ignores IDs that have no panel.
    /// </summary>
    public UIClass FindUI(UIID uiID)
    {
        for (int i = 0; i < allUI.Length; i++)
        {
            if (allUI[i].GetUIUD() == uiID)
            {
                return allUI[i];
            }
        }

        return null;
    }

    void Update()
    {
        // Unity reports the Android back button as KeyCode.Escape, so both reach BackButton.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }
    }

    private void BackButton()
    {
        if (activeUI != null)
        {
            // Quitting takes precedence over closing the panel; panels that allow neither ignore
            // the key.
            if (activeUI.DoesBackButtonCloseGame())
            {
                Application.Quit();
            }
            else if (activeUI.DoesBackButtonClosePanel())
            {
                activeUI.PressBackButtonClosePanel();
            }
        }
    }

    public bool AllowInterruption()
    {
        return activeUI.allowInterruption;
    }


    public void UpdateCurrency()
    {
    }

    public void HideEverything()
    {
        for (int i = 0; i < allUI.Length; i++)
        {
            allUI[i].HideMainPanel();
        }
    }

    public void HidePanels()
    {
        for (int i = 0; i < allUI.Length; i++)
        {
            allUI[i].HideMainPanel();
        }
    }

    /// <summary>
    /// Choosing the panel that is already active skips hiding and history but still shows and
    /// refreshes it again. A null panel leaves every panel in allUI hidden and shows nothing.
    /// </summary>
    public void SetActivePanel(UIClass newUI)
    {
        if (activeUI != newUI)
        {
            HidePanels();
            if (activeUI != null)
            {
                if (activeUI.returnable)
                {
                    lastUI = activeUI;
                }
                else
                {
                    lastUI = null;
                }
            }

            activeUI = newUI;
        }
        if (activeUI != null)
        {
            activeUI.ShowMainPanel();

            // A black background hides the top buttons and tabs; otherwise they show unless the
            // panel sets hideTopButtonsOverride.
            if (activeUI.ShouldShowBlackBackground())
            {
                blackBackground.ShowMainPanel();
                blackBackground.UpdatePanel();
                uiTopButtons.HideMainPanel();
                uiTabs.HideMainPanel();
            }
            else
            {
                blackBackground.HideMainPanel();

                if (!activeUI.hideTopButtonsOverride)
                {
                    uiTopButtons.ShowMainPanel();
                    uiTabs.ShowMainPanel();
                    uiTabs.UpdatePanel();
                }
                else
                {
                    uiTopButtons.HideMainPanel();
                    uiTabs.HideMainPanel();
                }
            }

            UpdateCloseButtons();
            UpdatePanels();
            if (activeUI.tutorialID != TutorialID.None)
            {
                PlayTutorial(activeUI.tutorialID);
            }
        }
    }

    /// <summary>
    /// The back button and top bar appear only on panels the back button can close, and the panel
    /// can still ask for the top bar to be hidden.
    /// </summary>
    public void UpdateCloseButtons()
    {
        if (activeUI.DoesBackButtonClosePanel())
        {
            uiBackButton.ShowMainPanel();

            if (activeUI.ShouldHideTopBar())
            {
                topBar.HideMainPanel();
            }
            else
            {
                topBar.ShowMainPanel();
                topBar.UpdatePanel();

            }
        }
        else
        {
            uiBackButton.HideMainPanel();
            topBar.HideMainPanel();
        }
    }

    public void UpdatePanels()
    {
        if (activeUI != null)
        {
            activeUI.UpdatePanel();
            activeUI.UpdateProgressBars();
        }
    }

    public void UpdateProgressBars()
    {
        if (activeUI != null)
        {
            activeUI.UpdateProgressBars();
        }
    }

    public void FinalInitialize()
    {
        HideEverything();
    }


    /// <summary>
    /// The chrome is hidden and every panel is initialized before the tower panel opens.
    /// </summary>
    public override void InitializeManager()
    {
        uiTopButtons.HideMainPanel();
        uiBackButton.HideMainPanel();
        blackBackground.HideMainPanel();
        topBar.HideMainPanel();
        uiTabs.HideMainPanel();
        for (int i = 0; i < allUI.Length; i++)
        {
            allUI[i].Initialize();
        }
        OpenUIByID(UIID.UITower);
    }

    /// <summary>
    /// Going back works for one step only: SetActivePanel may store the panel being left in lastUI,
    /// and the next line clears it. With no stored panel, the choice falls to the reinforcement,
    /// combat or tower panel, based on the active floor's type.
    /// </summary>
    public void PressReturnButton()
    {
        if (lastUI != null)
        {
            SetActivePanel(lastUI);
            lastUI = null;
        }
        else if (GetTowerManager().GetActiveFloor().IsReinforcementFloor())
        {
            OpenUIByID(UIID.UIReinforcements);
        }
        else if (GetTowerManager().GetActiveFloor().IsCombatFloor())
        {
            OpenUIByID(UIID.UICombat);
        }
        else
        {
            OpenUIByID(UIID.UITower);
        }
    }
}
