using UnityEngine;

/// <summary>
/// A skin that counts as unlocked once owned; its equipped flag is stored separately as a 0/1 save
/// int.
/// </summary>
public class CreatureSkinEntity : GameEntity
{
	public AnimatorOverrideController overrideSkin;
	public Sprite overrideIcon;

	public bool IsEquipped ()
	{
		if (GetSaveManager ().GetSaveInt (GetSaveString () + "Equipped") == 1) {
			return true;
		}
		return false;
	}

	public void SetEquip (bool state)
	{
		int value = 0;
		if (state) {
			value = 1;
		}
		GetSaveManager ().SetSaveInt (GetSaveString () + "Equipped", value);
	}

	public override void PurchaseOrUnlockSuccessful ()
	{
		// A newly bought skin is equipped straight away, before the base refreshes the panels that
		// show it.
		SetEquip (true);
		base.PurchaseOrUnlockSuccessful ();
	}

	public void ToggleEquip ()
	{
		if (IsEquipped ()) {
			SetEquip (false);
		} else {
			SetEquip (true);
		}
	}

	public override bool IsUnlocked ()
	{
		if (GetQuantity () > 0) {
			return true;
		}
		return false;
	}
}
