/*
 * Combat unit on the player's side that attacks the first creature while it is in combat. Its
 * damage grows with the number of ground creatures present.
 */
using UnityEngine;

public class ChampionEntity : CombatEntity
{

	public ConversationEntity conversationEntity;
	public float champDamage = 5;

	public double GetXPValue()
	{
		return 1;
	}

	public override double CalculateDamage()
	{
		return 1;
	}

	/// <summary>
	/// The multiplier depends on the crowd size: 20 or more ground creatures triples the damage and
	/// 10 to 19 doubles it. With champDamage 5 and 12 creatures the result is 10.
	/// </summary>
	public override double GetDamage()
	{
		float damageModifier = 1;
		if(GetCombatManager().allGroundCreatures.Count >= 20){
			damageModifier = 3;
		}else if(GetCombatManager().allGroundCreatures.Count >= 10){
			damageModifier = 2;
		}
		return champDamage * damageModifier;
	}

	/// <summary>
	/// Only the first creature is considered, and only while it is in combat, so a champion never
	/// chooses another target.
	/// </summary>
	public override CombatEntity FindYourEnemy()
	{
		CreatureEntity targetToReturn = GetCombatManager().GetFirstCreature();
		if(targetToReturn == null){
			return null;
		}
		if(targetToReturn.IsInCombat()){
			return targetToReturn;
		}
		return null;
	}

	public override void Dead()
	{
		// The guard makes the death animation and removal run once, however many hits arrive.
		if (!IsDead()) {
			SetDead();
			AnimateDead();
			StartDeathSequence ();
		}
	}

	public override bool CanAttack()
	{
		// The combat manager can block all champions from attacking, even living ones.
		if (GetCombatManager().CanChampionsNotAttack()) {
			return false;
		}
		return base.CanAttack();
	}
}
