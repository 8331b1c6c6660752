/*
 * A charger floor that fires a spell on a timer while it has bonus progress. Initialize copies the
 * configured spell and starts a one-second loop. Each shot spends one point of the charge that
 * taps build up through FloorChargerEntity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloorCannonEntity : FloorChargerEntity {

   
	private int secondsUntilFire;
	public int fireSpeed;
	public SpellEntity spell;
    public SpellEntity activeSpell;
    public Animator animator;

	public override string GetSecondaryText(){
		// Compares damage at the current spell quantity with damage at quantity + 1.
		return ConvertToNiceNumber(spell.GetSpellDamage((int)spell.GetQuantity())) + " damage >> " + ConvertToNiceNumber(spell.GetSpellDamage((int) spell.GetQuantity()+1)) + " damage";
	}


	public override void Initialize(){
		base.Initialize();

		secondsUntilFire = fireSpeed;
        // Fires a separate copy of the spell, so the spell asset assigned in the inspector is not
        // the one that fires.
        activeSpell = Instantiate(spell);
		StartCoroutine(CannonFireIEnumerator());
	}

	public override void PressUpgradeButton (){
		ShowConfirmPanel(ConfirmID.UpgradeResearchFloor, this);
	}


	/// <summary>
	/// Counts down only while there is charge, so with fireSpeed 3 it fires after three charged
	/// seconds. The loop keeps going by starting a fresh coroutine each tick.
	/// </summary>
	private IEnumerator CannonFireIEnumerator(){
		yield return new WaitForSeconds(1f);

        if (fireSpeed != 0 && GetCurrentBonusProgress() > 0){
            secondsUntilFire -= 1;
            if (secondsUntilFire <= 0){
                FireCannon();
            }
        }

		StartCoroutine(CannonFireIEnumerator());
	}

	private void FireCannon(){
        animator.SetTrigger("Fire");
        activeSpell.FireSpell();
        secondsUntilFire = fireSpeed;
        // Each shot costs one point of progress. When progress reaches zero, DecreaseResearch
        // runs.
        DegradeCurrentBonusProgress();
	}


	public double GetOfflineDamage(){
		return 0;
	}




}
