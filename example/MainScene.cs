/*
 * Builds the game's main scene in code. A static builder creates GameObjects, attaches the
 * managers, entities and UI components, and sets their fields and button listeners before any of
 * them runs. Build fills the managers on an inactive root, then runs Bonuses, Combat, Floors,
 * Achievements, Tutorials and UI in that order, because each later step reads objects that earlier
 * steps left in static fields. Objects that act like prefabs are kept under an inactive Templates
 * object. The reflection helper Fill creates whatever Text, Image, Animator and transform children
 * a component still lacks. After wiring, the import manager rebuilds and loads the CSV data, and
 * the root is switched on last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CompleteProject;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The "Main" scene, built in code as the Unity scene and its prefabs held it: the managers, the
/// floors and their entities, the combat floor and the UI. The game's data is read from src/Data and
/// baked in, as the Unity editor did, before the scene wakes up. Art is blank.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Shared by every builder during one Build. root holds the whole scene, templates holds
    /// inactive prefab-like objects, and managers groups the manager components. Each Build assigns
    /// all three again.
    /// </summary>
    static Transform root, templates, managers;
    /// <summary>
    /// Gathers the ConversationHolder that each FloorExtras call makes. Build turns it into the
    /// conversation manager's array only after Combat and Floors have added their holders.
    /// </summary>
    static List<ConversationHolder> conversationHolders;
    /// <summary>
    /// Assigned first in Build. Nearly every builder reads manager fields through it, so no builder
    /// may run before Build sets it.
    /// </summary>
    static GameManager game;
    /// <summary>
    /// Set by FloorPanels and read later by Lair, Floors and BuildFloor, which cast them to
    /// UIFloorPanel. Both stay null until FloorPanels has run.
    /// </summary>
    static UIPanel researchPanel, buildPanel;

    /// <summary>
    /// Every step relies on the steps before it. The managers must exist before the builders read
    /// them. The static entity fields must be set before UI reads them. The conversation holders
    /// and the post-apocalypse tutorial must exist before the data rebuild and the loads at the
    /// end.
    /// </summary>
    public static void Build()
    {
        root = new GameObject("Main", typeof(RectTransform)).transform;
        // The root is switched off before any component is added. Unity does not call Awake,
        // OnEnable or Start on components under an inactive object, so nothing below runs until
        // the last step of Build activates the root, and by then every field is set.
        root.gameObject.SetActive(false);
        game = Add<GameManager>("GameManager", root);
        game.versionNumber = "1.0";
        // The SaveManager goes on the GameManager's own GameObject rather than on a child.
        game.saveManager = game.gameObject.AddComponent<SaveManager>();
        managers = Obj("Managers", root).transform;
        templates = Obj("Templates", root).transform;
        // Templates stays inactive even after the root is switched on, so components parked under
        // it never wake while they sit there.
        templates.gameObject.SetActive(false);
        // A new list on each Build, so holders from an earlier Build are not carried over.
        conversationHolders = new List<ConversationHolder>();

        Camera camera = Add<Camera>("MainCamera", root);
        // A new camera looks along +z, so at z = -10 it faces the objects placed at z = 0.
        camera.transform.position = new Vector3(0, 0, -10);
        game.cameraManager = Add<CameraManager>("CameraManager", managers);
        game.cameraManager.mainCamera = camera;
        game.currencyManager = Add<CurrencyManager>("CurrencyManager", managers);
        // The currency template sits under the inactive templates object with no further setup.
        game.currencyManager.currencyTemplate = Add<Currency>("Currency", templates);
        // Data reads the CSV synchronously when Build runs. If the file is missing,
        // File.ReadAllText throws, and Build stops before the root is switched on.
        game.currencyManager.textAsset = Data("currencies.csv");
        game.rateManager = Add<RateManager>("RateManager", managers);
        game.soundManager = Add<SoundManager>("SoundManager", managers);
        game.soundManager.gameObject.AddComponent<AudioSource>();
        // The sound manager's GameObject gets its own AudioSource. The AudioSource held in
        // mainSoundAudioSource is a separate one on the Effects child.
        game.soundManager.mainSoundAudioSource = Add<AudioSource>("Effects", game.soundManager.transform);
        game.towerManager = Add<TowerManager>("TowerManager", managers);
        game.towerManager.textAsset = Data("floors.csv");
        // The building upgrade requirement is a bare Requirement on the tower manager's own
        // GameObject, with nothing else set here.
        game.towerManager.buildingUpgradeRequirement = game.towerManager.gameObject.AddComponent<Requirement>();
        game.bonusManager = Add<BonusManager>("BonusManager", managers);
        game.bonusManager.textAsset = Data("bonuses.csv");
        game.combatManager = Add<CombatManager>("CombatManager", managers);
        game.combatManager.textAsset = Data("creatures.csv");
        game.achievementManager = Add<AchievementManager>("AchievementManager", managers);
        game.achievementManager.textAsset = Data("achievements.csv");
        game.apocalypseManager = Add<ApocalypseManager>("ApocalypseManager", managers);
        game.apocalypseManager.activeColor = Color.white;
        game.apocalypseManager.inactiveColor = Color.gray;
        // Three named blank sprites. The apocalypse manager receives them in this order: Healed,
        // Burning, Ruined.
        game.apocalypseManager.globes = new Sprite[] { Blank("Healed"), Blank("Burning"), Blank("Ruined") };
        game.advertManager = Add<AdvertManager>("AdvertManager", managers);
        game.advertManager.gameID = "stand-in";
        game.dailyRewardManager = Add<DailyRewardManager>("DailyRewardManager", managers);
        game.dailyRewardManager.textAsset = Data("daily.csv");
        // The daily reward template has EntityID.None, so Entity names its GameObject "None". It
        // lives under templates, and Cost then gives it a purchase requirement linked to itself.
        game.dailyRewardManager.rewardTemplate = Entity<RewardCurrencyEntity>(EntityID.None, templates);
        game.dailyRewardManager.rewardTemplate.confirmID = ConfirmID.GrantedReward;
        Cost(game.dailyRewardManager.rewardTemplate);
        game.offlineManager = Add<OfflineManager>("OfflineManager", managers);
        game.fortuneWheelManager = Add<FortuneWheelManager>("FortuneWheelManager", managers);
        game.conversationManager = Add<ConversationManager>("ConversationManager", managers);
        game.conversationManager.textAsset = Data("conversations.csv");
        game.conversationManager.conversationBubblePrefab = Bubble("SpeechBubble", templates);
        game.tutorialManager = Add<TutorialManager>("TutorialManager", managers);
        game.tutorialManager.textAsset = Data("tutorials.csv");
        game.iapManager = Add<IAPManager>("IAPManager", managers);
        // The drop manager is kept only in this local and in the import list. It is passed to
        // Floors, which creates the mine and juicer drops under it.
        DropManager dropManager = Add<DropManager>("DropManager", managers);
        dropManager.textAsset = Data("drops.csv");
        game.importManager = Add<ImportManager>("ImportManager", managers);
        // The import manager gets these seven managers as one array. The conversation and tutorial
        // managers are handed over in their own fields below.
        game.importManager.managers = new Manager[] { game.currencyManager, game.dailyRewardManager, dropManager, game.towerManager, game.combatManager, game.bonusManager, game.achievementManager };
        game.importManager.conversationManager = game.conversationManager;
        game.importManager.tutorialManager = game.tutorialManager;

        // Bonuses runs first because Combat UI, Floors and the shop read the spell, research and
        // holder entities it leaves in static fields.
        Bonuses();
        // Combat must come before Floors: the orc pit is given combatManager.allCreatures, and the
        // juicer's drop juices its first creature.
        Combat();
        // Floors also builds the floor panels. It must come before Tutorials, which asks the tower
        // manager for the orc pit floor, and before UI, which uses the lairs, the reinforcement
        // floor and the bundle floors.
        Floors(dropManager);
        Achievements();
        // Tutorials sets postApocalypse, which receives its soul requirement only after the data
        // rebuild further down.
        Tutorials();
        // UI comes last because its screens point at the floors, spells, lairs, chant holders and
        // production boost created above.
        UI();

        // Converted only now, after Combat and Floors have added holders for the combat floor, the
        // great hall and every floor made through Floor<T>. The two build floors get no holder.
        game.conversationManager.conversationHolders = conversationHolders.ToArray();
        // The rebuild runs while the root is still inactive, after every manager has its entities
        // and its text asset.
        game.importManager.RebuildAllData();
        // After an apocalypse the player holds souls; currencies exist only once rebuilt from data.
        postApocalypse.entityRequirement = Needs(postApocalypse.gameObject, game.currencyManager.FindCurrencyByID(CurrencyID.Souls), 2);
        // Loading comes after the rebuild and after the post-apocalypse requirement, and the three
        // calls run in this order.
        game.importManager.LoadAllData();
        game.importManager.LoadConversationData();
        // Switching the root on last lets every component outside the still-inactive templates
        // wake with all its fields already set.
        root.gameObject.SetActive(true);
    }

    // ---------------------------------------------------------------- helpers

    public static GameObject Obj(string name, Transform parent)
    {
        // Every object is created with a RectTransform. This is why ShopHolder, Page and others
        // can call GetComponent<RectTransform>() on any Obj result and get a value.
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        // SetParent uses its default of keeping the world position. Fighter and the door code set
        // localPosition afterwards wherever placement matters.
        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        // Names the GameObject, parents it, and returns the single component added. Almost every
        // other builder goes through this or Obj.
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Gives every empty Text, Image, Animator, Transform and RectTransform field of the component,
    /// except those named to skip, a fresh child named after the field; a field named rectTransform
    /// gets the component's own.
    /// </summary>
    public static T Fill<T>(T component, params string[] skip) where T : Component
    {
        // Children go under the component's own transform. The three-argument overload lets a
        // caller put them under another parent, such as a UI's mainPanel.
        return Fill(component, component.transform, skip);
    }

    public static T Fill<T>(T component, Transform parent, params string[] skip) where T : Component
    {
        // Only public instance fields are seen. Public fields inherited from base classes are
        // included, since GetFields returns them too.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            // The cast makes the null test use Unity's own equality. It turns non-Unity values
            // such as strings, numbers and arrays into null, and those then match none of the
            // branches below. Any reference the caller has already set is left alone, which is why
            // callers wire their special children first and call Fill last.
            if ((field.GetValue(component) as UnityEngine.Object) != null || Array.IndexOf(skip, field.Name) >= 0)
            {
                continue;
            }
            // A field named rectTransform of type RectTransform points at the component's own
            // transform instead of a new child. CombatUI sets its rectTransform beforehand, so
            // this branch is skipped there.
            if (field.Name == "rectTransform" && type == typeof(RectTransform))
            {
                field.SetValue(component, component.transform);
            }
            else if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                // An empty child's transform fits both field types, because Obj always gives the
                // child a RectTransform.
                field.SetValue(component, Obj(field.Name, parent).transform);
            }
            else if (type == typeof(Text) || type == typeof(Image) || type == typeof(Animator))
            {
                // For example, a Text field named levelText yields a child called "levelText"
                // carrying a Text. AddComponent(Type) returns that exact type, so SetValue accepts
                // it.
                field.SetValue(component, Obj(field.Name, parent).AddComponent(type));
            }
        }
        // Returns the same component, so a caller can write Fill(Add<T>(...)) in one expression.
        return component;
    }

    public static Button Btn(string name, Transform parent, UnityAction onTap)
    {
        GameObject gameObject = Obj(name, parent);
        gameObject.AddComponent<Image>();
        Button button = gameObject.AddComponent<Button>();
        // onTap may be null, as GameBtn passes it. The button then starts with no listener.
        if (onTap != null)
        {
            button.onClick.AddListener(onTap);
        }
        return button;
    }

    /// <summary>
    /// A GameButton whose tap runs its OnPress, as the scene wired them.
    /// </summary>
    public static T GameBtn<T>(string name, Transform parent) where T : GameButton
    {
        Button button = Btn(name, parent, null);
        T gameButton = button.gameObject.AddComponent<T>();
        // mainButton lets later code, such as the tab, pause and upgrade buttons, add more
        // listeners to the same Button.
        gameButton.mainButton = button;
        // Every tap reaches the GameButton's own OnPress first, before any listener added later.
        button.onClick.AddListener(gameButton.OnPress);
        return gameButton;
    }

    static GameButton GameBtn(string name, Transform parent, UnityAction onTap)
    {
        GameButton gameButton = GameBtn<GameButton>(name, parent);
        // This action is added after OnPress, so one tap calls OnPress and then onTap, in the
        // order they were added.
        gameButton.mainButton.onClick.AddListener(onTap);
        return gameButton;
    }

    static OpenUIButton OpenBtn(string name, Transform parent, UIID ui)
    {
        OpenUIButton button = GameBtn<OpenUIButton>(name, parent);
        // The button opens the given UI when its OnPress runs. The caller picks the parent.
        button.uiToOpen = ui;
        return button;
    }

    static ConfirmButton ConfirmBtn(string name, UIPanel panel, ConfirmID confirmID)
    {
        // The button is parented under the panel itself. The build panel moves its button
        // elsewhere afterwards, and the panel link set here stays.
        ConfirmButton button = GameBtn<ConfirmButton>(name, panel.transform);
        button.confirmID = confirmID;
        button.uiPanel = panel;
        return button;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Sprite Blank(string name)
    {
        // Only the name is set; these sprites carry no image data.
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    static TextAsset Data(string file)
    {
        // The path is the application base directory, then a Data folder, then the file name. For
        // example, daily.csv is read whole as text and wrapped in a TextAsset.
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
    }

    static T Entity<T>(EntityID entityID, Transform parent) where T : GameEntity
    {
        // The GameObject takes the enum's name. So every entity made with EntityID.None is called
        // "None" unless renamed, as the head cultist, drop-off ship and port rewards are.
        T entity = Add<T>(entityID.ToString(), parent);
        entity.entityID = entityID;
        return entity;
    }

    static GameEntity Named(EntityID entityID, Transform parent, string entityName, string entityDesc)
    {
        // A plain GameEntity that carries only a display name and description. The great hall uses
        // two of these as its shop entries.
        GameEntity entity = Entity<GameEntity>(entityID, parent);
        entity.entityName = entityName;
        entity.entityDesc = entityDesc;
        return entity;
    }

    static PurchaseRequirement Cost(GameEntity entity)
    {
        // Cost replaces any purchase requirement already on the entity and links the new one back
        // to the same entity. Skin instead links its price to a different entity.
        entity.purchaseRequirement = entity.gameObject.AddComponent<PurchaseRequirement>();
        entity.purchaseRequirement.linkedEntity = entity;
        return entity.purchaseRequirement;
    }

    static void SpawnCost(GameEntity entity)
    {
        // Like Cost, but for the spawn requirement; creatures and drops get both.
        entity.spawnRequirement = entity.gameObject.AddComponent<SpawnRequirement>();
        entity.spawnRequirement.linkedEntity = entity;
    }

    static EntityRequirement Needs(GameObject owner, GameEntity required, int quantity)
    {
        EntityRequirement requirement = owner.AddComponent<EntityRequirement>();
        // Always exactly one entry. For example, Needs(port, reinforcementFloor, 1) makes the
        // reinforcements tab require one reinforcement floor.
        requirement.entityRequirements = new EntityRequirementObject[] { new EntityRequirementObject() };
        requirement.entityRequirements[0].requirementEntity = required;
        requirement.entityRequirements[0].requiredQuantity = quantity;
        return requirement;
    }

    static T Price<T>(GameObject owner, CurrencyID currencyID, double amount) where T : CurrencyRequirement
    {
        T requirement = owner.AddComponent<T>();
        // One entry holding one-element parallel arrays. Price<CurrencyRequirement>(wheel,
        // GambleToken, 1) yields currencyType {GambleToken} and currencyAmount {1}. The type
        // parameter lets Skin use the same code for a PurchaseRequirement.
        requirement.currencyRequirements = new CurrencyRequirementObject[] { new CurrencyRequirementObject() };
        requirement.currencyRequirements[0].currencyType = new CurrencyID[] { currencyID };
        requirement.currencyRequirements[0].currencyAmount = new double[] { amount };
        return requirement;
    }

    static T Display<T>(string name, Transform parent) where T : CurrencyDisplay
    {
        T display = Fill(Add<T>(name, parent));
        // Set after Fill. Callers that do want a button, like the wheel sectors, attach one after
        // this returns.
        display.doNotCreateButton = true;
        return display;
    }

    static OwnedCurrencyDisplay Owned(CurrencyID currencyID, Transform parent)
    {
        // Named after the currency's enum name. doNotCreateButton is left alone here; Overlays and
        // Advert set it where needed.
        OwnedCurrencyDisplay display = Fill(Add<OwnedCurrencyDisplay>(currencyID.ToString(), parent));
        display.currencyID = currencyID;
        return display;
    }

    static TBundle Bundle<TBundle, TDisplay>(string name, Transform parent, int count) where TBundle : CurrencyBundleDisplay where TDisplay : CurrencyDisplay
    {
        TBundle bundle = Add<TBundle>(name, parent);
        // Made before the displays, so it comes first among the bundle's children.
        bundle.freeText = Add<Text>("freeText", bundle.transform);
        bundle.currencyDisplays = new CurrencyDisplay[count];
        for (int i = 0; i < count; i++)
        {
            bundle.currencyDisplays[i] = Display<TDisplay>("Currency" + (i + 1), bundle.transform);
            // True only when TBundle is a subclass. Costs, which uses CurrencyBundleDisplay
            // itself, gets false on both slots. Drops and every CostBundleDisplay get true, which
            // the achievement panel then switches off for its one slot.
            bundle.currencyDisplays[i].showNextAmount = typeof(TBundle) != typeof(CurrencyBundleDisplay);
        }
        return bundle;
    }

    static CurrencyBundleDisplay Costs(string name, Transform parent)
    {
        // Two cost slots that never show a next amount.
        return Bundle<CurrencyBundleDisplay, CostDisplay>(name, parent, 2);
    }

    static DropBundleDisplay Drops(string name, Transform parent)
    {
        // Two drop slots that do show a next amount.
        return Bundle<DropBundleDisplay, DropDisplay>(name, parent, 2);
    }

    static ProgressBar Bar(string name, Transform parent)
    {
        ProgressBar bar = Fill(Add<ProgressBar>(name, parent));
        // Bar lengths here are 100; the loading scene's bar uses 500.
        bar.barlength = 100;
        return bar;
    }

    /// <summary>
    /// A panel prefab; the caller places its special children, then fills the rest.
    /// </summary>
    static T Panel<T>(string name, Transform parent) where T : UIPanel
    {
        T panel = Add<T>(name, parent);
        panel.distanceBetweenPanelsX = 300;
        // Default spacing for every panel made here. The daily panel changes X to 200 and the
        // achievement panel to 1000.
        panel.distanceBetweenPanelsY = 200;
        return panel;
    }

    static T Ui<T>(string name, Transform parent, UIID uiID, OnBackButtonPress back) where T : UIClass
    {
        T ui = Add<T>(name, parent);
        ui.uiID = uiID;
        ui.backButtonPress = back;
        // Every UI starts out returnable. Confirmation, Offline and the cutscene turn it off
        // afterwards.
        ui.returnable = true;
        // Each Ui screen keeps its content in a child named Panel. The overlays in Overlays skip
        // this helper and use their own transform as mainPanel.
        ui.mainPanel = Obj("Panel", ui.transform).transform;
        return ui;
    }

    static UIShopHolder ShopHolder(Transform parent, UIPanel template, bool isHorizontal)
    {
        UIShopHolder shopHolder = Add<UIShopHolder>("Shop", parent);
        // The Content child always has a RectTransform, since Obj adds one, so this lookup does
        // not return null.
        shopHolder.holder = Obj("Content", shopHolder.transform).GetComponent<RectTransform>();
        // May be null, as for the tower screen's shop holder.
        shopHolder.templatePanel = template;
        shopHolder.isHorizontal = isHorizontal;
        return shopHolder;
    }

    static SpeechBubble Bubble(string name, Transform parent)
    {
        SpeechBubble bubble = Add<SpeechBubble>(name, parent);
        // The holder is made before its Text, and the Animator goes on the bubble itself, so Fill
        // only creates children for fields that are still empty. The tutorial screen later adds
        // its Next button under this holder.
        bubble.holder = Obj("Holder", bubble.transform).transform;
        bubble.mainText = Add<Text>("Text", bubble.holder);
        bubble.bubbleAnimator = bubble.gameObject.AddComponent<Animator>();
        return Fill(bubble);
    }

    static OverheadController Overhead(string name, Transform parent)
    {
        // Every child of the overhead controller comes from Fill.
        return Fill(Add<OverheadController>(name, parent));
    }

    // ---------------------------------------------------------------- bonuses

    static BonusHolder Holder(string name, bool clearOnReset, bool bookResearch, params BonusEntity[] bonus)
    {
        // Holders are created under the bonus manager, as the research entities were.
        BonusHolder holder = Add<BonusHolder>(name, game.bonusManager.transform);
        holder.entityName = name;
        holder.clearOnReset = clearOnReset;
        holder.bookResearch = bookResearch;
        holder.bonus = bonus;
        for (int i = 0; i < bonus.Length; i++)
        {
            // Each bonus entity is moved from the bonus manager to become a child of its holder.
            // With no bonuses, as for Next Research and Next Spell, the loop does nothing and
            // bonus is an empty array.
            bonus[i].transform.SetParent(holder.transform);
        }
        return holder;
    }

    static T Research<T>(EntityID entityID, bool bought) where T : ResearchBonusEntity
    {
        T research = Entity<T>(entityID, game.bonusManager.transform);
        // Only bought research gets a purchase requirement linked to itself. The generators, the
        // ad boosts, remove ads, auto-cast, all unique drops and double dark energy get none.
        if (bought)
        {
            Cost(research);
        }
        return research;
    }

    static SpellEntity Spell(EntityID entityID, CurrencyID cooldown, float coolDown, float[] effect)
    {
        // A spell counts as bought only when it has a cooldown currency. Spell1 to Spell3 get a
        // purchase requirement; tesla and mortar, passed CurrencyID.None, do not.
        SpellEntity spell = Research<SpellEntity>(entityID, cooldown != CurrencyID.None);
        spell.currencyID = cooldown;
        spell.coolDown = coolDown;
        spell.timeTillDamage = 0.5f;
        // The effect array goes into bonusAmount2 as given: three values for Dark Punch, two each
        // for Fear and Fury.
        spell.bonusAmount2 = effect;
        return spell;
    }

    /// <summary>
    /// Set by Bonuses and read later by Floors, the combat, advert, apocalypse and shop screens.
    /// Each Build assigns them again.
    /// </summary>
    static BonusHolder[] libraryHolders, spellHolders;
    static BonusHolder idleHolder1, idleHolder2;
    static ResearchBonusEntity creatureGenerator, superGenerator, removeAds, autoCast, doubleApocalypse;
    static SpellEntity teslaSpell, mortarSpell;
    static ProductionBoostReward productionBoost;

    static void Bonuses()
    {
        // Four library holders, the last with no research. The same array later becomes the
        // library floor's research holders.
        libraryHolders = new BonusHolder[] {
            Holder("Economy", true, true, Research<ResearchBonusEntity>(EntityID.ResearchMineProduction, true), Research<ResearchBonusEntity>(EntityID.ResearchGoblinDarkEnergy, true)),
            Holder("Warfare", true, true, Research<ResearchBonusEntity>(EntityID.ResearchGoblinBeastDamage, true)),
            Holder("Sorcery", true, true, Research<ResearchBonusEntity>(EntityID.ResearchSpell1Effect, true)), Holder("Next Research", true, true) };
        // Auto-cast fires Dark Punch again 5 s less its cooldown after the damage lands, so a
        // cooldown of 2.5 s has run out by then.
        SpellEntity spell1 = Spell(EntityID.Spell1, CurrencyID.Spell1Time, 2.5f, new float[] { 0.25f, 0.35f, 0.5f });
        SpellEntity spell2 = Spell(EntityID.Spell2, CurrencyID.Spell2Time, 20, new float[] { 3, 5 });
        SpellEntity spell3 = Spell(EntityID.Spell3, CurrencyID.Spell3Time, 30, new float[] { 0.2f, 0.5f });
        // The four spell holders, the last empty, are later given to the spell factory floor.
        spellHolders = new BonusHolder[] { Holder("Dark Punch", true, false, spell1), Holder("Fear", true, false, spell2), Holder("Fury", true, false, spell3), Holder("Next Spell", true, false) };
        // Slot order for the three castable spells. CombatUI builds one spell button for each
        // index from 0 to 2.
        game.combatManager.activeSpells = new SpellEntity[] { spell1, spell2, spell3 };
        // The cannon spells have no cooldown currency, a zero cooldown and a single zero effect.
        // They go to the tesla and mortar floors.
        teslaSpell = Spell(EntityID.SpellTesla, CurrencyID.None, 0, new float[] { 0 });
        mortarSpell = Spell(EntityID.SpellMortar, CurrencyID.None, 0, new float[] { 0 });
        creatureGenerator = Research<ResearchBonusEntity>(EntityID.ResearchCreatureGenerator, false);
        superGenerator = Research<ResearchBonusEntity>(EntityID.ResearchSuperGenerator, false);
        idleHolder1 = Holder("Lair of Ruin", false, false, Research<ResearchBonusEntity>(EntityID.ResearchIdle1Damage, true), Research<ResearchBonusEntity>(EntityID.ResearchIdle1Time, true));
        idleHolder2 = Holder("Lair of Flames", false, false, Research<ResearchBonusEntity>(EntityID.ResearchIdle2Damage, true), Research<ResearchBonusEntity>(EntityID.ResearchIdle2Time, true));
        BonusHolder chants1 = Holder("Chant of Might", false, false, Research<ResearchBonusEntity>(EntityID.ResearchChantDamage, true));
        BonusHolder chants2 = Holder("Chant of Souls", false, false, Research<ResearchBonusEntity>(EntityID.ResearchChantSouls, true));
        // The production boost reward hangs under the advert manager. Its three research tiers
        // start under the bonus manager and are grouped into the Production Boost holder below.
        productionBoost = Entity<ProductionBoostReward>(EntityID.None, game.advertManager.transform);
        productionBoost.entityName = "Production Boost";
        productionBoost.isAdReward = true;
        productionBoost.currencyID = CurrencyID.ProductionBoost;
        productionBoost.researchEntity = Research<ResearchBonusEntity>(EntityID.ResearchAdBoost1, false);
        productionBoost.researchEntity2 = Research<ResearchBonusEntity>(EntityID.ResearchAdBoost2, false);
        productionBoost.researchEntity3 = Research<ResearchBonusEntity>(EntityID.ResearchAdBoost3, false);
        game.advertManager.productionBoost = productionBoost;
        removeAds = Research<ResearchBonusEntity>(EntityID.ResearchRemoveAds, false);
        autoCast = Research<ResearchBonusEntity>(EntityID.ResearchAutoCastDarkPunch, false);
        // Of the last three, only double apocalypse is bought and gets a purchase requirement.
        doubleApocalypse = Research<ResearchBonusEntity>(EntityID.ResearchDoubleApocalypse, true);

        // The full list: four library holders, four spell holders, then cannons, generators, two
        // lairs, two chants, production boost and shop, sixteen in all. The chant holders appear
        // here and again in chantHolders.
        List<BonusHolder> all = new List<BonusHolder>(libraryHolders);
        all.AddRange(spellHolders);
        all.Add(Holder("Cannons", false, false, teslaSpell, mortarSpell));
        all.Add(Holder("Generators", false, false, creatureGenerator, superGenerator));
        all.Add(idleHolder1);
        all.Add(idleHolder2);
        all.Add(chants1);
        all.Add(chants2);
        all.Add(Holder("Production Boost", false, false, productionBoost.researchEntity, productionBoost.researchEntity2, productionBoost.researchEntity3));
        all.Add(Holder("Shop", false, false, Research<ResearchBonusEntity>(EntityID.ResearchAllUniqueDrops, false), autoCast, Research<ResearchBonusEntity>(EntityID.ResearchDoubleDarkEnergy, false), removeAds, doubleApocalypse));
        game.bonusManager.bonusHolders = all.ToArray();
        game.bonusManager.chantHolders = new BonusHolder[] { chants1, chants2 };
    }

    // ---------------------------------------------------------------- combat

    static CreatureEntity Creature(EntityID entityID, CreatureType creatureType)
    {
        // Creatures are templates under the inactive templates object.
        CreatureEntity creature = Entity<CreatureEntity>(entityID, templates);
        creature.creatureType = creatureType;
        creature.attackCoolDown = 1;
        creature.offset = new Vector2(1, 0);
        creature.gameObject.AddComponent<SpriteRenderer>();
        // One Animator is shared: the creature and its MoveEntity hold the same one, and
        // MoveEntity points back at the creature.
        creature.animator = creature.gameObject.AddComponent<Animator>();
        creature.moveEntity = creature.gameObject.AddComponent<MoveEntity>();
        creature.moveEntity.animator = creature.animator;
        creature.moveEntity.attachedEntity = creature;
        Cost(creature);
        SpawnCost(creature);
        // Each creature gets a child CurrencyDrop named "None" that points back at it. Cost and
        // SpawnCost above link both requirements to the creature itself.
        creature.currencyDrop = Entity<CurrencyDrop>(EntityID.None, creature.transform);
        creature.currencyDrop.attachedEntity = creature;
        return creature;
    }

    static T Fighter<T>(string name, Transform parent, Vector2 position) where T : CombatEntity
    {
        T fighter = Add<T>(name, parent);
        fighter.animator = fighter.gameObject.AddComponent<Animator>();
        // Placed by localPosition after parenting, so the vector is relative to the combat floor.
        // The pinata sits at (-6, 0) and the two champions at (-3, 0) and (-3, 1).
        fighter.transform.localPosition = position;
        return fighter;
    }

    static FloorCombatEntity combatFloor;

    static void Combat()
    {
        CombatManager combat = game.combatManager;
        combat.allCreatures = new CreatureEntity[] { Creature(EntityID.Creature1A, CreatureType.Goblin), Creature(EntityID.Creature1B, CreatureType.Goblin) };
        // The combat floor lives directly under the root, not templates, so it is active once
        // Build ends. It stays out of tower.allFloorEntities and is handed to the tower manager on
        // its own.
        combatFloor = Entity<FloorCombatEntity>(EntityID.FloorCombat, root);
        combatFloor.floorID = FloorID.FloorCombat;
        // Follows the same "FloorSave" plus enum name pattern that BuildFloor derives for the
        // build floors.
        combatFloor.saveString = "FloorSaveFloorCombat";
        combatFloor.transform.position = new Vector3(-20, -3, 0);
        // Called after the move, so the door's local (-4, 0, 0) is measured from the floor's new
        // position.
        FloorExtras(combatFloor);
        combat.combatPinata = Fighter<PinataEntity>("Pinata", combatFloor.transform, new Vector2(-6, 0));
        combat.combatPinata.entityID = EntityID.Pinata;
        // Five entries in this order, with Gems in the first, third and fifth places.
        combat.combatPinata.currencies = new CurrencyID[] { CurrencyID.Gems, CurrencyID.GambleToken, CurrencyID.Gems, CurrencyID.Souls, CurrencyID.Gems };
        for (int i = 0; i < 2; i++)
        {
            ChampionEntity champion = Fighter<ChampionEntity>("Champion" + (i + 1), combatFloor.transform, new Vector2(-3, i));
            champion.attackCoolDown = 2;
            // Two champions, each attacking every 2 where creatures use 1, are added to the
            // manager's existing list.
            combat.allActiveChampions.Add(champion);
        }
        combat.combatPosition = Obj("CombatPosition", combatFloor.transform).transform;
        combat.overheadControllers = new OverheadController[4];
        for (int i = 0; i < 4; i++)
        {
            // Four overhead controllers, named Overhead1 to Overhead4, on the combat floor.
            combat.overheadControllers[i] = Overhead("Overhead" + (i + 1), combatFloor.transform);
        }

        HeadCultistEntity headCultist = Entity<HeadCultistEntity>(EntityID.None, root);
        // Renamed because Entity named it "None" after EntityID.None.
        headCultist.name = "HeadCultist";
        headCultist.moveEntity = headCultist.gameObject.AddComponent<MoveEntity>();
        // This Animator belongs to the MoveEntity only; the head cultist's own animator field is
        // not set here.
        headCultist.moveEntity.animator = headCultist.gameObject.AddComponent<Animator>();
        headCultist.moveEntity.attachedEntity = headCultist;
        headCultist.conversationEntity = headCultist.gameObject.AddComponent<ConversationEntity>();
        headCultist.conversationEntity.conversationID = ConversationID.HeadCultist;
        game.towerManager.headCultist = headCultist;
        game.towerManager.combatFloor = combatFloor;
    }

    // ---------------------------------------------------------------- floors

    /// <summary>
    /// The door, the conversation holder and its speaker that every floor has.
    /// </summary>
    static void FloorExtras(FloorEntity floor)
    {
        floor.doorEntity = Add<DoorEntity>("Door", floor.transform);
        floor.doorEntity.animator = floor.doorEntity.gameObject.AddComponent<Animator>();
        floor.doorEntity.isLeft = true;
        // Every floor made through FloorExtras gets a left-side door at local (-4, 0, 0).
        floor.doorEntity.transform.localPosition = new Vector3(-4, 0, 0);
        ConversationHolder holder = floor.gameObject.AddComponent<ConversationHolder>();
        // The holder sits on the floor's own GameObject. Only the ID array of its existing
        // cutsceneConversation is replaced, by an empty one.
        holder.cutsceneConversation.conversationID = new ConversationID[0];
        ConversationEntity speaker = Add<ConversationEntity>("Speaker", floor.transform);
        speaker.conversationID = ConversationID.Entity1;
        // One speaker per floor, always with ConversationID.Entity1, recorded in the holder that
        // Build collects later.
        holder.conversationEntities = new ConversationEntity[] { speaker };
        conversationHolders.Add(holder);
    }

    static T Floor<T>(EntityID entityID, FloorID floorID, UIFloorPanel panel, FloorReset floorReset) where T : FloorEntity
    {
        // Every floor made here is a template with a purchase requirement, a door and a
        // conversation holder. Producer, Charger, Cannon and Lair all start from this.
        T floor = Entity<T>(entityID, templates);
        floor.floorID = floorID;
        floor.floorPanel = panel;
        floor.floorReset = floorReset;
        Cost(floor);
        FloorExtras(floor);
        return floor;
    }

    static T Producer<T>(EntityID entityID, FloorID floorID, UIFloorPanel panel, params GameEntity[] entities) where T : FloorProducerEntity
    {
        // Producers never reset and spawn at local (2, -2). gameEntities is what they produce:
        // creatures for the orc pit, drops for the mine and the juicer.
        T floor = Floor<T>(entityID, floorID, panel, FloorReset.Nothing);
        floor.gameEntities = entities;
        floor.spawnPosition = new Vector2(2, -2);
        return floor;
    }

    static T Drop<T>(EntityID entityID, DropManager dropManager) where T : CurrencyDrop
    {
        // Drops hang under the drop manager and get purchase and spawn requirements linked to
        // themselves.
        T drop = Entity<T>(entityID, dropManager.transform);
        Cost(drop);
        SpawnCost(drop);
        return drop;
    }

    static T Charger<T>(EntityID entityID, FloorID floorID, UIFloorPanel panel, int[] tapAmount, int[] tapRequirement) where T : FloorChargerEntity
    {
        T floor = Floor<T>(entityID, floorID, panel, FloorReset.Nothing);
        // Paired per-level arrays, read index by index. Cannons have one level (5, 30). The
        // generators have four: (5, 20), (5, 100), (5, 150), (5, 200).
        floor.tapAmount = tapAmount;
        floor.tapRequirement = tapRequirement;
        floor.pulseAnimator = Add<Animator>("Pulse", floor.transform);
        return floor;
    }

    static FloorCannonEntity Cannon(EntityID entityID, FloorID floorID, UIFloorPanel panel, SpellEntity spell)
    {
        FloorCannonEntity floor = Charger<FloorCannonEntity>(entityID, floorID, panel, new int[] { 5 }, new int[] { 30 });
        floor.spell = spell;
        floor.fireSpeed = 3;
        floor.animator = Add<Animator>("Cannon", floor.transform);
        return floor;
    }

    static FloorIdleLairEntity Lair(EntityID entityID, FloorID floorID, BonusHolder holder, int baseTime, double baseDamage, BonusID damageBonus, BonusID timeBonus)
    {
        // Lairs use the research panel and FloorReset.All. Lair one has base time 30 and base
        // damage 10; lair two has 20 and 25.
        FloorIdleLairEntity lair = Floor<FloorIdleLairEntity>(entityID, floorID, (UIFloorPanel)researchPanel, FloorReset.All);
        lair.bonusHolder = holder;
        lair.baseTime = baseTime;
        lair.baseDamage = baseDamage;
        lair.damageBonus = damageBonus;
        lair.timeBonus = timeBonus;
        return lair;
    }

    static FloorIdleLairEntity lair1, lair2;
    static FloorEntity superGeneratorFloor, teslaFloor, reinforcementFloor;
    static GameEntity shopApocalypse, shopSoul;
    static UIFloorPanel greatHallPanel, minePanel, creaturePanel, juicerPanel, generatorPanel, cannonPanel;

    static void Floors(DropManager dropManager)
    {
        // FloorPanels runs first because every floor below receives one of its panels, and Lair
        // reads researchPanel.
        FloorPanels();
        TowerManager tower = game.towerManager;
        // The great hall's two shop entries are plain entities under the tower manager.
        shopApocalypse = Named(EntityID.ShopApocalypse, tower.transform, "Apocalypse", "Bring about the end of the world for souls.");
        shopSoul = Named(EntityID.ShopSoul, tower.transform, "Soul Shop", "Spend souls on chants.");
        // The lairs are made before the great hall and the portal, because both refer to them.
        lair1 = Lair(EntityID.FloorIdleLair1, FloorID.FloorIdleLair1, idleHolder1, 30, 10, BonusID.BonusIdle1Damage, BonusID.BonusIdle1Time);
        lair2 = Lair(EntityID.FloorIdleLair2, FloorID.FloorIdleLair2, idleHolder2, 20, 25, BonusID.BonusIdle2Damage, BonusID.BonusIdle2Time);

        // The great hall skips Floor<T>, so it gets no purchase requirement and is set to
        // DoNotReset. It still gets a door and a conversation holder through FloorExtras.
        StartFloorEntity greatHall = Entity<StartFloorEntity>(EntityID.FloorGreatHall1, templates);
        greatHall.floorID = FloorID.FloorGreatHall;
        greatHall.floorPanel = greatHallPanel;
        greatHall.floorReset = FloorReset.DoNotReset;
        greatHall.headCultistPosition = new Vector2(0, -2);
        greatHall.idleLair1 = lair1;
        greatHall.gameEntities = new GameEntity[] { shopApocalypse, shopSoul };
        FloorExtras(greatHall);

        CreatureEntity[] creatures = game.combatManager.allCreatures;
        // The orc pit produces every creature Combat created.
        FloorCreatureProducerEntity orcs = Producer<FloorCreatureProducerEntity>(EntityID.FloorOrcsProducer1, FloorID.FloorOrcsProducer, creaturePanel, creatures);
        FloorCurrencyProducerEntity mine = Producer<FloorCurrencyProducerEntity>(EntityID.FloorMine1, FloorID.FloorMine, minePanel, Drop<CurrencyDrop>(EntityID.DropMine1, dropManager), Drop<CurrencyDrop>(EntityID.DropMine2, dropManager));
        mine.overheadController = Overhead("Overhead", mine.transform);
        JuicerCurrencyDrop juice = Drop<JuicerCurrencyDrop>(EntityID.DropJuicer1, dropManager);
        // The juicer juices the first creature, Creature1A.
        juice.creatureToJuice = creatures[0];
        FloorJuicerProducerEntity juicer = Producer<FloorJuicerProducerEntity>(EntityID.FloorJuicer1, FloorID.FloorJuicer, juicerPanel, juice);
        juicer.overheadController = Overhead("Overhead", juicer.transform);
        juicer.tapAnimator = Add<Animator>("Tap", juicer.transform);
        juicer.roomAnimator = Add<Animator>("Room", juicer.transform);
        // Four blank override controllers.
        juicer.juices = new AnimatorOverrideController[] { new AnimatorOverrideController(), new AnimatorOverrideController(), new AnimatorOverrideController(), new AnimatorOverrideController() };
        // Taken back out of the mine's gameEntities by index, so this depends on the mine having
        // been given its two drops in this order. The juice drop comes third.
        dropManager.allCurrencyDrops = new CurrencyDrop[] { mine.gameEntities[0] as CurrencyDrop, mine.gameEntities[1] as CurrencyDrop, juice };

        // The library and spell factory share the research panel and receive the holder arrays
        // from Bonuses.
        FloorResearchEntity library = Floor<FloorResearchEntity>(EntityID.FloorLibrary1, FloorID.FloorLibrary, (UIFloorPanel)researchPanel, FloorReset.Nothing);
        library.researchBonusHolders = libraryHolders;
        FloorSpellEntity spells = Floor<FloorSpellEntity>(EntityID.FloorSpell1, FloorID.FloorSpellFactory, (UIFloorPanel)researchPanel, FloorReset.Nothing);
        spells.researchBonusHolders = spellHolders;
        spells.roomAnimator = Add<Animator>("Room", spells.transform);

        FloorGeneratorEntity generator = Charger<FloorGeneratorEntity>(EntityID.FloorCreatureGenerator1, FloorID.FloorCreatureGenerator, generatorPanel, new int[] { 5, 5, 5, 5 }, new int[] { 20, 100, 150, 200 });
        generator.researchEntity = creatureGenerator;
        generator.generatorAnimator = Add<Animator>("Generator", generator.transform);
        FloorGeneratorEntity superGen = Charger<FloorGeneratorEntity>(EntityID.FloorSuperGenerator1, FloorID.FloorSuperGenerator, generatorPanel, new int[] { 5, 5, 5, 5 }, new int[] { 20, 100, 150, 200 });
        superGen.researchEntity = superGenerator;
        superGen.generatorAnimator = Add<Animator>("Generator", superGen.transform);
        superGen.isIAP = true;
        // Charger set FloorReset.Nothing, and this overrides it. The super generator is also kept
        // for the shop bundle that grants it.
        superGen.floorReset = FloorReset.Levels;
        superGeneratorFloor = superGen;
        // The tesla floor is kept for the tesla bundle; the mortar floor exists only in the floor
        // list.
        teslaFloor = Cannon(EntityID.FloorTesla1, FloorID.FloorTesla, cannonPanel, teslaSpell);
        FloorCannonEntity mortar = Cannon(EntityID.FloorMortar1, FloorID.FloorMortar, cannonPanel, mortarSpell);

        FloorIdlePortalEntity portal = Floor<FloorIdlePortalEntity>(EntityID.FloorIdlePortal1, FloorID.FloorIdlePortal, (UIFloorPanel)buildPanel, FloorReset.Nothing);
        // The portal lists the two lairs as its entities and uses the build panel.
        portal.gameEntities = new FloorEntity[] { lair1, lair2 };

        // The reinforcement floor has no floor panel and resets everything.
        FloorReinforcementEntity port = Floor<FloorReinforcementEntity>(EntityID.FloorReinforcement, FloorID.FloorDropOff, null, FloorReset.All);
        port.crate = Obj("Crate", port.transform).transform;
        port.dropOffShip = Entity<DropOffShipEntity>(EntityID.None, templates);
        port.dropOffShip.name = "DropOffShip";
        // The ship is a template named DropOffShip. It appears at x 40 and travels to x 16, both
        // at y -1.
        port.dropOffShip.shipSpawn = new Vector2(40, -1);
        port.dropOffShip.shipDestination = new Vector2(16, -1);
        RewardCurrencyEntity gems = Entity<RewardCurrencyEntity>(EntityID.None, port.transform);
        gems.name = "GemCrate";
        gems.isAdReward = true;
        gems.currencyID = CurrencyID.Gems;
        // An ad reward of 5 gems that shows the granted-reward confirmation.
        gems.currencyAmount = 5;
        gems.confirmID = ConfirmID.GrantedReward;
        RewardOfflineBoostEntity timeWarp = Entity<RewardOfflineBoostEntity>(EntityID.None, port.transform);
        timeWarp.name = "TimeWarp";
        timeWarp.isAdReward = true;
        timeWarp.rewardAmount = 3600;
        // The drop-off ship can hand out either of these two ad rewards.
        port.dropShipAdvertRewards = new RewardEntity[] { gems, timeWarp };

        // Fourteen floors. The combat floor and the two build floors are not in this list; the
        // tower gets them through their own fields.
        tower.allFloorEntities = new FloorEntity[] { greatHall, orcs, mine, juicer, library, spells, generator, teslaFloor, mortar, portal, lair1, lair2, superGen, port };
        reinforcementFloor = port;
        tower.topOfTower = BuildFloor(EntityID.FloorBuildAbove, FloorID.FloorBuildAbove, true);
        tower.bottomOfTower = BuildFloor(EntityID.FloorBuildBelow, FloorID.FloorBuildBelow, false);
    }

    static FloorBuildEntity BuildFloor(EntityID entityID, FloorID floorID, bool aboveGround)
    {
        FloorBuildEntity floor = Entity<FloorBuildEntity>(entityID, templates);
        floor.floorID = floorID;
        floor.aboveGround = aboveGround;
        // The enum's name is appended, so FloorBuildAbove gives "FloorSaveFloorBuildAbove".
        floor.saveString = "FloorSave" + entityID;
        floor.floorPanel = (UIFloorPanel)buildPanel;
        // Build floors skip Floor<T> and FloorExtras: they get no purchase requirement, no
        // conversation holder and no speaker, only a left door at default position.
        floor.doorEntity = Add<DoorEntity>("Door", floor.transform);
        floor.doorEntity.animator = floor.doorEntity.gameObject.AddComponent<Animator>();
        floor.doorEntity.isLeft = true;
        return floor;
    }

    // ---------------------------------------------------------------- floor panels (prefabs)

    static T Producing<T>(string name) where T : UIFloorPanelProducer
    {
        T panel = Panel<T>(name, templates);
        panel.progressBar = Bar("Progress", panel.transform);
        // The upgrade cost is a one-slot CostBundleDisplay whose slot shows the next amount. The
        // spawn cost below is a two-slot Costs bundle that does not.
        panel.purchaseCost = Bundle<CostBundleDisplay, CurrencyDisplay>("UpgradeCost", panel.transform, 1);
        panel.currencyDisplay = Costs("SpawnCost", panel.transform);
        panel.pauseButton = GameBtn<GameButton>("Select", panel.transform);
        // A tap calls the GameButton's OnPress and then the panel's OnPress.
        panel.pauseButton.mainButton.onClick.AddListener(panel.OnPress);
        return panel;
    }

    static void FloorPanels()
    {
        UIGreatHallFloorPanel hall = Panel<UIGreatHallFloorPanel>("GreatHallPanel", templates);
        Transform apocalypse = Obj("ApocalypseEntry", hall.transform).transform;
        OpenBtn("OpenApocalypse", apocalypse, UIID.UIApocalypse);
        Transform soulShop = Obj("SoulShopEntry", hall.transform).transform;
        OpenBtn("OpenSoulShop", soulShop, UIID.UISoulShop);
        // The two entries, each holding a button that opens its own UI, are listed as the hall's
        // different panels.
        hall.differentPanels = new Transform[] { apocalypse, soulShop };
        // levelText and currencyText are skipped, so those fields stay null on the great hall
        // panel.
        greatHallPanel = Fill(hall, "levelText", "currencyText");

        UIBuildFloorPanel build = Panel<UIBuildFloorPanel>("BuildPanel", templates);
        build.unknownFloor = Blank("Unknown");
        build.upgradeHolder = Obj("Buildable", build.transform).GetComponent<RectTransform>();
        build.currencyDisplay = Costs("Cost", build.upgradeHolder);
        // ConfirmBtn parents the button under the panel and records the panel; SetParent then
        // moves it into the Buildable group.
        ConfirmBtn("Build", build, ConfirmID.BuildFloor).transform.SetParent(build.upgradeHolder);
        build.requirementHolder = Obj("Locked", build.transform).GetComponent<RectTransform>();
        // The requirement text sits in the Locked group, beside the Buildable group that holds the
        // cost and the Build button.
        build.requirementText = Add<Text>("Requirement", build.requirementHolder);
        buildPanel = Fill(build, "levelText", "currencyText");

        UIFloorPanel research = Panel<UIFloorPanel>("ResearchPanel", templates);
        research.showLevelWithText = true;
        research.currencyDisplay = Costs("Cost", research.transform);
        ConfirmBtn("Research", research, ConfirmID.UpgradeResearch);
        // Only currencyText is skipped, so Fill gives the research panel a levelText child.
        researchPanel = Fill(research, "currencyText");

        UIFloorPanelCurrencyProducer mine = Producing<UIFloorPanelCurrencyProducer>("CurrencyProducerPanel");
        mine.dropBundleDisplay = Drops("Drops", mine.transform);
        // The mine panel alone gets an UpgradeDrop button; the juicer panel has none.
        ConfirmBtn("UpgradeDrop", mine, ConfirmID.UpgradeDrop);
        minePanel = Fill(mine);

        UIFloorPanelCreatureProducer creature = Producing<UIFloorPanelCreatureProducer>("CreatureProducerPanel");
        creature.dropDisplay = Drops("Drops", creature.transform);
        ConfirmBtn("UpgradeCreature", creature, ConfirmID.UpgradeUnit);
        creaturePanel = Fill(creature);

        UIFloorPanelJuicer juicer = Producing<UIFloorPanelJuicer>("JuicerPanel");
        juicer.dropBundleDisplay = Drops("Drops", juicer.transform);
        juicerPanel = Fill(juicer);

        UIFloorPanelGenerator generator = Panel<UIFloorPanelGenerator>("GeneratorPanel", templates);
        generator.progressBar = Bar("Charge", generator.transform);
        generatorPanel = Fill(generator, "currencyText");

        UIFloorPanelCannon cannon = Panel<UIFloorPanelCannon>("CannonPanel", templates);
        cannon.progressBar = Bar("Charge", cannon.transform);
        // Both labels are stored as transforms, holding fixed text.
        cannon.electricityIcon = Label("Electricity", cannon.transform, "Gives electricity").transform;
        cannon.nothingText = Label("Nothing", cannon.transform, "Gives nothing").transform;
        cannonPanel = Fill(cannon);

        UIUpgradeFloorPanel upgrade = Panel<UIUpgradeFloorPanel>("UpgradePanel", templates);
        upgrade.currencyDisplay = Bundle<CostBundleDisplay, CurrencyDisplay>("Cost", upgrade.transform, 1);
        upgrade.currencyDisplay.upgradeButton = GameBtn<GameButton>("Upgrade", upgrade.transform);
        // The upgrade button belongs to the cost display, and a tap calls its OnPress and then the
        // panel's OnPress.
        upgrade.currencyDisplay.upgradeButton.mainButton.onClick.AddListener(upgrade.OnPress);
        // This panel goes to the tower manager as overridePanel rather than into a static field.
        game.towerManager.overridePanel = Fill(upgrade, "currencyText");
    }


    // ---------------------------------------------------------------- achievements and tutorials

    static void Achievements()
    {
        // Thirteen achievements, created in this order and stored at the matching index.
        EntityID[] ids = { EntityID.AchievementFloorsUnlocked, EntityID.AchievementCreaturesUnlocked, EntityID.AchievementCreaturesDead, EntityID.AchievementCreaturesMaxed, EntityID.AchievementChampionLevels, EntityID.AchievementMaxResearch, EntityID.AchievementSpellCaster, EntityID.AchievementIdlesUnlocked, EntityID.AchievementSoulsOwned, EntityID.AchievementWheelSpinned, EntityID.AchievementDaysActive, EntityID.AchievementChantsLevels, EntityID.AchievementApocalypseNow };
        game.achievementManager.allAchievements = new AchievementEntity[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            AchievementEntity achievement = Entity<AchievementEntity>(ids[i], game.achievementManager.transform);
            // Each achievement gets its own child CurrencyDrop named "None" that points back at
            // it.
            achievement.currencyDrop = Entity<CurrencyDrop>(EntityID.None, achievement.transform);
            achievement.currencyDrop.attachedEntity = achievement;
            game.achievementManager.allAchievements[i] = achievement;
        }
    }

    static TutorialEntity Tutorial(TutorialID tutorialID, GameEntity required, int quantity)
    {
        TutorialEntity tutorial = Add<TutorialEntity>(tutorialID.ToString(), game.tutorialManager.transform);
        tutorial.tutorialID = tutorialID;
        // Tutorials passed null get no entity requirement.
        if (required != null)
        {
            tutorial.entityRequirement = Needs(tutorial.gameObject, required, quantity);
        }
        return tutorial;
    }

    /// <summary>
    /// Tutorials played one after another on the same floor wait for the one before, so none cuts
    /// another short.
    /// </summary>
    static void Tutorials()
    {
        TutorialEntity initial = Tutorial(TutorialID.TutorialInitial, null, 0);
        // Three chains follow: initial then build, which is marked final; gremlin, then mud farm
        // built, then upgrade mud farm; and dark fist then champions met. Each later tutorial
        // requires one of the tutorial before it.
        TutorialEntity build = Tutorial(TutorialID.TutorialBuild, initial, 1);
        build.finalTutorial = true;
        TutorialEntity gremlin = Tutorial(TutorialID.TutorialUpgradeGremlin, null, 0);
        TutorialEntity mudFarm = Tutorial(TutorialID.TutorialMudFarmBuilt, gremlin, 1);
        TutorialEntity darkFist = Tutorial(TutorialID.TutorialDarkFist, null, 0);
        List<TutorialEntity> all = new List<TutorialEntity> { initial, build, gremlin, mudFarm, Tutorial(TutorialID.TutorialUpgradeMudFarm, mudFarm, 1), darkFist, Tutorial(TutorialID.TutorialChampionsMet, darkFist, 1) };
        TutorialID[] others = { TutorialID.TutorialUpgradeGremlinComplete, TutorialID.TutorialSelectedOrcMages, TutorialID.TutorialLibrary, TutorialID.TutorialJuicer, TutorialID.TutorialSpellFactory, TutorialID.TutorialArbitarium, TutorialID.TutorialGenerator, TutorialID.TutorialHatcheryBuilt, TutorialID.TutorialPause, TutorialID.TutorialApocalypse };
        // These ten tutorials carry no requirement.
        for (int i = 0; i < others.Length; i++)
        {
            all.Add(Tutorial(others[i], null, 0));
        }
        // Choosing the Orc Mage waits for the pit's second level, which unlocks it.
        all.Add(Tutorial(TutorialID.TutorialSelectOrcMages, game.towerManager.FindFloorEntityByID(EntityID.FloorOrcsProducer1), 2));
        // Stored in a field because Build attaches its soul requirement only after the data
        // rebuild.
        postApocalypse = Tutorial(TutorialID.TutorialPostApocalypse, null, 0);
        all.Add(postApocalypse);
        game.tutorialManager.tutorialEntities = all.ToArray();
    }

    static TutorialEntity postApocalypse;

    // ---------------------------------------------------------------- UI

    static UIManager ui;
    static Transform uiRoot;

    static void UI()
    {
        // ui is set here, before the screens are built, because Confirmation writes ui.confirmUI
        // and Overlays hook listeners onto ui.
        ui = Add<UIManager>("UI", root);
        game.uiManager = ui;
        uiRoot = ui.transform;
        ui.affordColor = Color.green;
        ui.cannotAffordColor = Color.red;
        ConfirmButton info = GameBtn<ConfirmButton>("Info", templates);
        info.confirmID = ConfirmID.CurrencyInformation;
        info.hideIfFailedRequirement = false;
        // A ConfirmButton held in templates for currency information. It is shown even when its
        // requirement fails.
        ui.currencyInfoButton = info;

        // Fourteen screens built in list order; some also store themselves in manager fields as
        // they go.
        List<UIClass> all = new List<UIClass> { Tower(), CombatUI(), ReinforcementsUI(), Confirmation(), Offline(), Options(), Wheel(), Advert(), Daily(), AchievementsUI(), Inventory(), Apocalypse(), SoulShop(), Shop() };
        UIClass cutscene = Ui<UIClass>("Cutscene", uiRoot, UIID.UICutscene, OnBackButtonPress.Nothing);
        // The cutscene uses Ui but is not returnable, and its back button does nothing.
        cutscene.returnable = false;
        all.Add(cutscene);
        // The tutorial screen is made with Add rather than Ui, so it has no mainPanel or
        // back-button setting here.
        UITutorial tutorial = Add<UITutorial>("Tutorial", uiRoot);
        tutorial.uiID = UIID.UITutorial;
        tutorial.animator = tutorial.gameObject.AddComponent<Animator>();
        tutorial.bubble = Bubble("Bubble", tutorial.transform);
        // The bubble's Next button calls the tutorial manager directly, with no GameButton.
        Btn("Next", tutorial.bubble.holder, game.tutorialManager.ProgressTutorial);
        all.Add(tutorial);
        // Sixteen entries: the fourteen screens, the cutscene and the tutorial.
        ui.allUI = all.ToArray();
        // Overlays are built after allUI is set and are not part of it; each goes into its own
        // UIManager field.
        Overlays();
    }

    static void Overlays()
    {
        UITopButtons top = Ui<UITopButtons>("TopButtons", uiRoot, UIID.None, OnBackButtonPress.Nothing);
        top.tutorialTextHolder = Obj("Hint", top.mainPanel).transform;
        top.tutorialText = Add<Text>("Text", top.tutorialTextHolder);
        // Six currencies shown on the top buttons overlay, each with doNotCreateButton set after
        // Owned fills it.
        CurrencyID[] shown = { CurrencyID.Gems, CurrencyID.DarkEnergy, CurrencyID.Souls, CurrencyID.FloorDropMineA, CurrencyID.CreatureDrop1A, CurrencyID.Electricity };
        for (int i = 0; i < shown.Length; i++)
        {
            Owned(shown[i], top.mainPanel).doNotCreateButton = true;
        }
        // Seven buttons, each opening its screen by UIID.
        OpenBtn("Options", top.mainPanel, UIID.UIOptions);
        OpenBtn("Achievements", top.mainPanel, UIID.UIAchievements);
        OpenBtn("DailyRewards", top.mainPanel, UIID.UIDailyRewards);
        OpenBtn("Wheel", top.mainPanel, UIID.UIWheelOfFortune);
        OpenBtn("Inventory", top.mainPanel, UIID.UIInventory);
        OpenBtn("GemShop", top.mainPanel, UIID.UIGemShop);
        OpenBtn("Advert", top.mainPanel, UIID.UIAdvert);
        ui.uiTopButtons = top;

        UIClass back = Add<UIClass>("Back", uiRoot);
        // The back overlay is its own mainPanel, and its plain Button calls the UI manager's
        // return handler.
        back.mainPanel = back.transform;
        back.gameObject.AddComponent<Image>();
        back.gameObject.AddComponent<Button>().onClick.AddListener(ui.PressReturnButton);
        ui.uiBackButton = back;

        UIBlackBackground black = Add<UIBlackBackground>("BlackBackground", uiRoot);
        black.mainPanel = black.transform;
        black.backgroundSprite = black.gameObject.AddComponent<Image>();
        black.normal = Color.black;
        // Black is the normal background, red the end-of-world one.
        black.endOfWorld = Color.red;
        ui.blackBackground = black;

        UIClass bar = Add<UIClass>("TopBar", uiRoot);
        bar.mainPanel = bar.transform;
        Owned(CurrencyID.Gems, bar.transform);
        Owned(CurrencyID.DarkEnergy, bar.transform);
        Owned(CurrencyID.Souls, bar.transform);
        Owned(CurrencyID.GambleToken, bar.transform);
        // The top bar shows four currencies. Unlike the top buttons overlay, it leaves
        // doNotCreateButton as Owned left it.
        ui.topBar = bar;

        TowerManager tower = game.towerManager;
        UITabs tabs = Add<UITabs>("Tabs", uiRoot);
        tabs.mainPanel = tabs.transform;
        tabs.moveLeft = Btn("Left", tabs.transform, tower.ReturnToLastFloorAfterCombat).transform;
        // Both arrows call the same tower method that returns to the last floor after combat.
        tabs.moveRight = Btn("Right", tabs.transform, tower.ReturnToLastFloorAfterCombat).transform;
        tabs.allOthers = Obj("Floors", tabs.transform).transform;
        // The Combat tab is a plain Button with no requirement.
        Btn("Combat", tabs.allOthers, tower.SetCombatFloor);
        GameButton port = GameBtn("Reinforcements", tabs.allOthers, tower.SetReenforcementFloor);
        port.requirement = Needs(port.gameObject, reinforcementFloor, 1);
        // The reinforcements tab requires one reinforcement floor and stays visible even when that
        // is unmet.
        port.hideIfFailedRequirement = false;
        ui.uiTabs = tabs;
    }

    static UITower Tower()
    {
        TowerManager tower = game.towerManager;
        // Pressing back on the tower screen is set to close the game.
        UITower towerUI = Ui<UITower>("Tower", uiRoot, UIID.UITower, OnBackButtonPress.CloseGame);
        towerUI.allowInterruption = true;
        towerUI.floorNumber = Add<Text>("FloorNumber", towerUI.mainPanel);
        // No template panel, laid out horizontally.
        towerUI.shopHolder = ShopHolder(towerUI.mainPanel, null, true);
        // The order is Up, Top, Down, Bottom. Up and Down move one floor with +1 and -1; Top and
        // Bottom jump with true and false.
        towerUI.movementButtons = new GameButton[] {
            GameBtn("Up", towerUI.mainPanel, () => tower.ChangeActiveFloor(1)),
            GameBtn("Top", towerUI.mainPanel, () => tower.JumpToFloor(true)),
            GameBtn("Down", towerUI.mainPanel, () => tower.ChangeActiveFloor(-1)),
            GameBtn("Bottom", towerUI.mainPanel, () => tower.JumpToFloor(false)) };
        for (int i = 0; i < 4; i++)
        {
            // All four movement buttons stay visible even when their requirement fails.
            towerUI.movementButtons[i].hideIfFailedRequirement = false;
        }
        Btn("Tap", towerUI.mainPanel, tower.PressTapButton);

        UIPromotional promotions = Add<UIPromotional>("Promotions", towerUI.mainPanel);
        // Three promotional panels for daily rewards, the wheel and the gem shop, each tied to its
        // manager.
        promotions.panels = new PromotionalPanel[] { Promo("Daily", UIID.UIDailyRewards, game.dailyRewardManager, promotions.transform), Promo("Wheel", UIID.UIWheelOfFortune, game.fortuneWheelManager, promotions.transform), Promo("Shop", UIID.UIGemShop, game.iapManager, promotions.transform) };
        // includeInactive is true because the whole hierarchy is still inactive during Build;
        // without it the search would skip every child. It finds the open button on the shop
        // promotion.
        promotions.promotionalIAPButton = promotions.panels[2].GetComponentInChildren<GameButton>(true);
        towerUI.promotionalUI = promotions;
        return towerUI;
    }

    static PromotionalPanel Promo(string name, UIID open, Manager manager, Transform parent)
    {
        // Fill runs before OpenBtn, so only text, image and animator children come from Fill, and
        // the open button is added afterwards.
        PromotionalPanel promo = Fill(Add<PromotionalPanel>(name + "Promotion", parent));
        promo.manager = manager;
        OpenBtn(name + "Promo", promo.transform, open);
        return promo;
    }

    static UICombat CombatUI()
    {
        UICombat combat = Ui<UICombat>("Combat", uiRoot, UIID.UICombat, OnBackButtonPress.CloseGame);
        combat.allowInterruption = true;
        // Set before Fill, so Fill leaves it and does not point it at the combat object's own
        // transform.
        combat.rectTransform = combat.mainPanel.GetComponent<RectTransform>();
        combat.pinataProgressBar = Bar("PinataHealth", combat.mainPanel);
        // A bare Requirement on the combat screen's GameObject.
        combat.requirement = combat.gameObject.AddComponent<Requirement>();
        // Each spell button sits in a slot that stays active, so the slot's requirement check runs
        // again whenever the combat floor opens and shows a spell learned meanwhile.
        for (int i = 0; i < 3; i++)
        {
            SpellEntity spell = game.combatManager.activeSpells[i];
            SpellButton button = Add<SpellButton>("SpellSlot" + (i + 1), combat.mainPanel);
            // Each slot's Button calls the SpellButton's OnPress. spellNumber ties the slot to
            // activeSpells at the same index.
            button.mainButton = Btn("Spell" + (i + 1), button.transform, button.OnPress);
            button.rectTransform = button.mainButton.GetComponent<RectTransform>();
            button.spellNumber = i;
            button.requirement = Needs(button.gameObject, spell, 1);
            SpellDisplay cooldown = Display<SpellDisplay>("Cooldown", button.mainButton.transform);
            // The cooldown display tracks the spell's cooldown currency, such as Spell1Time for
            // slot 1.
            cooldown.currencyID = spell.currencyID;
            cooldown.mainButton = button.mainButton;
        }
        Transform stats = Obj("Stage", combat.mainPanel).transform;
        combat.levelText = Add<Text>("Level", stats);
        combat.rewardAmount = Add<Text>("Reward", stats);
        // Remaining empty fields get children under mainPanel rather than the screen's own
        // transform.
        return Fill(combat, combat.mainPanel);
    }

    static UIReinforcements ReinforcementsUI()
    {
        UIReinforcements port = Ui<UIReinforcements>("Reinforcements", uiRoot, UIID.UIReinforcements, OnBackButtonPress.CloseGame);
        port.allowInterruption = true;
        port.arrivingText = Add<Text>("Status", port.mainPanel);
        ReinforcementDisplay timer = Add<ReinforcementDisplay>("Timer", port.mainPanel);
        timer.progressBar = Bar("Progress", timer.transform);
        timer.timeLeft = Add<Text>("TimeLeft", timer.transform);
        // The claim button calls the tower manager's ship-reward method directly.
        port.claimButton = Btn("Claim", port.mainPanel, game.towerManager.AttemptToGiveShipReward).transform;
        port.removedAds = Label("AdNotice", port.mainPanel, "Watch an advert to claim the cargo.").transform;
        return port;
    }

    static UIConfirmation Confirmation()
    {
        UIConfirmation confirm = Ui<UIConfirmation>("Confirmation", uiRoot, UIID.UIConfirmation, OnBackButtonPress.Nothing);
        // The confirmation screen is not returnable, and its back button does nothing.
        confirm.returnable = false;
        confirm.holder = Obj("Holder", confirm.mainPanel).GetComponent<RectTransform>();
        // Confirm, Deny and More are GameButtons that call the screen's own press methods after
        // their OnPress.
        confirm.confirmButton = GameBtn("Confirm", confirm.mainPanel, confirm.PressConfirmButton);
        confirm.confirmText = Add<Text>("Label", confirm.confirmButton.transform);
        confirm.denyButton = GameBtn("Deny", confirm.mainPanel, confirm.PressDenyButton);
        confirm.moreButton = GameBtn("More", confirm.mainPanel, confirm.PressMoreButton);
        confirm.currencyDisplay = Costs("Cost", confirm.mainPanel);
        confirm.instructionHolder = Obj("Instruction", confirm.mainPanel).transform;
        confirm.instructionText = Add<Text>("Text", confirm.instructionHolder);
        // Sixteen panels, one per ConfirmID. The first nine, from None to ApocalypseDouble, are
        // purchase panels with confirm and deny. The rest are information, reward, bundle, rate
        // and restart panels.
        confirm.confirmPanels = new UIConfirmPanel[] {
            Confirm<UIConfirmPanel>(ConfirmID.None, ConfirmButtonsToShow.ConfirmDeny, true, "Upgrade?"),
            Confirm<UIConfirmPanel>(ConfirmID.BuildFloor, ConfirmButtonsToShow.ConfirmDeny, true, "Build?"),
            Confirm<UIConfirmPanel>(ConfirmID.UpgradeResearch, ConfirmButtonsToShow.ConfirmDeny, true, "Research?"),
            Confirm<UIConfirmPanel>(ConfirmID.UpgradeResearchFloor, ConfirmButtonsToShow.ConfirmDeny, true, "Upgrade?"),
            Confirm<UIConfirmCurrencyProducerPanel>(ConfirmID.UpgradeCurrencyFloor, ConfirmButtonsToShow.ConfirmDeny, true, "Upgrade?"),
            Confirm<UIConfirmCreatureProducerPanel>(ConfirmID.UpgradeCreatureFloor, ConfirmButtonsToShow.ConfirmDeny, true, "Upgrade?"),
            Confirm<UIConfirmUpgradeCreaturePanel>(ConfirmID.UpgradeUnit, ConfirmButtonsToShow.ConfirmDeny, true, "Upgrade?"),
            Confirm<UIConfirmUpgradeDropPanel>(ConfirmID.UpgradeDrop, ConfirmButtonsToShow.ConfirmDeny, true, "Upgrade?"),
            Confirm<UIConfirmPanel>(ConfirmID.ApocalypseDouble, ConfirmButtonsToShow.ConfirmDeny, true, "Double the souls?"),
            Confirm<UIConfirmPanel>(ConfirmID.NotEnoughCurrency, ConfirmButtonsToShow.Confirm, false, "Not enough!"),
            Confirm<UIConfirmPanel>(ConfirmID.CurrencyInformation, ConfirmButtonsToShow.Confirm, false, ""),
            Confirm<UIConfirmRewardPanel>(ConfirmID.GrantedReward, ConfirmButtonsToShow.Confirm, false, "You got"),
            Confirm<UIConfirmPurchaseBundle>(ConfirmID.PurchaseBundle, ConfirmButtonsToShow.Confirm, false, "Thank you!"),
            Confirm<UIConfirmRatePanel>(ConfirmID.Rate, ConfirmButtonsToShow.ConfirmDeny, false, "Enjoying the game? Please rate it."),
            Confirm<UIConfirmRestartPanel>(ConfirmID.Restart1, ConfirmButtonsToShow.ConfirmDeny, false, "Restart the game?"),
            Confirm<UIConfirmRestartPanel>(ConfirmID.Restart2, ConfirmButtonsToShow.ConfirmDeny, false, "Are you sure? Everything will be lost.") };
        ui.confirmUI = confirm;
        return confirm;
    }

    static T Confirm<T>(ConfirmID confirmID, ConfirmButtonsToShow buttons, bool isPurchasePanel, string instruction) where T : UIConfirmPanel
    {
        // Named from the enum, so ConfirmID.BuildFloor gives "BuildFloorPanel". It is kept under
        // templates.
        T panel = Panel<T>(confirmID + "Panel", templates);
        panel.confirmID = confirmID;
        panel.buttonsToShow = buttons;
        panel.isPurchasePanel = isPurchasePanel;
        panel.instructionText = instruction;
        panel.returnToPreviousUI = true;
        // For the reward panel the second skip name is the empty string, which matches no field.
        // So only levelText is skipped, and currencyText gets a child; every other panel skips
        // both.
        Fill(panel, "levelText", typeof(T) == typeof(UIConfirmRewardPanel) ? "" : "currencyText");
        UIConfirmUpgradeCreaturePanel creature = panel as UIConfirmUpgradeCreaturePanel;
        if (creature != null)
        {
            // levelText was skipped by Fill above, so the creature upgrade panel adds its own
            // here.
            creature.levelText = Add<Text>("levelText", panel.transform);
            creature.dropBundleDisplay = Drops("Drops", panel.transform);
            creature.costBundleDisplay = Costs("SpawnCost", panel.transform);
        }
        UIConfirmUpgradeDropPanel drop = panel as UIConfirmUpgradeDropPanel;
        if (drop != null)
        {
            // Fill creates no bundle displays, so both upgrade panels get theirs here.
            drop.dropBundleDisplay = Drops("Drops", panel.transform);
            drop.costBundleDisplay = Costs("SpawnCost", panel.transform);
        }
        return panel;
    }

    static UIOffline Offline()
    {
        OfflineManager offline = game.offlineManager;
        // The earned-currency template skips levelText and becomes the offline shop holder's
        // template.
        UIOfflineCurrencyPanel earned = Fill(Panel<UIOfflineCurrencyPanel>("OfflineCurrencyPanel", templates), "levelText");
        UIOffline offlineUI = Ui<UIOffline>("Offline", uiRoot, UIID.UIOffline, OnBackButtonPress.ClosePanel);
        offlineUI.returnable = false;
        offlineUI.shopHolder = ShopHolder(offlineUI.mainPanel, earned, false);
        offlineUI.offlinePanel = Label("WhileAway", offlineUI.mainPanel, "While you were away").transform;
        offlineUI.timeWarpPanel = Label("TimeWarp", offlineUI.mainPanel, "Time warp!").transform;
        offline.doubleOfflineReward = Entity<OfflineBoostReward>(EntityID.DoubleOfflineRewards, offline.transform);
        offline.doubleOfflineReward.isAdReward = true;
        // The double button calls the ad reward's purchase method directly.
        offlineUI.offlineDoubleButton = Btn("Double", offlineUI.mainPanel, offline.doubleOfflineReward.PurchaseOrUnlockEntity);
        // Two passes put children under different parents. The first fills every empty field under
        // offlinePanel except offlineDoubleText. The second then finds only offlineDoubleText
        // still empty and creates it under mainPanel.
        Fill(offlineUI, offlineUI.offlinePanel, "offlineDoubleText");
        offline.uiOffline = Fill(offlineUI, offlineUI.mainPanel);
        return offlineUI;
    }

    static UIOptions Options()
    {
        SoundManager sound = game.soundManager;
        UIOptions options = Ui<UIOptions>("Options", uiRoot, UIID.UIOptions, OnBackButtonPress.ClosePanel);
        options.soundButton = GameBtn("Sound", options.mainPanel, sound.ToggleSound);
        options.musicButton = GameBtn("Music", options.mainPanel, sound.ToggleMusic);
        options.restorePurchases = GameBtn("Restore", options.mainPanel, game.iapManager.RestorePurchases);
        options.versionNumber = Add<Text>("Version", options.mainPanel);
        options.topBar = Obj("Buttons", options.mainPanel).GetComponent<RectTransform>();
        // ConfirmBtn needs a UIPanel, so a bare one named Restart is made to host the restart
        // button. It is built with Add, so it gets no panel spacing.
        ConfirmBtn("Restart", Add<UIPanel>("Restart", options.mainPanel), ConfirmID.Restart1);
        return options;
    }

    static UIWheelOfFortune Wheel()
    {
        FortuneWheelManager wheel = game.fortuneWheelManager;
        UIWheelOfFortune wheelUI = Ui<UIWheelOfFortune>("Wheel", uiRoot, UIID.UIWheelOfFortune, OnBackButtonPress.ClosePanel);
        // A spin costs one gamble token. The same CurrencyRequirement is shared by the manager and
        // the wheel screen.
        wheel.requirement = Price<CurrencyRequirement>(wheel.gameObject, CurrencyID.GambleToken, 1);
        wheelUI.requirement = (CurrencyRequirement)wheel.requirement;
        wheelUI.costBundleDisplay = Bundle<CostBundleDisplay, CostDisplay>("Cost", wheelUI.mainPanel, 1);
        wheelUI.spinButton = GameBtn("Spin", wheelUI.mainPanel, wheel.TurnWheelButtonClick);
        wheel.Circle = Obj("Circle", wheelUI.mainPanel);
        // One ease-in-out curve from (0, 0) to (1, 1).
        wheel.animationCurves = new AnimationCurve[] { AnimationCurve.EaseInOut(0, 0, 1, 1) };
        // Each row is currency, amount and probability. The probabilities add up to 100: 30 + 30 +
        // 15 + 10 + 10 + 5. Amounts and probabilities are int literals, which the (int) unboxing
        // below requires; a value written as 5.0 would throw InvalidCastException there.
        object[,] sectors = { { CurrencyID.Gems, 5, 30 }, { CurrencyID.DarkEnergy, 50, 30 }, { CurrencyID.GambleToken, 1, 15 }, { CurrencyID.Gems, 20, 10 }, { CurrencyID.DarkEnergy, 200, 10 }, { CurrencyID.Souls, 5, 5 } };
        wheel.Sectors = new FortuneWheelSector[sectors.GetLength(0)];
        for (int i = 0; i < wheel.Sectors.Length; i++)
        {
            FortuneWheelSector sector = new FortuneWheelSector();
            // Sector displays sit under the circle and come from Display, so each one's info
            // button is added afterwards.
            sector.currencyDisplay = Display<CurrencyDisplay>("Sector" + (i + 1), wheel.Circle.transform);
            sector.currencyDisplay.currencyButton = GameBtn<ConfirmButton>("Info", sector.currencyDisplay.transform);
            sector.currencyDisplay.currencyButton.confirmID = ConfirmID.CurrencyInformation;
            sector.currencyDisplay.currencyButton.currencyDisplay = sector.currencyDisplay;
            // The reward is a child of the sector's display and shows the granted-reward
            // confirmation.
            sector.SlotReward = Add<SlotRewardEntity>("Reward", sector.currencyDisplay.transform);
            sector.SlotReward.currencyID = (CurrencyID)sectors[i, 0];
            sector.SlotReward.currencyAmount = (int)sectors[i, 1];
            sector.SlotReward.Probability = (int)sectors[i, 2];
            sector.SlotReward.confirmID = ConfirmID.GrantedReward;
            wheel.Sectors[i] = sector;
        }
        return wheelUI;
    }

    static UIAdvert Advert()
    {
        UIAdvert advert = Ui<UIAdvert>("Advert", uiRoot, UIID.UIAdvert, OnBackButtonPress.ClosePanel);
        advert.productionBoostReward = productionBoost;
        // Three tiers, each with a background image and two labels beneath it, stored at the same
        // index in the three arrays.
        advert.backgroundSprites = new Image[3];
        advert.checks = new Transform[3];
        advert.arrows = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            advert.backgroundSprites[i] = Add<Image>("Tier" + (i + 1), advert.mainPanel);
            advert.checks[i] = Label("Check", advert.backgroundSprites[i].transform, "Boost " + (i + 1) + " active").transform;
            advert.arrows[i] = Label("Next", advert.backgroundSprites[i].transform, "Next: boost " + (i + 1)).transform;
        }
        Owned(CurrencyID.ProductionBoost, advert.mainPanel).doNotCreateButton = true;
        // The Watch button buys or unlocks the production boost reward.
        PurchaseButton watch = GameBtn<PurchaseButton>("Watch", advert.mainPanel);
        watch.gameEntity = productionBoost;
        advert.removedAds = Label("AdNotice", advert.mainPanel, "Watch an advert to boost production.").transform;
        return Fill(advert, advert.mainPanel);
    }

    static UIDailyRewards Daily()
    {
        UIDailyRewardPanel day = Panel<UIDailyRewardPanel>("DailyRewardPanel", templates);
        day.distanceBetweenPanelsX = 200;
        // The claim button calls the day panel's own OnPress.
        day.mainButton = Btn("Claim", day.transform, day.OnPress);
        day.claimed = Label("Claimed", day.transform, "Claimed").transform;
        day.constantPulse = day.gameObject.AddComponent<Animator>();
        UIDailyRewards daily = Ui<UIDailyRewards>("DailyRewards", uiRoot, UIID.UIDailyRewards, OnBackButtonPress.ClosePanel);
        // The day template is filled here, just before becoming the shop holder's template.
        daily.shopHolder = ShopHolder(daily.mainPanel, Fill(day), false);
        daily.dayNumber = Add<Text>("Day", daily.mainPanel);
        return daily;
    }

    static UIAchievements AchievementsUI()
    {
        UIAchievementPanel panel = Panel<UIAchievementPanel>("AchievementPanel", templates);
        panel.distanceBetweenPanelsX = 1000;
        panel.mainButton = Btn("Claim", panel.transform, panel.OnPress);
        panel.dropDisplay = Bundle<DropBundleDisplay, DropDisplay>("Reward", panel.transform, 1);
        // Bundle turned showNextAmount on for this DropBundleDisplay; the achievement reward's
        // single slot switches it off.
        panel.dropDisplay.currencyDisplays[0].showNextAmount = false;
        panel.progressBar = Bar("Progress", panel.transform);
        panel.starSpriteHolder = Obj("Stars", panel.transform).GetComponent<RectTransform>();
        panel.starSprites = new Image[] { Add<Image>("Star1", panel.starSpriteHolder), Add<Image>("Star2", panel.starSpriteHolder), Add<Image>("Star3", panel.starSpriteHolder) };
        UIAchievements achievements = Ui<UIAchievements>("Achievements", uiRoot, UIID.UIAchievements, OnBackButtonPress.ClosePanel);
        achievements.manager = game.achievementManager;
        // The achievement panel template skips levelText and currencyText.
        achievements.shopHolder = ShopHolder(achievements.mainPanel, Fill(panel, "levelText", "currencyText"), false);
        achievements.achievementComplete = Add<Text>("Complete", achievements.mainPanel);
        return achievements;
    }

    static UISelection Inventory()
    {
        UIPanel owned = Panel<UIPanel>("InventoryPanel", templates);
        owned.mainName = Add<Text>("Name", owned.transform);
        // The inventory panel's amount goes into currencyText, so Fill skips only levelText.
        owned.currencyText = Add<Text>("Amount", owned.transform);
        UISelection inventory = Ui<UISelection>("Inventory", uiRoot, UIID.UIInventory, OnBackButtonPress.ClosePanel);
        inventory.manager = game.currencyManager;
        inventory.shopHolder = ShopHolder(inventory.mainPanel, Fill(owned, "levelText"), false);
        string[] categories = { "All", "Misc", "Creatures", "Buildings" };
        for (int i = 0; i < categories.Length; i++)
        {
            // One tab per category, with slotNumber 0 to 3 in the order All, Misc, Creatures,
            // Buildings.
            GameBtn<ChangeSlotButton>(categories[i], inventory.mainPanel).slotNumber = i;
        }
        return inventory;
    }

    static UIPanelHolder SoulShop()
    {
        UIPanelHolder shop = Ui<UIPanelHolder>("SoulShop", uiRoot, UIID.UISoulShop, OnBackButtonPress.ClosePanel);
        BonusHolder[] chants = game.bonusManager.chantHolders;
        List<UIPanel> panels = new List<UIPanel>();
        // Each chant holder yields two panels: the chant itself, and a nested Learn panel for the
        // holder's first bonus. So two chant holders give four panels.
        for (int i = 0; i < chants.Length; i++)
        {
            UIChantPanel chant = Panel<UIChantPanel>("Chant" + (i + 1), shop.mainPanel);
            chant.activeGameEntity = chants[i];
            panels.Add(Fill(chant, "levelText", "currencyText"));
            UIPanel level = Panel<UIPanel>("Learn", chant.transform);
            level.activeGameEntity = chants[i].bonus[0];
            level.currencyDisplay = Costs("Cost", level.transform);
            ConfirmBtn("Learn", level, ConfirmID.UpgradeResearch);
            // The Learn panel skips only currencyText, so it gets a levelText child.
            panels.Add(Fill(level, "currencyText"));
        }
        shop.allPanels = panels.ToArray();
        return shop;
    }

    static UIApocalypse Apocalypse()
    {
        ApocalypseManager apocalypse = game.apocalypseManager;
        UIApocalypse apocalypseUI = Ui<UIApocalypse>("Apocalypse", uiRoot, UIID.UIApocalypse, OnBackButtonPress.ClosePanel);
        apocalypseUI.tutorialID = TutorialID.TutorialApocalypse;
        apocalypseUI.brokenTower = Blank("BrokenTower");
        apocalypseUI.fixedTower = Blank("FixedTower");
        Transform panel = apocalypseUI.mainPanel;
        apocalypseUI.countdownText = Add<Text>("Countdown", panel);

        UIApocalypseStartPanel start = Panel<UIApocalypseStartPanel>("StartPanel", panel);
        // The start panel holds one idol panel per lair and targets the double-apocalypse
        // research.
        start.idlePanels = new UIPanel[] { Idol(lair1, start.transform), Idol(lair2, start.transform) };
        start.activeGameEntity = doubleApocalypse;
        start.doubleSoulsButton = ConfirmBtn("DoubleSouls", start, ConfirmID.ApocalypseDouble);
        start.doubled = Label("Doubled", start.transform, "Souls doubled").transform;
        Btn("StartApocalypse", start.transform, apocalypse.StartApocalypse);
        // secondaryText is also skipped on the start panel, so it stays null.
        apocalypseUI.startPanel = Fill(start, "levelText", "currencyText", "secondaryText");

        UIPanel run = Panel<UIPanel>("ApocalypsePanel", panel);
        apocalypseUI.basedamageMultiplierText = Add<Text>("TimeMultiplier", run.transform);
        apocalypseUI.tapdamageMultiplierText = Add<Text>("TapMultiplier", run.transform);
        apocalypseUI.totaldamageMultiplierText = Add<Text>("TotalMultiplier", run.transform);
        apocalypseUI.allDamageDoneText = Add<Text>("Damage", run.transform);
        Btn("TapTower", run.transform, apocalypse.PressTapButton);
        // Stored as the apocalypse screen's running panel, with damage texts and a tap button
        // bound to the manager.
        apocalypseUI.apocalypsePanel = run;

        UIPanel complete = Panel<UIPanel>("CompletePanel", panel);
        apocalypseUI.savedDamageDone = Add<Text>("TotalDamage", complete.transform);
        apocalypseUI.savedTotalSouls = Add<Text>("TotalSouls", complete.transform);
        // Continue shows the apocalypse screen's cutscene.
        Btn("Continue", complete.transform, apocalypseUI.ShowCutscene);
        apocalypseUI.apocalypseComplete = complete;

        UIPanel world = Panel<UIPanel>("World", panel);
        apocalypseUI.tower = Add<Image>("Tower", world.transform);
        apocalypseUI.towerAnimator = apocalypseUI.tower.gameObject.AddComponent<Animator>();
        apocalypseUI.towerExplosion = Add<Animator>("TowerExplosion", world.transform);
        apocalypseUI.globe = Add<Image>("Globe", world.transform);
        apocalypseUI.explosionAnimators = new Animator[] { Add<Animator>("Explosion1", world.transform), Add<Animator>("Explosion2", world.transform) };
        // One spoke per lair, shown on the world panel.
        apocalypseUI.allSpokes = new UIIdleSpokePanel[] { Spoke(lair1, world.transform), Spoke(lair2, world.transform) };
        apocalypseUI.world = world;

        UIApocalypseCutscene cutscene = Panel<UIApocalypseCutscene>("Cutscene", panel);
        cutscene.heroes = new Transform[] { Obj("Hero1", cutscene.transform).transform, Obj("Hero2", cutscene.transform).transform, Obj("Hero3", cutscene.transform).transform };
        // The third hero alone gets an Animator, and the first hero carries the speech bubble.
        cutscene.hero3 = cutscene.heroes[2].gameObject.AddComponent<Animator>();
        cutscene.bubble = Bubble("Bubble", cutscene.heroes[0]);
        // The reset button calls the GameManager's reset.
        cutscene.resetButton = Btn("Reset", cutscene.transform, game.ResetGame).transform;
        cutscene.randomChatCharacter = new int[] { 0, 1, 2 };
        cutscene.randomChatString = new string[] { "So, what now?", "Can we go home?", "Back to the tower, m'dears." };
        apocalypseUI.cutscene = Fill(cutscene);
        return apocalypseUI;
    }

    static IdolPanel Idol(FloorIdleLairEntity lair, Transform parent)
    {
        // Named after the lair's entity ID enum name.
        IdolPanel idol = Panel<IdolPanel>(lair.entityID.ToString(), parent);
        idol.idleLair = lair;
        return Fill(idol);
    }

    static UIIdleSpokePanel Spoke(FloorIdleLairEntity lair, Transform parent)
    {
        UIIdleSpokePanel spoke = Add<UIIdleSpokePanel>(lair.entityID + "Spoke", parent);
        spoke.idleFloorEntity = lair;
        spoke.idleImage = spoke.gameObject.AddComponent<Image>();
        spoke.idleAnimator = spoke.gameObject.AddComponent<Animator>();
        // timeLeftHolder is assigned inside the call, so the Timer child exists before TimeLeft is
        // added under it.
        spoke.timeLeft = Add<Text>("TimeLeft", spoke.timeLeftHolder = Obj("Timer", spoke.transform).transform);
        spoke.damageText = Add<Text>("Damage", spoke.transform);
        spoke.damageTextAnimator = spoke.damageText.gameObject.AddComponent<Animator>();
        return spoke;
    }

    // ---------------------------------------------------------------- in-app purchases

    static T Item<T>(string saveString, string inAppid, ProductType productType, string entityName, ConfirmID confirmID, params GameEntity[] rewards) where T : IAPItem
    {
        // The GameObject name and the save string are the same value.
        T item = Add<T>(saveString, game.iapManager.transform);
        item.saveString = saveString;
        item.inAppid = inAppid;
        item.productType = productType;
        item.entityName = entityName;
        item.promotionalText = string.Empty;
        item.showIAPConfirm = confirmID;
        item.rewards = rewards;
        return item;
    }

    static RewardCurrencyEntity CurrencyReward(string name, CurrencyID currencyID, double amount, Transform parent)
    {
        RewardCurrencyEntity reward = Add<RewardCurrencyEntity>(name, parent);
        reward.currencyID = currencyID;
        reward.currencyAmount = amount;
        // Every currency reward made here is marked as coming from the confirm panel.
        reward.fromConfirmPanel = true;
        return reward;
    }

    static RewardGameEntity FloorReward(FloorEntity floor, Transform parent)
    {
        // Named from the floor's entity ID enum plus "Reward".
        RewardGameEntity reward = Add<RewardGameEntity>(floor.entityID + "Reward", parent);
        reward.gameEntity = floor;
        return reward;
    }

    static UIPageHolder Shop()
    {
        IAPManager iap = game.iapManager;
        // All IAP reward objects are gathered under one Rewards child of the IAP manager.
        Transform rewards = Obj("Rewards", iap.transform).transform;
        IAPItem gems = Item<IAPItem>("GemPack", "gems_100", ProductType.Consumable, "Pile of Gems", ConfirmID.GrantedReward, CurrencyReward("Gems100", CurrencyID.Gems, 100, rewards));
        gems.entityDesc = "100 gems.";
        // The super generator bundle grants the super generator floor, the remove-ads research and
        // 200 gems. Its boost items list only the floor.
        iap.superGeneratorBundle = Item<IAPBoostItem>("SuperGeneratorBundle", "bundle_super_generator", ProductType.NonConsumable, "Super Generator Bundle", ConfirmID.PurchaseBundle, FloorReward(superGeneratorFloor, rewards), removeAds, CurrencyReward("Gems200", CurrencyID.Gems, 200, rewards));
        iap.superGeneratorBundle.entityDesc = "The super generator floor, no more adverts and 200 gems.";
        ((IAPBoostItem)iap.superGeneratorBundle).boostItems = new GameEntity[] { superGeneratorFloor };
        // The tesla bundle grants the tesla floor and the auto-cast research. Its boost items list
        // only auto-cast.
        iap.teslaBundle = Item<IAPBoostItem>("TeslaBundle", "bundle_tesla", ProductType.NonConsumable, "Tesla Bundle", ConfirmID.PurchaseBundle, FloorReward(teslaFloor, rewards), autoCast);
        iap.teslaBundle.entityDesc = "The tesla tower and a dark punch that casts itself.";
        ((IAPBoostItem)iap.teslaBundle).boostItems = new GameEntity[] { autoCast };
        iap.iapItems = new IAPItem[] { gems, iap.superGeneratorBundle, iap.teslaBundle };
        // A bare EntityRequirement; no entries are set on it here.
        iap.shopRequirement = iap.gameObject.AddComponent<EntityRequirement>();

        UIPageHolder shop = Ui<UIPageHolder>("GemShop", uiRoot, UIID.UIGemShop, OnBackButtonPress.ClosePanel);
        UIPanel header = Fill(Panel<UIPanel>("HeaderPanel", templates));
        UIIAPPanel itemPanel = Panel<UIIAPPanel>("ItemPanel", templates);
        itemPanel.mainButton = Btn("Buy", itemPanel.transform, itemPanel.OnPress);
        itemPanel.alreadyBought = Label("Bought", itemPanel.transform, "Already bought").transform;
        Fill(itemPanel, "levelText");
        // Three pages: Gems with one item, Bundles with two, and Skins with one. The first two
        // share the item panel; Skins uses its own panel.
        shop.pages = new UIClass[] { Page("Gems", shop, header, itemPanel, gems), Page("Bundles", shop, header, itemPanel, iap.superGeneratorBundle, iap.teslaBundle), Page("Skins", shop, header, SkinPanel(), Skin(EntityID.Creature1A_skin, "Warpaint Grunt", "War paint for the orc grunt.", 20, rewards)) };
        shop.buttons = new GameButton[shop.pages.Length];
        for (int i = 0; i < shop.pages.Length; i++)
        {
            // A copy for the lambda. Without it, every tab would capture the shared loop variable,
            // which is 3 once the loop ends, and all three would select page 3.
            int page = i;
            shop.buttons[i] = GameBtn(shop.pages[i].name + "Tab", shop.mainPanel, () => { shop.SetPageNumber(page); shop.UpdatePanel(); });
        }
        return shop;
    }

    /// <summary>
    /// A creature skin sold for gems: the shop lists the reward that wraps it.
    /// </summary>
    static RewardGameEntity Skin(EntityID skinID, string entityName, string entityDesc, double gems, Transform parent)
    {
        CreatureSkinEntity skin = Entity<CreatureSkinEntity>(skinID, parent);
        skin.entityName = entityName;
        RewardGameEntity reward = Add<RewardGameEntity>(skinID + "Reward", parent);
        reward.gameEntity = skin;
        reward.entityName = entityName;
        reward.entityDesc = entityDesc;
        // The price is 20 gems and sits on the reward. Its linkedEntity is then set to the skin,
        // not the reward.
        reward.purchaseRequirement = Price<PurchaseRequirement>(reward.gameObject, CurrencyID.Gems, gems);
        reward.purchaseRequirement.linkedEntity = skin;
        return reward;
    }

    static UIBuySkinPanel SkinPanel()
    {
        UIBuySkinPanel panel = Panel<UIBuySkinPanel>("SkinPanel", templates);
        panel.mainButton = Btn("Buy", panel.transform, panel.OnPress);
        panel.currencyDisplay = Costs("Cost", panel.transform);
        // The equip button calls the panel's equip method after its own OnPress, and its label
        // shows the state text.
        panel.equipButton = GameBtn("Equip", panel.transform, panel.PressEquipButton);
        panel.equipText = Add<Text>("State", panel.equipButton.transform);
        return Fill(panel, "levelText", "currencyText");
    }

    static UIPanelListHolder Page(string name, UIPageHolder shop, UIPanel header, UIPanel itemPanel, params GameEntity[] items)
    {
        UIPanelListHolder page = Add<UIPanelListHolder>(name, shop.mainPanel);
        page.mainPanel = page.transform;
        page.scrollRect = page.gameObject.AddComponent<ScrollRect>();
        page.contentHolder = Obj("Content", page.transform).GetComponent<RectTransform>();
        // Panels go straight into the scroll content.
        page.panelHolder = page.contentHolder;
        UIPanelList list = Add<UIPanelList>("List", page.contentHolder);
        list.holder = list.GetComponent<RectTransform>();
        list.headerText = name;
        list.headerPanel = header;
        list.allEntities = items;
        list.allPanels = new UIPanel[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // Each entity gets its own copy of the shared item panel, named after the entity. The
            // gem pack, for example, gives "GemPackPanel".
            list.allPanels[i] = UnityEngine.Object.Instantiate(itemPanel);
            list.allPanels[i].name = items[i].name + "Panel";
            // The copies are moved under the inactive templates, so they do not run while they sit
            // there.
            list.allPanels[i].transform.SetParent(templates);
        }
        page.allPanelLists = new UIPanelList[] { list };
        return page;
    }
}
