/*
 * A charger floor that turns tap progress into research levels. A one-second loop drains progress.
 * Overflowing the tap requirement raises the research entity's quantity and resets progress to 60.
 * Draining to zero lowers it and refills progress to that level's requirement. Every level change
 * refreshes bonuses, the main panel and the generator animation speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class FloorGeneratorEntity : FloorChargerEntity {

    public ResearchBonusEntity researchEntity;
    public Animator generatorAnimator;

    public Sprite turnedOffSprite;
    public Sprite generatorTurnedOffSprite;

    public override void Initialize(){
        base.Initialize();
        StartCoroutine(DegradeCurrentBonus());
        SetGeneratorSpeed();
    }

    /// <summary>
    /// Indexed by research quantity, so both arrays need an entry for every level from 0 to the
    /// maximum.
    /// </summary>
    public override int GetTapAmount(){
        return tapAmount[(int)GetResearchEntity().GetQuantity()];
    }

    public override int GetTapRequirement(){
        return tapRequirement[(int)GetResearchEntity().GetQuantity()];
    }

    private IEnumerator DegradeCurrentBonus(){
        yield return new WaitForSeconds(1f);
        DegradeCurrentBonusProgress();
        StartCoroutine(DegradeCurrentBonus());  
    }

    public ResearchBonusEntity GetResearchEntity(){
        return researchEntity;
    }

    public override void IncreaseResearch(){
        if (!GetResearchEntity().IsQuantityMax()){ 
            // Progress is set before the level rises. At the maximum level, progress is clamped to
            // the requirement instead.
            SetCurrentBonusProgress(60);
            GetResearchEntity().IncreaseQuantity(1);
            GetBonusManager().UpdateAllBonusValues();
            UpdateMainPanel();
            SetGeneratorSpeed();
        } else {
            SetCurrentBonusProgress(GetTapRequirement());
        }
    }

    public override void DecreaseResearch(){
        if (GetResearchEntity().GetQuantity() > 0){
            GetResearchEntity().IncreaseQuantity(-1);
            GetBonusManager().UpdateAllBonusValues();
            // Refilling to the lower level's requirement is what lets DegradeOffline drain through
            // several levels in one pass.
            SetCurrentBonusProgress(GetTapRequirement());
            UpdateMainPanel();
            SetGeneratorSpeed();
        }
    }

    private void SetGeneratorSpeed(){
        
        if (roomAnimator != null){
            if (GetResearchEntity().GetQuantity() > 0){
                roomAnimator.enabled = true;
                generatorAnimator.enabled = true;
            } else {
                roomAnimator.enabled = false;
                generatorAnimator.enabled = false;
                roomAnimator.GetComponent<SpriteRenderer>().sprite = turnedOffSprite;
                generatorAnimator.GetComponent<SpriteRenderer>().sprite = generatorTurnedOffSprite;

            }
            
        }
        
        if (generatorAnimator != null){

            // The animation speed is twice the level, so level 3 runs at 6 and level 0 stops it.
            generatorAnimator.speed = (float)GetResearchEntity().GetQuantity() * 2;
        }
    }
    


}
