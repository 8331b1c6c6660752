using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds every manager and drives the game clock. Awake publishes the static instance, and Start
/// initializes the managers and then starts the loop.
/// </summary>
public class GameManager : Manager
{
    public string versionNumber;

    // Static reference if imported immediately
    public static GameManager gameManager;
    public CurrencyManager currencyManager;
    public SaveManager saveManager;
    public CombatManager combatManager;
    public UIManager uiManager;
    public BonusManager bonusManager;
    public CameraManager cameraManager;
    public FortuneWheelManager fortuneWheelManager;
    public AchievementManager achievementManager;
    public TowerManager towerManager;
    public ImportManager importManager;
    public CompleteProject.IAPManager iapManager;
    public RateManager rateManager;
    public AdvertManager advertManager;
    public DailyRewardManager dailyRewardManager;
    public OfflineManager offlineManager;
    public SoundManager soundManager;
    public ApocalypseManager apocalypseManager;
    public ConversationManager conversationManager;
    public TutorialManager tutorialManager;

    bool initialized;
    bool resetting;

    public string GetVersionNumber()
    {
        return versionNumber;
    }

    void Awake()
    {
        // Set in Awake so the static reference exists before any Start runs, this one's Initialize
        // included.
        gameManager = this;

    }

    // Use this for initialization
    void Start()
    {
        // Initialize must finish before the loop starts, because the first pass already calls
        // per-second and per-tick actions on the managers.
        Initialize();
        StartCoroutine(CoreIEnumerator());
    }

    public bool IsInitialized()
    {
        return initialized;
    }

    public void Restart()
    {
        // Deletes every PlayerPrefs key before the reload, so the reloaded scene starts with no
        // saved data at all.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    // Every single second
    IEnumerator CoreIEnumerator()
    {
        // Condense all here
        GetGameManager().ActionsPerSecond();
        // Per-second actions run once at the start of each pass, before that second's ticks.
        rateManager.ActionsPerSecond();
        advertManager.ActionsPerSecond();
        GetOfflineManager().ActionsPerSecond();

        // Call it every tick; 0.1f
        while (timeToNextSecond < 1)
        {
            // Ticks every 0.1 s until timeToNextSecond reaches 1; CurrencyManager decays by 0.1
            // per tick to match this interval.
            GetCurrencyManager().ActionsPerTick();

            yield return new WaitForSeconds(0.1f);
            timeToNextSecond += 0.1f;
        }
        // Cleared before the next pass starts, since the new coroutine reads the same field.
        timeToNextSecond = 0;

        // Each pass starts a fresh coroutine and then ends, so only one loop is running at a time.
        StartCoroutine(CoreIEnumerator());
    }

    /// <summary>
    /// Counts tick time within the current second and is shared by successive CoreIEnumerator
    /// passes.
    /// </summary>
    float timeToNextSecond = 0;

    // Reset the dungeon manager
    public void ResetGame()
    {
        // Bug fixing
        if (resetting == false)
        {
            // Set before the resets and never cleared here, so repeated calls before the scene
            // reloads do nothing.
            resetting = true;
            // Each manager resets its own state before the scene reload. CurrencyManager's reset
            // also grants one Prestige.
            GetApocalypseManager().ResetManager();
            GetCurrencyManager().ResetManager();
            GetTowerManager().ResetManager();
            GetBonusManager().ResetManager();
            GetCombatManager().ResetManager();
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void OneTimeSetup()
    {
        // A stored 0 means the setup has not run on this save yet.
        if (GetSaveManager().GetSaveInt("OneTimeSetup") == 0)
        {
            // The flag is saved before the cutscene plays, so quitting during the cutscene does
            // not bring it back on the next launch.
            GetSaveManager().SetSaveInt("OneTimeSetup", 1);
            GetTowerManager().FindActiveFloorEntityByID(EntityID.FloorGreatHall1).PlayCutscene();
        }
        // They already play it before so they don't have to redo it
        else
        {
            // Play tutorial initially
            PlayTutorial(TutorialID.TutorialInitial);
            // Play tutorial for apocalypse
            PlayTutorial(TutorialID.TutorialPostApocalypse);
        }
    }

    // Take full control over the ordering of when the classes initialize
    // All of their awakes and onEnables occur before this
    public void Initialize()
    {
        // Caps rendering at 60 frames per second.
        Application.targetFrameRate = 60;

        // Initialize first always
        cameraManager.InitializeManager();
        towerManager.InitializeManager();
        fortuneWheelManager.InitializeManager();
        currencyManager.InitializeManager();
        advertManager.InitializeManager();
        rateManager.InitializeManager();
        bonusManager.InitializeManager();
        combatManager.InitializeManager();
        apocalypseManager.InitializeManager();
        achievementManager.InitializeManager();
        uiManager.InitializeManager();
        soundManager.InitializeManager();
        tutorialManager.InitializeManager();

        // Runs after all the managers above, since it reads the save, looks up a floor through
        // TowerManager and may start tutorials.
        OneTimeSetup();
        
        // Set before the offline manager initializes, so anything it triggers sees IsInitialized()
        // return true.
        initialized = true;

        // Set up offline manager after
        offlineManager.InitializeManager();
    }

#region General Methods
    // Convert doubles directly into unity time for ease of use
    public string ConvertDoubleToTime(double doubleToConvert, bool showSeconds)
    {
        // Zero or negative durations show as "---" instead of an empty string.
        if (doubleToConvert <= 0)
        {
            return "---";
        }
        // First convert to seconds
        int totalSeconds = Mathf.CeilToInt((float)doubleToConvert);
        // Seconds are rounded up first. For example, 3661.2 becomes 3662 and prints "1h1m2s", or
        // "1h1m" without seconds.
        TimeSpan time = TimeSpan.FromSeconds(totalSeconds);

        string textTime = string.Empty;
        // Zero parts are left out, so 3600 prints "1h". With showSeconds false, anything under a
        // minute returns an empty string.
        if (time.Days > 0)
        {
            textTime = time.Days + "d";
        }
        if (time.Hours > 0)
        {
            textTime = textTime + time.Hours + "h";
        }

        if (time.Minutes > 0)
        {
            textTime = textTime + time.Minutes + "m";
        }

        if (showSeconds == true)
        {
            if (time.Seconds > 0)
            {
                textTime = textTime + time.Seconds + "s";
            }
        }
        return textTime;
    }
    #endregion
}

/// <summary>
/// In-App purchasing.
/// </summary>
namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.

    public class IAPManager : Manager, IStoreListener
    {
        //Reference Unity IAP
        private static IStoreController m_StoreController;
        /// <summary>
        /// Both store references are static, so they survive scene reloads and are shared by every
        /// IAPManager. Purchasing counts as ready only when both are set.
        /// </summary>
        private static IExtensionProvider m_StoreExtensionProvider;

        // To place all the different IAPS
        public IAPItem[] iapItems;

        // These have to be separated to show on the prestige shops
        public IAPItem superGeneratorBundle;
        public IAPItem teslaBundle;
        public EntityRequirement shopRequirement;

        // If promotional is shown
        public override bool ShowPromotionalButton()
        {
            // True if one of them is not purchased
            if (superGeneratorBundle.IsUnlocked() == false)
            {
                // Stays true until both bundles have been unlocked.
                return true;
            }
            if (teslaBundle.IsUnlocked() == false)
            {
                return true;
            }
            return false;
        }

        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Skips setup when an earlier scene load already initialized the store, since the
                // controller is static.
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            for (int i = 0; i < iapItems.Length; i++)
            {
                // Registers every item's product id with its type. Ids used later by BuyProductID
                // and matched in ProcessPurchase come from this list.
                builder.AddProduct(iapItems[i].inAppid, iapItems[i].productType);
            }

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        // Return the formatted price for the product id
        public string GetPrice(string productId)
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                // "N2" gives two decimals with group separators in the current culture. For
                // example, 1234.5 shows as "1,234.50" in an English culture.
                return product.metadata.localizedPrice.ToString("N2");
            }
            // An empty string is returned until the store has finished initializing.
            return string.Empty;
        }

        public void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                Debug.Log("RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        //  Unity IAP Callbacks 

        // Called when Unity IAP is ready to make purchases.
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");

            // Stored before the bundle checks, so IsInitialized() already holds while they run.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            // Set up the bundle initialize things
            // Only if Tower manager is initialized
            if (GetTowerManager() != null)
            {
                // Owned bundles whose floor is still locked get that floor unlocked here, so
                // bundle and floor stay in step after a reload.
                if (superGeneratorBundle.IsUnlocked() == true)
                {
                    if (GetTowerManager().FindFloorEntityByID(EntityID.FloorSuperGenerator1).IsUnlocked() == false)
                    {
                        GetTowerManager().FindFloorEntityByID(EntityID.FloorSuperGenerator1).PurchaseOrUnlockSuccessful();
                    }
                }
                if (teslaBundle.IsUnlocked() == true)
                {
                    if (GetTowerManager().FindFloorEntityByID(EntityID.FloorTesla1).IsUnlocked() == false)
                    {
                        GetTowerManager().FindFloorEntityByID(EntityID.FloorTesla1).PurchaseOrUnlockSuccessful();
                    }
                }
            }
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            for (int i = 0; i < iapItems.Length; i++)
            {
                // Give the item whose product id matches the purchase
                if (String.Equals(args.purchasedProduct.definition.id, iapItems[i].inAppid, StringComparison.Ordinal))
                {
                    // Every item whose id matches is granted. The comparison is ordinal, so ids
                    // are case-sensitive.
                    iapItems[i].PurchaseOrUnlockSuccessful();
                }
            }
            // Complete tells Unity IAP the purchase is handled, so it is not delivered to this
            // method again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(
                string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                    product.definition.storeSpecificId, failureReason));
        }
    }
}
