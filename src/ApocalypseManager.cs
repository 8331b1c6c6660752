using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the apocalypse: after a countdown every unlocked idle lair deals damage each second until
/// its time is up, growing with the ramp-up and with taps on the tower. The damage done earns
/// souls, and the run stays complete until the game is reset.
/// </summary>
public class ApocalypseManager : Manager
{
    public Color activeColor;
    public Color inactiveColor;
    /// <summary>
    /// The world from healed to ruined; the first is the healed world.
    /// </summary>
    public Sprite[] globes;

    /// <summary>
    /// Growth of the time multiplier each second of the run, before bonuses.
    /// </summary>
    public double rampUp = 0.05;
    /// <summary>
    /// Growth of the tap multiplier each tap, before bonuses.
    /// </summary>
    public double tapBonus = 0.01;
    public double damagePerSoul = 10;
    public int countdownTime = 3;

    private UIApocalypse apocalypseUI;
    private bool inApocalypseMode;
    private double timeMultiplier = 1;
    private double tapMultiplier = 1;
    private int secondsPassed;
    private int runLength;

    public override void InitializeManager()
    {
        apocalypseUI = (UIApocalypse)GetUIManager().FindUI(UIID.UIApocalypse);

        // A run cut short by leaving the game ends with the damage it had done.
        if (GetSaveManager().GetSaveInt("ApocalypseMode") == 1)
        {
            FinishApocalypse();
        }
    }

    /// <summary>
    /// Clears the finished run before the tower is rebuilt; the souls it earned were paid when it
    /// finished.
    /// </summary>
    public override void ResetManager()
    {
        StopAllCoroutines();
        inApocalypseMode = false;
        GetSaveManager().SetSaveInt("ApocalypseMode", 0);
        GetSaveManager().SetSaveInt("ApocalypseComplete", 0);
        SetTotalDamageDone(0);
    }

    public bool InApocalypseMode()
    {
        return inApocalypseMode;
    }

    public bool IsApocalypseComplete()
    {
        return GetSaveManager().GetSaveInt("ApocalypseComplete") == 1;
    }

    public double GetTotalDamageDone()
    {
        return GetSaveManager().GetSaveDouble("ApocalypseDamage");
    }

    private void SetTotalDamageDone(double amount)
    {
        GetSaveManager().SetSaveDouble("ApocalypseDamage", amount);
    }

    /// <summary>
    /// The unlocked idle lair templates, in tower order; the spokes follow the same order.
    /// </summary>
    public List<FloorIdleLairEntity> GenerateListOfActiveIdles()
    {
        List<FloorIdleLairEntity> activeIdles = new List<FloorIdleLairEntity>();
        FloorEntity[] allFloors = GetTowerManager().allFloorEntities;
        for (int i = 0; i < allFloors.Length; i++)
        {
            if (allFloors[i].IsFloorIdleLair() && allFloors[i].IsUnlocked())
            {
                activeIdles.Add((FloorIdleLairEntity)allFloors[i]);
            }
        }
        return activeIdles;
    }

    public double GetTotalRampUp()
    {
        return rampUp + GetBonusManager().GetBonusAmount(BonusID.BonusAllIdleRampUp);
    }

    public double GetTapBonus()
    {
        return tapBonus + GetBonusManager().GetBonusAmount(BonusID.BonusIdleTapIncrease);
    }

    /// <summary>
    /// 1 plus the souls bonus, doubled when the double apocalypse bonus is held.
    /// </summary>
    public double GetTotalSoulsMultiplier()
    {
        double multiplier = 1 + GetBonusManager().GetBonusAmount(BonusID.BonusAllSouls);
        if (GetBonusManager().GetBonusAmount(BonusID.BonusDoubleApocalypse) > 0)
        {
            multiplier *= 2;
        }
        return multiplier;
    }

    /// <summary>
    /// Whole souls only: 250 damage at 10 damage per soul and a multiplier of 2 gives 50.
    /// </summary>
    public double GetTotalSouls(double damageDone)
    {
        return System.Math.Floor(damageDone / damagePerSoul * GetTotalSoulsMultiplier());
    }

    public double GetTimeDamageMultiplier()
    {
        return timeMultiplier;
    }

    public double GetTapMultiplier()
    {
        return tapMultiplier;
    }

    public double GetTotalDamageModifier()
    {
        return GetTimeDamageMultiplier() * GetTapMultiplier();
    }

    /// <summary>
    /// Damage of a run without taps: each idle strikes once a second for its whole time while the
    /// time multiplier ramps up from 1.
    /// </summary>
    public double EstimateDamageDone()
    {
        double damage = 0;
        List<FloorIdleLairEntity> activeIdles = GenerateListOfActiveIdles();
        for (int i = 0; i < activeIdles.Count; i++)
        {
            for (int second = 0; second < activeIdles[i].GetStartTime(); second++)
            {
                damage += activeIdles[i].GetDamage(1 + GetTotalRampUp() * second);
            }
        }
        return damage;
    }

    /// <summary>
    /// How far the run has gone, from 0 to 100; a finished run is 100.
    /// </summary>
    public int GetDamageTracker()
    {
        if (IsApocalypseComplete())
        {
            return 100;
        }
        if (runLength <= 0)
        {
            return 0;
        }
        return secondsPassed * 100 / runLength;
    }

    public Sprite GetDamageSpirte()
    {
        int globe = GetDamageTracker() * (globes.Length - 1) / 100;
        return globes[globe];
    }

    /// <summary>
    /// Pressed on the start panel; needs at least one unlocked idle lair, and a finished run must
    /// be reset first.
    /// </summary>
    public void StartApocalypse()
    {
        if (!InApocalypseMode() && !IsApocalypseComplete() && GenerateListOfActiveIdles().Count > 0)
        {
            StartCoroutine(ApocalypseIEnumerator());
        }
    }

    /// <summary>
    /// Each tap on the tower raises the tap multiplier for the rest of the run.
    /// </summary>
    public void PressTapButton()
    {
        if (InApocalypseMode())
        {
            tapMultiplier += GetTapBonus();
            apocalypseUI.PulseTower();
            apocalypseUI.UpdateValues();
        }
    }

    IEnumerator ApocalypseIEnumerator()
    {
        List<FloorIdleLairEntity> activeIdles = GenerateListOfActiveIdles();
        inApocalypseMode = true;
        GetSaveManager().SetSaveInt("ApocalypseMode", 1);
        SetTotalDamageDone(0);
        timeMultiplier = 1;
        tapMultiplier = 1;
        secondsPassed = 0;
        runLength = 0;
        for (int i = 0; i < activeIdles.Count; i++)
        {
            activeIdles[i].SetTimeLasted(activeIdles[i].GetStartTime());
            runLength = Mathf.Max(runLength, activeIdles[i].GetStartTime());
        }

        for (int count = countdownTime; count > 0; count--)
        {
            apocalypseUI.ShowCountDownText(count.ToString());
            yield return new WaitForSeconds(1);
        }
        apocalypseUI.ShowApocalypsePanel();
        apocalypseUI.StartSpokeRotation();

        while (secondsPassed < runLength)
        {
            yield return new WaitForSeconds(1);
            secondsPassed += 1;
            for (int i = 0; i < activeIdles.Count; i++)
            {
                if (activeIdles[i].GetTimeLasted() > 0)
                {
                    double damage = activeIdles[i].GetDamage(GetTotalDamageModifier());
                    SetTotalDamageDone(GetTotalDamageDone() + damage);
                    activeIdles[i].SetTimeLasted(activeIdles[i].GetTimeLasted() - 1);
                    apocalypseUI.activeSpokes[i].SetDamage(damage);
                    apocalypseUI.PlayExplosion();
                }
            }
            timeMultiplier = 1 + GetTotalRampUp() * secondsPassed;
            apocalypseUI.UpdateValues();
        }

        apocalypseUI.activeSpokes.Clear();
        apocalypseUI.BlowUpTower();
        FinishApocalypse();
        yield return new WaitForSeconds(2);
        // Shows the complete panel with the broken tower and the totals just saved.
        apocalypseUI.UpdatePanel();
    }

    /// <summary>
    /// Pays the souls for the damage done and marks the run complete.
    /// </summary>
    private void FinishApocalypse()
    {
        inApocalypseMode = false;
        GetSaveManager().SetSaveInt("ApocalypseMode", 0);
        GetSaveManager().SetSaveInt("ApocalypseComplete", 1);
        GetCurrencyManager().FindCurrencyByID(CurrencyID.Souls).IncreaseQuantity(GetTotalSouls(GetTotalDamageDone()));
        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementApocalypseNow, 1);
    }
}
