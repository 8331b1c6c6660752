/*
 * Confirmation panel for an in-app purchase bundle. It copies the IAPItem's icon animation into
 * the animator when both exist and shows the entity description.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class UIConfirmPurchaseBundle : UIConfirmPanel {
    public Animator iconAnimator;

    public IAPItem GetIAPItem() {
        // The panel's entity must be an IAPItem or this cast throws.
        return (IAPItem)GetGameEntity();
    }

    public override void UpdatePanel() {
        if (iconAnimator != null && GetIAPItem().iconAnimation != null) {
            iconAnimator.runtimeAnimatorController = GetIAPItem().iconAnimation;
        }
        mainDesc.text = GetGameEntity().entityDesc;
    }
}
