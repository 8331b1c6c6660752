/*
 * A currency producer whose drops come from juicing specific creatures rather than from timed
 * production. GiveJuice picks the tap animation for the creature, pays out every juicer drop tied
 * to that creature ID, and shows each payout overhead.
 */
using UnityEngine;

public class FloorJuicerProducerEntity : FloorCurrencyProducerEntity {

    public Animator tapAnimator;

    public AnimatorOverrideController[] juices;



    public void StartJuicer(){
        roomAnimator.SetTrigger("Special");
    }

    public void GiveJuice(EntityID entityID){
        // Creature1A, Creature2B and Creature4B use overrides 1 to 3. Any other creature uses
        // override 0, so juices needs at least four entries.
        int juiceAnimationIndex = 0;

        if (entityID == EntityID.Creature1A){
            juiceAnimationIndex =1;
        } else if (entityID == EntityID.Creature2B){
            juiceAnimationIndex =2;
        } else if (entityID == EntityID.Creature4B){
            juiceAnimationIndex =3;
        }

        tapAnimator.runtimeAnimatorController = juices[juiceAnimationIndex];

        for (int x = 0; x < gameEntities.Length; x++){
            // Every game entity on this floor must be a JuicerCurrencyDrop for this cast to
            // succeed.
            JuicerCurrencyDrop juicerEntity = (JuicerCurrencyDrop) gameEntities[x];
            if (juicerEntity.GetCreatureIDToJuice() == entityID){
                double amount = juicerEntity.GiveDrop(0, 1, GetUniqueDropBoost(), 1);

                if (overheadController != null){
                    overheadController.ShowResource(GetCurrencyManager().FindCurrencyByID(juicerEntity.GetDropType(0)).GetEntityIcon(), amount);
                }

            }
        }
        
        tapAnimator.SetTrigger("Special");
    }

    /// <summary>
    /// Does nothing here, so drops arrive only through GiveJuice.
    /// </summary>
    public override void SetNextProduction(){
    }
}
