/*
 * Base for UI screens: holds the screen's id, main panel and settings, and offers empty virtual
 * hooks for updating, progress bars and scrolling for subclasses to override. Back-button
 * behaviour comes from one enum field: ClosePanel makes DoesBackButtonClosePanel true, CloseGame
 * makes DoesBackButtonCloseGame true and also turns off the black background, and other values do
 * neither.
 */
using UnityEngine;

public class UIClass : GameClass
{
	public UIID uiID;
	public Transform mainPanel;
	public bool allowInterruption;

	public OnBackButtonPress backButtonPress;

	public TutorialID tutorialID;

	public bool hideTopBar;

	public bool returnable;

	public bool hideTopButtonsOverride;



	public bool ShouldHideTopBar()
	{
		return hideTopBar;
	}

	public UIID GetUIUD()
	{
		return uiID;
	}

	public virtual void Initialize() 
	{
		
	}

	public virtual void PressBackButtonClosePanel()
	{
		// The default back action is handed to the UI manager's return handling; subclasses can
		// override it.
		GetUIManager().PressReturnButton();
	}

	public bool ShouldShowBlackBackground()
	{
		if(backButtonPress == OnBackButtonPress.CloseGame)
		{
			return false;
		}

		return true;
	}

	public virtual bool DoesBackButtonClosePanel()
	{
		if(backButtonPress == OnBackButtonPress.ClosePanel)
		{
			return true;
		}

		return false;
	}

	public virtual bool DoesBackButtonCloseGame()
	{
		if(backButtonPress == OnBackButtonPress.CloseGame)
		{
			return true;

		}

		return false;
	}

	public void ShowMainPanel()
	{
		// mainPanel is optional; screens without one skip showing and hiding it.
		if(mainPanel != null)
			mainPanel.gameObject.SetActive(true);
	}

	public void HideMainPanel()
	{
		if(mainPanel != null)
			mainPanel.gameObject.SetActive(false);
	}

	public virtual void UpdatePanel() { }

	public virtual void UpdateProgressBars() { }

	public virtual void OnNewScrollPanel() { }



}
