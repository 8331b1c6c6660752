/*
 * Extends the floor panel to show either the upgrade controls or a locked state, depending on
 * whether the entity passes its requirement. A locked floor gets the unknown sprite, a fixed
 * description and, when a requirement object exists, its text in the cannot-afford colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuildFloorPanel : UIFloorPanel
{
	public Text requirementText;

	public RectTransform upgradeHolder;
	public RectTransform requirementHolder;

	public Text numberOfFloors;
	public Sprite unknownFloor;

	public FloorEntity GetFloorEntity()
	{
		return (FloorEntity)GetGameEntity();
	}

	public override void UpdatePanel()
	{
		base.UpdatePanel();

		// The count is shown as current/max, such as 3/10, and only on panels that have this text
		// assigned.
		if(numberOfFloors != null)
			numberOfFloors.text = GetFloorEntity().GetCurrentNumberOfBuildings() + "/" + GetFloorEntity().GetMaxNumberOfBuildings();

		if(GetGameEntity().PassedEntityRequirement())
		{
			upgradeHolder.gameObject.SetActive(true);
			requirementHolder.gameObject.SetActive(false);
		}
		else
		{
			upgradeHolder.gameObject.SetActive(false);
			requirementHolder.gameObject.SetActive(true);
			mainIcon.sprite = unknownFloor;

			if(mainDesc != null)
				mainDesc.text = "This building cannot be built yet.";


			// A failing entity may have no requirement object; the requirement text then keeps
			// whatever it held before.
			if(GetGameEntity().GerEntityRequirement() != null)
			{
				requirementText.text = GetGameEntity().GerEntityRequirement().GetRequirementText();
				requirementText.color = GetUIManager().GetCannotAffordColor();
			}
		}
	}

}
