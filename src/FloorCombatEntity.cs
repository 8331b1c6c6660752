/*
 * Marks a floor as a combat floor by answering IsCombatFloor with true.
 */
using UnityEngine;

public class FloorCombatEntity : FloorEntity {

    public override bool IsCombatFloor(){
        return true;
    }

}
