using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the fight on the combat floor: owns the creature templates, tracks the living creatures,
/// drives creature and champion attacks each frame, and fires spells at the pinata.
/// </summary>
public class CombatManager : Manager
{
    /// <summary>
    /// Creature templates loaded from data; producer floors spawn copies of them.
    /// </summary>
    public CreatureEntity[] allCreatures;
    /// <summary>
    /// Every spawned creature still alive, wherever it walks.
    /// </summary>
    public List<CreatureEntity> allLivingCreatures = new List<CreatureEntity>();
    /// <summary>
    /// Creatures past the Great Hall, walking to or standing in combat, in arrival order.
    /// </summary>
    public List<CreatureEntity> allGroundCreatures = new List<CreatureEntity>();
    public List<ChampionEntity> allActiveChampions = new List<ChampionEntity>();
    /// <summary>
    /// Spell1 first: auto-casting fires spell 0.
    /// </summary>
    public SpellEntity[] activeSpells;
    public PinataEntity combatPinata;
    /// <summary>
    /// 0 creature drops, 1 pinata rewards, 2 and 3 the spells on the first and second champion.
    /// </summary>
    public OverheadController[] overheadControllers;
    public Transform combatPosition;
    public int maxNumberOfCreatures = 20;
    public float injuredPeriod = 3f;

    private float championNoAttackTimeLeft;
    private float injuredTimeLeft;

    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < allCreatures.Length; i++)
        {
            allCreatures[i].LoadData(fileToCheck, importManager);
        }
    }

    public override GameEntity[] GetAllEntitiesForLoadData()
    {
        return allCreatures;
    }

    public override void InitializeManager()
    {
        combatPinata.Initialize();
        for (int i = 0; i < allActiveChampions.Count; i++)
        {
            allActiveChampions[i].Initialize();
        }
        for (int i = 0; i < activeSpells.Length; i++)
        {
            activeSpells[i].Initialize();
        }
    }

    /// <summary>
    /// Back to stage 1 with every creature at its first level; unlocks are kept.
    /// </summary>
    public override void ResetManager()
    {
        combatPinata.Reset();
        for (int i = 0; i < allCreatures.Length; i++)
        {
            allCreatures[i].Reset();
        }
        allLivingCreatures.Clear();
        allGroundCreatures.Clear();
    }

    public override void CheckAchievements()
    {
        base.CheckAchievements();

        int creaturesUnlocked = 0;
        int creaturesMaxed = 0;
        for (int i = 0; i < allCreatures.Length; i++)
        {
            if (allCreatures[i].IsUnlocked())
            {
                creaturesUnlocked += 1;
            }
            if (allCreatures[i].IsQuantityMax())
            {
                creaturesMaxed += 1;
            }
        }

        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementCreaturesUnlocked, creaturesUnlocked);
        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementCreaturesMaxed, creaturesMaxed);
    }

    /// <summary>
    /// Counts down the champions' pauses, then lets every fighter try its attack; creatures only
    /// attack once they stand in combat. Creatures that die here leave the list, so it is walked
    /// backwards.
    /// </summary>
    void Update()
    {
        if (championNoAttackTimeLeft > 0)
        {
            championNoAttackTimeLeft -= Time.deltaTime;
        }
        if (injuredTimeLeft > 0)
        {
            injuredTimeLeft -= Time.deltaTime;
            if (injuredTimeLeft <= 0)
            {
                AnimateChampionsInjured(false);
            }
        }

        for (int i = allLivingCreatures.Count - 1; i >= 0; i--)
        {
            if (i < allLivingCreatures.Count)
            {
                allLivingCreatures[i].AttemptToAttack();
            }
        }
        for (int i = 0; i < allActiveChampions.Count; i++)
        {
            allActiveChampions[i].AttemptToAttack();
        }
    }

    public PinataEntity GetCombatPinata()
    {
        return combatPinata;
    }

    /// <summary>
    /// The champions' target: the creature that reached the ground first, or null.
    /// </summary>
    public CreatureEntity GetFirstCreature()
    {
        if (allGroundCreatures.Count > 0)
        {
            return allGroundCreatures[0];
        }
        return null;
    }

    public bool IsCombatFull()
    {
        return allLivingCreatures.Count >= maxNumberOfCreatures;
    }

    public void AddCreatureToAllList(CreatureEntity creature)
    {
        allLivingCreatures.Add(creature);
    }

    /// <summary>
    /// The creature takes the lowest free slot, which sets where it stands in combat.
    /// </summary>
    public void AddCreatureToGroundList(CreatureEntity creature)
    {
        int slot = 0;
        while (IsSlotTaken(slot))
        {
            slot += 1;
        }
        allGroundCreatures.Add(creature);
        creature.SetCreatureNumber(slot);
    }

    private bool IsSlotTaken(int slot)
    {
        for (int i = 0; i < allGroundCreatures.Count; i++)
        {
            if (allGroundCreatures[i].GetCreatureNumber() == slot)
            {
                return true;
            }
        }
        return false;
    }

    public void RemoveCreatureFromAllList(CreatureEntity creature)
    {
        allLivingCreatures.Remove(creature);
        allGroundCreatures.Remove(creature);
    }

    public Vector2 GetCombatPosition()
    {
        return combatPosition.position;
    }

    /// <summary>
    /// Champions hold back during the Spell2 period and while injured after losing a stage.
    /// </summary>
    public bool CanChampionsNotAttack()
    {
        return championNoAttackTimeLeft > 0 || injuredTimeLeft > 0;
    }

    public void StartChampionNoAttackPeriod(float seconds)
    {
        championNoAttackTimeLeft = seconds;
    }

    public void StartInjuredPeriod()
    {
        injuredTimeLeft = injuredPeriod;
        AnimateChampionsInjured(true);
    }

    private void AnimateChampionsInjured(bool state)
    {
        for (int i = 0; i < allActiveChampions.Count; i++)
        {
            allActiveChampions[i].AnimateInjured(state);
        }
    }

    /// <summary>
    /// Spell3: every creature alive now deals the extra damage until it dies.
    /// </summary>
    public void SetFuryDamageModifier(float modifier)
    {
        for (int i = 0; i < allLivingCreatures.Count; i++)
        {
            allLivingCreatures[i].SetFuryDamageModifier(modifier);
        }
    }

    public void FireSpell(int spellNumber)
    {
        activeSpells[spellNumber].FireSpell();
    }

    public double GetBaseSpellDamage()
    {
        return combatPinata.GetBaseSpellDamage();
    }

    public void PlayOverheadMessage(Sprite icon, double amount, int overheadIndex)
    {
        overheadControllers[overheadIndex].ShowResource(icon, amount);
    }

    /// <summary>
    /// Damage done while away wins whole stages first, each rewarded as an offline kill; what is
    /// left wears down the next stage.
    /// </summary>
    public void ApplyOfflineDamage(double damage)
    {
        while (damage > 0 && damage >= combatPinata.GetHealth())
        {
            damage -= combatPinata.GetHealth();
            combatPinata.PinataDeath(true);
        }
        if (damage > 0)
        {
            combatPinata.TakeDamage(damage);
        }
    }
}
