/*
 * Great hall floor panel that hides every sub-panel and then shows the first for the apocalypse
 * shop entity or the second for the soul shop entity; other entities show none. differentPanels
 * needs at least two entries for those cases.
 */
using UnityEngine;

public class UIGreatHallFloorPanel : UIFloorPanel {
    public Transform[] differentPanels;

    public override void UpdatePanel() {
        base.UpdatePanel();
        HideAllPanels();

        if(GetGameEntity().entityID == EntityID.ShopApocalypse) {
            differentPanels[0].gameObject.SetActive(true);
        } else if (GetGameEntity().entityID == EntityID.ShopSoul) {
            differentPanels[1].gameObject.SetActive(true);
        }
    }

    private void HideAllPanels() {
        for(int i = 0; i < differentPanels.Length; i++) {
            differentPanels[i].gameObject.SetActive(false);
        }
    }
}
