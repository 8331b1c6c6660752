/*
 * Tints the background with the end-of-world colour when the active UI is the apocalypse screen or
 * the game is in apocalypse mode, and with the normal colour otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlackBackground : UIClass
{
    public Image backgroundSprite;
    public Color normal;
    public Color endOfWorld;

    public override void UpdatePanel()
    {
        if(GetUIManager().activeUI.uiID == UIID.UIApocalypse)
        {
            backgroundSprite.color = endOfWorld;
        }
        else if(GetApocalypseManager().InApocalypseMode())
        {
            backgroundSprite.color = endOfWorld;
        }
        else
        {
            backgroundSprite.color = normal;
        }
        base.UpdatePanel();
    }



}
