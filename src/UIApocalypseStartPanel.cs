/*
 * Fills the pre-apocalypse summary: refreshes each idle sub-panel, then shows the ramp-up, soul
 * and tap bonuses as percentages along with estimated damage and souls. The damage estimate is
 * computed once and the souls figure is derived from that same value. The double-souls button is
 * disabled and the doubled marker shown while the double-apocalypse bonus amount is positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIApocalypseStartPanel : UIPanel
{

    const float distanceBetweenIdols = 160;

    public UIPanel[] idlePanels;
    public Text soulText;
    public Text rampupText;
    public Text tapText;
    public Text estimatedDamage;
    public Text estimatedSouls;

    public GameButton doubleSoulsButton;

    public Transform doubled;

    public override void UpdatePanel()
    {
        base.UpdatePanel();


        for(int i = 0; i < idlePanels.Length; i++)
        {
            idlePanels[i].UpdatePanel();
        }

        // A ramp-up factor of 0.125 becomes 12.5 and prints as 12.5% with N1; the souls multiplier
        // uses N0 and drops its decimals.
        rampupText.text = (GetApocalypseManager().GetTotalRampUp() *100).ToString("N1") +"%";
        soulText.text = (GetApocalypseManager().GetTotalSoulsMultiplier() * 100).ToString("N0")+ "%";
        tapText.text = (GetApocalypseManager().GetTapBonus()*100).ToString("N1") + "%";
        double damageDone = GetApocalypseManager().EstimateDamageDone();
        estimatedDamage.text = ConvertToNiceNumber(damageDone);
        estimatedSouls.text = ConvertToNiceNumber(GetApocalypseManager().GetTotalSouls(damageDone));

        if(GetBonusManager().GetBonusAmount(BonusID.BonusDoubleApocalypse) > 0)
        {
            doubled.gameObject.SetActive(true);
            doubleSoulsButton.SetInteractability(false);
        }
        else
        {
            doubled.gameObject.SetActive(false);
            doubleSoulsButton.SetInteractability(true);
        }
    }


}
