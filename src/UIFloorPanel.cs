/*
 * Floor panel that, after the base fill, writes "Level" plus the player-facing level when a level
 * text exists and showLevelWithText is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFloorPanel : UIPanel {
    public bool showLevelWithText;

    public override void UpdatePanel() {
        base.UpdatePanel();
        if(levelText != null && showLevelWithText) {
            levelText.text = "Level " + GetGameEntity().GetPlayerFacingLevel();
        }
    }
}
