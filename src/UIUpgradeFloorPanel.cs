/*
 * A panel whose press is passed on to the tower manager's upgrade handler.
 */
using UnityEngine;

public class UIUpgradeFloorPanel : UIPanel
{

    public override void OnPress()
    {
        GetTowerManager().PressUpgradeButton();
    }
}
