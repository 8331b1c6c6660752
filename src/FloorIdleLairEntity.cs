/*
 * A floor with a countdown and a damage value built from base stats plus bonus manager values. It
 * lists its bonus holder's bonuses as UI entities. The time lasted is held in memory only.
 */
using UnityEngine;

public class FloorIdleLairEntity : FloorEntity {

    public BonusHolder bonusHolder;
    public int baseTime;
    public double baseDamage;

    public BonusID damageBonus;
    public BonusID timeBonus;
    private int timeLasted;

    public override bool IsFloorIdleLair(){
        return true;
    }
    
    public void SetTimeLasted(int amount){
        timeLasted = amount;
    }

    public int GetTimeLasted(){
        return timeLasted;
    }

    public int GetStartTime(){
        // Each bonus is truncated to an int before it is added to baseTime.
        return baseTime + (int)GetBonusManager().GetBonusAmount(timeBonus) + (int)GetBonusManager().GetBonusAmount(BonusID.BonusIdleDuration);
    }

    public double GetDamage(double damageModifier){
        // The modifier and both bonuses are added together, then scaled. For example, base 100
        // with modifier 1 and bonuses 0.2 and 0.3 gives 150.
        return  baseDamage * (damageModifier + GetBonusManager().GetBonusAmount(damageBonus) + GetBonusManager().GetBonusAmount(BonusID.BonusAllIdleDamage));
    }

    public override GameEntity[] GetFloorGameEntities(int slotNumber){
        return bonusHolder.bonus;
    }



}
