/*
 * Requirement met whenever at least one achievement is unclaimed; the level passed in is ignored.
 */
using UnityEngine;

public class AchievementCountRequirement : Requirement {
    public override bool CheckRequirements(int level) {
        if(GetAchievementManager().numberOfUnclaimedAchievements > 0){
            return true;
        }

        return false;
    }
}
