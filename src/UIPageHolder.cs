/*
 * Tabbed page switcher. SetPageNumber chooses a page, and UpdatePanel hides every page, shows and
 * refreshes the chosen one, then highlights its tab button.
 */
using UnityEngine;

public class UIPageHolder : UIClass {

	public UIClass[] pages; //all the pages to cycle through
	public GameButton[] buttons;
	private int pageNumber;

	public override void Initialize () {
		base.Initialize();
		for (int i = 0; i < pages.Length; i++){
			pages[i].Initialize();
		}
	}

	public void SetPageNumber (int newNumber) {
		pageNumber = newNumber;
	}

	public override void UpdatePanel () {
		for (int i = 0; i < pages.Length; i++){
			pages[i].HideMainPanel();
		}
		pages[pageNumber].ShowMainPanel();
		pages[pageNumber].UpdatePanel();
		UpdateButtons();
	}

	public void SendToTopOfList () {
		GetActivePageAsPanelListHolder().SendToTopOfList();
	}

	/// <summary>
	/// Casts the active page, so that page must be a UIPanelListHolder.
	/// </summary>
	public UIPanelListHolder GetActivePageAsPanelListHolder () {
		return (UIPanelListHolder)pages[pageNumber];
	}

	private void UpdateButtons () {
		for (int i = 0; i < buttons.Length; i++){
			buttons[i].OverrideButton(false);
			buttons[i].mainButton.interactable = true;
		}
		// The chosen tab is drawn pressed and made unclickable; a page with no matching button
		// leaves every tab unpressed.
		if (pageNumber < buttons.Length){
			buttons[pageNumber].OverrideButton(true);
			buttons[pageNumber].mainButton.interactable = false;
		}

	}

}
