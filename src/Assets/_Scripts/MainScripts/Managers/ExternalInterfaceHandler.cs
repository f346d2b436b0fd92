/*
 * Routes the game's button requests to in-app purchases, the ads manager, sharing or console logs.
 * The singleton creates its own persistent GameObject on first access. Adding the component runs
 * Awake, which registers ten store products and starts Unity IAP initialization. Until
 * OnInitialized supplies the store controller, purchase requests and price lookups do nothing or
 * return an empty string. Each request overwrites the stored callback, state and data. When a
 * purchase is processed, OnReturn reports whatever request was made last.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The numeric order of these values does not match the product order in _InappIds; the switch in
/// OnExternalCallFromGame holds the real mapping.
/// </summary>
public enum eBUTTON_CALL_STATE
{
    None,
    SignIn,
    SignOut,
    Rateit,
    ShowAchievement,
    ShowLeaderboard,
    ShareIt,
    MoreGames,
    BannerAd,
    ShowPopUpAds,
    PromoCode,
    ShowFullScreenAds,
    SubmitScore,
    SubmitAchievement,
    RemoveAds,
    UnlockAllLevels,
    MiniPack,
    BoosterPack,
    SuperPack,
    MegaPack,
    UltraPack,
    ProPack,

    UnlockAllVehicles,
    UnlockAllLevelsAndVehicles,

}

/// <summary>
/// Achievement1 through Achievement30 map to indexes 0 through 29 of _AchievementIDs in
/// submitAchievementCall; None maps to nothing.
/// </summary>
public enum eACHIEVEMENTS_STATE
{
    None,
    Achievement1,
    Achievement2,
    Achievement3,
    Achievement4,
    Achievement5,
    Achievement6,
    Achievement7,
    Achievement8,
    Achievement9,
    Achievement10,
    Achievement11,
    Achievement12,
    Achievement13,
    Achievement14,
    Achievement15,
    Achievement16,
    Achievement17,
    Achievement18,
    Achievement19,
    Achievement20,
    Achievement21,
    Achievement22,
    Achievement23,
    Achievement24,
    Achievement25,
    Achievement26,
    Achievement27,
    Achievement28,
    Achievement29,
    Achievement30,
}
/// <summary>
/// Only GamePlay triggers any action in OnExternalCallFromGame; PowerComplete, GameOver and
/// MainMenu have no case there.
/// </summary>
public enum eADS_STATE
{
    None,
    PowerComplete,
    GamePlay,
    LevelComplete,
    GameOver,
    MainMenu,
    Menu,
    LevelFailed,
}

public class ExternalInterfaceHandler : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Gets the button state and the data string of the request stored when the callback fires, not
    /// anything from the purchase itself.
    /// </summary>
    public delegate void ExternalInterfaceCallBack(eBUTTON_CALL_STATE _btnState, string _status);


    /// <summary>
    /// Replaced on every OnExternalCallFromGame call, so a call without a callback clears the
    /// previous one.
    /// </summary>
    public ExternalInterfaceCallBack OnInterfaceCallback;

    /// <summary>
    /// Stored together with _status so OnReturn can tell the callback which request it is
    /// answering.
    /// </summary>
    eBUTTON_CALL_STATE mButtonState;
    string _status = string.Empty;
    /// <summary>
    /// Null until OnInitialized runs; OnInAppClick and getStringForBuyButtons check it before using
    /// the store.
    /// </summary>
    IStoreController mStoreController;
    private static ExternalInterfaceHandler mInstance = null;
    /// <summary>
    /// Lazily builds the handler on first access; AddComponent runs Awake right away, so reading
    /// Instance also starts store initialization.
    /// </summary>
    public static ExternalInterfaceHandler Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject mGo = new GameObject();
                mGo.name = "ExternalInterfaceHandler";
                DontDestroyOnLoad(mGo);
                mGo.AddComponent<ExternalInterfaceHandler>();
                mInstance = mGo.GetComponent<ExternalInterfaceHandler>();
            }
            return ExternalInterfaceHandler.mInstance;
        }
    }
    /// <summary>
    /// Indexed by the achievement enum value minus one, so it must keep exactly 30 entries in enum
    /// order.
    /// </summary>
    string[] _AchievementIDs = new string[30] {
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads",
                                               "com.example.noads" }
    ;

    /// <summary>
    /// The order here defines the index strings passed to OnInAppClick and the buttonId used by
    /// getStringForBuyButtons. It also sets which products are non-consumable in Awake.
    /// </summary>
    string[] _InappIds = new string[10] {
                                         "com.example.noads",
                                         "com.example.alllevels",
                                         "com.example.alltrains",
                                     "com.example.alllevelsandtrains",
                                     "com.example.minipack",
                                     "com.example.boosterpack",
                                     "com.example.superpack",
                                     "com.example.propack",
                                     "com.example.megapack",
                                     "com.example.ultrapack"
    };

    void Awake()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < _InappIds.Length; i++)
        {
            // Indexes 0 to 3 are registered as NonConsumable and 4 to 9 as Consumable; for example
            // the product at index 4 can be bought repeatedly.
            builder.AddProduct(_InappIds[i], i < 4 ? ProductType.NonConsumable : ProductType.Consumable);
        }
        // Initialization is asynchronous; the result arrives later through OnInitialized or
        // OnInitializeFailed on this same object.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Entry point for every game request. Defaulted parameters matter only to their own cases:
    /// _dataToPass for SubmitScore, _achievementId for SubmitAchievement and mAdsState for
    /// ShowFullScreenAds.
    /// </summary>
    public void OnExternalCallFromGame(eBUTTON_CALL_STATE _touchState, string _dataToPass = "", ExternalInterfaceCallBack onCallBack = null, eACHIEVEMENTS_STATE _achievementId = eACHIEVEMENTS_STATE.None, eADS_STATE mAdsState = eADS_STATE.None)
    {
        // These three assignments happen before any branch, so even requests that do nothing
        // replace the state a pending purchase will report.
        OnInterfaceCallback = onCallBack;
        _status = _dataToPass;
        mButtonState = _touchState;
        switch (_touchState)
        {
            case eBUTTON_CALL_STATE.None:

                print("Test call");
                break;

            case eBUTTON_CALL_STATE.SignIn:

                print("Sign in");

                break;
            case eBUTTON_CALL_STATE.SignOut:

                break;
            case eBUTTON_CALL_STATE.Rateit:


                break;
            case eBUTTON_CALL_STATE.ShowAchievement:

                break;
            case eBUTTON_CALL_STATE.ShowLeaderboard:

                break;
            case eBUTTON_CALL_STATE.ShareIt:
                if (AdsManager.Instance != null)
                {
                    CaltaVoLibHandler.Instance.FBShare(string.Empty);
                }

                break;

            case eBUTTON_CALL_STATE.MoreGames:

                AdsManager.Instance.ShowMoreGames();
                break;
            case eBUTTON_CALL_STATE.BannerAd:
                break;
            case eBUTTON_CALL_STATE.ShowPopUpAds:
                break;
            case eBUTTON_CALL_STATE.PromoCode:

                print("Promo Code");
                break;
            case eBUTTON_CALL_STATE.ShowFullScreenAds:

                // Only GamePlay acts, by setting the ads manager's status to InGame; the other
                // listed states fall through with no effect.
                switch (mAdsState)
                {
                    case eADS_STATE.None:
                        print("No Ads");
                        break;

                    case eADS_STATE.GamePlay:
                        AdsManager.Instance.SetStatus(ReachedPage.InGame);
                        break;

                    case eADS_STATE.LevelComplete:
                        break;
                    case eADS_STATE.Menu:
                        break;
                    case eADS_STATE.LevelFailed:
                        break;
                }

                break;

            case eBUTTON_CALL_STATE.SubmitScore:

                int score = 0;
                // TryParse leaves score at 0 when the data is empty or not a whole number, so
                // "abc" logs a score of 0.
                int.TryParse(_dataToPass, out score);
                print("Score To Submit  : " + score);

                break;
            case eBUTTON_CALL_STATE.SubmitAchievement:

                submitAchievementCall(_achievementId);
                break;


            case eBUTTON_CALL_STATE.RemoveAds:

                // The string is an index into _InappIds, for example MegaPack passes "8" (ninth
                // product) while SuperPack passes "6".
                OnInAppClick("0");
                break;

            case eBUTTON_CALL_STATE.UnlockAllLevels:

                OnInAppClick("1");
                break;
            case eBUTTON_CALL_STATE.UnlockAllVehicles:

                OnInAppClick("2");
                break;
            case eBUTTON_CALL_STATE.UnlockAllLevelsAndVehicles:
                OnInAppClick("3");
                break;
            case eBUTTON_CALL_STATE.MiniPack:
                OnInAppClick("4");
                break;
            case eBUTTON_CALL_STATE.MegaPack:
                OnInAppClick("8");
                break;
            case eBUTTON_CALL_STATE.SuperPack:
                OnInAppClick("6");
                break;
            case eBUTTON_CALL_STATE.BoosterPack:
                OnInAppClick("5");
                break;
            case eBUTTON_CALL_STATE.ProPack:
                OnInAppClick("7");
                break;
            case eBUTTON_CALL_STATE.UltraPack:
                OnInAppClick("9");
                break;
            default:
                break;
        }
    }
    private void submitAchievementCall(eACHIEVEMENTS_STATE _state)
    {
        string _achievementsId = string.Empty;
        // None, or any value with no case, leaves the id empty, and nothing is logged below.
        switch (_state)
        {
            case eACHIEVEMENTS_STATE.Achievement1:

                _achievementsId = _AchievementIDs[0];
                break;

            case eACHIEVEMENTS_STATE.Achievement2:

                _achievementsId = _AchievementIDs[1];
                break;
            case eACHIEVEMENTS_STATE.Achievement3:

                _achievementsId = _AchievementIDs[2];
                break;
            case eACHIEVEMENTS_STATE.Achievement4:

                _achievementsId = _AchievementIDs[3];
                break;
            case eACHIEVEMENTS_STATE.Achievement5:

                _achievementsId = _AchievementIDs[4];
                break;
            case eACHIEVEMENTS_STATE.Achievement6:

                _achievementsId = _AchievementIDs[5];
                break;
            case eACHIEVEMENTS_STATE.Achievement7:

                _achievementsId = _AchievementIDs[6];
                break;
            case eACHIEVEMENTS_STATE.Achievement8:

                _achievementsId = _AchievementIDs[7];
                break;
            case eACHIEVEMENTS_STATE.Achievement9:

                _achievementsId = _AchievementIDs[8];
                break;
            case eACHIEVEMENTS_STATE.Achievement10:

                _achievementsId = _AchievementIDs[9];
                break;
            case eACHIEVEMENTS_STATE.Achievement11:

                _achievementsId = _AchievementIDs[10];
                break;
            case eACHIEVEMENTS_STATE.Achievement12:

                _achievementsId = _AchievementIDs[11];
                break;
            case eACHIEVEMENTS_STATE.Achievement13:

                _achievementsId = _AchievementIDs[12];
                break;
            case eACHIEVEMENTS_STATE.Achievement14:

                _achievementsId = _AchievementIDs[13];
                break;
            case eACHIEVEMENTS_STATE.Achievement15:

                _achievementsId = _AchievementIDs[14];
                break;
            case eACHIEVEMENTS_STATE.Achievement16:

                _achievementsId = _AchievementIDs[15];
                break;
            case eACHIEVEMENTS_STATE.Achievement17:

                _achievementsId = _AchievementIDs[16];
                break;
            case eACHIEVEMENTS_STATE.Achievement18:

                _achievementsId = _AchievementIDs[17];
                break;
            case eACHIEVEMENTS_STATE.Achievement19:

                _achievementsId = _AchievementIDs[18];
                break;
            case eACHIEVEMENTS_STATE.Achievement20:

                _achievementsId = _AchievementIDs[19];
                break;
            case eACHIEVEMENTS_STATE.Achievement21:

                _achievementsId = _AchievementIDs[20];
                break;
            case eACHIEVEMENTS_STATE.Achievement22:

                _achievementsId = _AchievementIDs[21];
                break;
            case eACHIEVEMENTS_STATE.Achievement23:

                _achievementsId = _AchievementIDs[22];
                break;
            case eACHIEVEMENTS_STATE.Achievement24:

                _achievementsId = _AchievementIDs[23];
                break;
            case eACHIEVEMENTS_STATE.Achievement25:

                _achievementsId = _AchievementIDs[24];
                break;
            case eACHIEVEMENTS_STATE.Achievement26:

                _achievementsId = _AchievementIDs[25];
                break;
            case eACHIEVEMENTS_STATE.Achievement27:

                _achievementsId = _AchievementIDs[26];
                break;
           case eACHIEVEMENTS_STATE.Achievement28:

                _achievementsId = _AchievementIDs[27];
                break;
            case eACHIEVEMENTS_STATE.Achievement29:

                _achievementsId = _AchievementIDs[28];
                break;
            case eACHIEVEMENTS_STATE.Achievement30:

                _achievementsId = _AchievementIDs[29];
                break;

        }
        // Comparing to string.Empty skips logging when no achievement matched.
        if (_achievementsId != string.Empty)
        {
            print("Submit achievemetn call " + _achievementsId);

            print("Submit achievemetn call ");
        }
    }
    /// <summary>
    /// Parses the index string and buys that product. Before the store has initialized the request
    /// is dropped silently. Callers in this class pass only "0" to "9"; a non-numeric string would
    /// make int.Parse throw.
    /// </summary>
    void OnInAppClick(string _InAppIndex)
    {
        if (mStoreController != null)
        {
            mStoreController.InitiatePurchase(_InappIds[int.Parse(_InAppIndex)]);
        }
    }
    /// <summary>
    /// Keeping the controller turns on purchases and price lookups; the extension provider is not
    /// kept.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        mStoreController = controller;
    }
    /// <summary>
    /// Only logs; mStoreController stays null, so later purchase and price calls stay no-ops.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        print("Store initialization failed : " + error);
    }
    /// <summary>
    /// Notifies the last requester, then returns Complete so the store treats the transaction as
    /// finished. Which product was bought is not passed on. If another request came in between, the
    /// callback sees that request's state and data.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        OnReturn();
        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// Only logs; the stored callback is not called on failure.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        print("Purchase failed : " + product.definition.id + " " + reason);
    }
    /// <summary>
    /// Does nothing when the last request had no callback.
    /// </summary>
    public void OnReturn()
    {
        if (OnInterfaceCallback != null)
        {
            OnInterfaceCallback(mButtonState, _status);
        }
    }
    public void OnAuthenticationSuccess()
    {
    }
    /// <summary>
    /// buttonId indexes _InappIds directly, so 0 gives the first product's localized price. Returns
    /// "" until the store has initialized.
    /// </summary>
    public string getStringForBuyButtons(int buttonId)
    {
        string price = "";
        if (mStoreController != null)
        {
            price = mStoreController.products.WithID(_InappIds[buttonId]).metadata.localizedPriceString;
        }
        return price;
    }
}
