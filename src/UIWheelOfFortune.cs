/*
 * Wheel of fortune panel: UpdatePanel enables spinning only while the currency requirement is met
 * and refreshes the cost display, and pressing spin disables the button and hides the back button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWheelOfFortune : UIClass {

    public GameButton spinButton;

    public CurrencyRequirement requirement;
    public CostBundleDisplay costBundleDisplay;

    public override void UpdatePanel()
    {

        spinButton.GetMainButton().interactable = requirement.CheckRequirements();
        base.UpdatePanel();

        costBundleDisplay.UpdatePanel(requirement);

    }

    public void PressSpinButton()
    {
        spinButton.GetMainButton().interactable = false;
        GetUIManager().uiBackButton.gameObject.SetActive(false);
    }

}
