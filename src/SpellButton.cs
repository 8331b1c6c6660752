/*
 * When pressed, fires the spell numbered spellNumber through the combat manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellButton : GameButton {

	public int spellNumber;

	public override void OnPressSpecific () {
		GetCombatManager ().FireSpell (spellNumber);
	}
}
