/*
 * Base for panels that display one game entity. BuildPanel stores the entity and calls
 * UpdatePanel, which fills whichever standard widgets are assigned and refreshes any tutorial
 * pointers. Subclasses override UpdatePanel, OnPress, ShowPanel and UpdateProgressBars to add
 * their own widgets or actions. The X and Y distances give the slot size that list builders use to
 * lay panels out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanel : GameClass {

	public GameEntity activeGameEntity;

	public RectTransform rectTransform; //this is the transform value of the main panel
	public float distanceBetweenPanelsX;
	public float distanceBetweenPanelsY;

	public float initialOffset;

	//standard items
	public Text mainName;
	public Text mainDesc;
	public Image mainIcon;
	public Text levelText;
	public Text secondaryText;
	public Text currencyText;
	public Button mainButton;
	public CurrencyBundleDisplay currencyDisplay;
	public Animator animator;
	public TutorialPointer[] tutorialPointers;
	
	public virtual bool ShowPanel () {
		return true;
	}

	/// <summary>
	/// Plays the Show trigger; list holders call this in sequence to stagger panels in.
	/// </summary>
	public void ShowAnimation () {
		if (animator != null){
			animator.SetTrigger("Show");
		}
	}

	public virtual void UpdateProgressBars () {
	}

	public float GetDistanceBetweenPanelsX () {
		return distanceBetweenPanelsX;
	}
	public float GetDistanceBetweenPanelsY () {
		return distanceBetweenPanelsY;
	}
	
	public RectTransform GetRectTransform () {
		return rectTransform;
	}
	
	public virtual void BuildPanel (GameEntity newGameEntity) {
		activeGameEntity = newGameEntity;
		UpdatePanel();
	}
	
	public GameEntity GetGameEntity () {
		return activeGameEntity;
	}
	
	public virtual void UpdatePanel () {
		SetUpStandardEntityValues();
		UpdateTutorialPointers();
	}

	public void UpdateTutorialPointers () {
		if (tutorialPointers.Length > 0){
			for (int i = 0; i < tutorialPointers.Length; i++){
				// Empty array slots are skipped.
				if (tutorialPointers[i] != null){
					tutorialPointers[i].UpdateTutorialPointer();
				}
			}
		}
	}
	
	public virtual void OnPress () {
		if (GetGameEntity() != null){
			GetGameEntity().PurchaseOrUnlockEntity();
		}
	}

	/// <summary>
	/// Does nothing without an entity, and skips each widget left unassigned, so a panel can use
	/// any subset of them.
	/// </summary>
	public void SetUpStandardEntityValues () {
		if (GetGameEntity() != null){
			if (mainName != null){
				mainName.text = GetGameEntity().GetEntityName();
			}
			
			if (mainDesc != null){
				mainDesc.text = GetGameEntity().GetEntityDesc();
			}
			
			if (mainIcon != null){
				mainIcon.sprite = GetGameEntity().GetEntityIcon();
			}

			if (secondaryText != null){
				secondaryText.text = GetGameEntity().GetSecondaryText();
			}

			if (currencyText != null){
				currencyText.text = ConvertToNiceNumber(GetGameEntity().GetQuantity());
			}

			if (levelText != null) {
				levelText.text = GetGameEntity().GetPlayerFacingLevel();
			}

			if (currencyDisplay != null){
				currencyDisplay.UpdatePanel(GetGameEntity().GetPurchaseRequirement());
			}
		}
	}

	/// <summary>
	/// Gems use whole-number formatting with group separators, e.g. 12345 as 12,345 in an English
	/// culture. Other currencies use the shortened nice number, rounded down if asked.
	/// </summary>
	public string TurnCurrencyToNiceText (CurrencyID newCurrencyID, double amount, bool roundDown) {
		if (newCurrencyID == CurrencyID.Gems){
			return amount.ToString("N0");
		}
		return ConvertToNiceNumber(amount, roundDown);
	}

}
