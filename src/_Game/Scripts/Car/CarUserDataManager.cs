/*
 * Keeps the player's persistent data in PlayerPrefs: the play count, the tutorial flag, the
 * selected car, total gameplay time, VIP flags and rank progress. Several getters load their value
 * from PlayerPrefs on demand, and most setters write the new value straight back. Experience and
 * CurrentRank work together: setting Experience turns each full rank requirement into a rank-up
 * and keeps the remainder. GetFillRatio reports progress toward the next rank.
 */
using System.Linq;
using GarnoNo;
using GarnoNo.Obsolete;
using UnityEngine;

public class CarUserDataManager : RGUserDataManager
{
    public ReorderableListCar carDetails;
    protected static readonly string PlayCounterKey = "PlayCounter";
    protected static readonly string TutorialShownKey = "TutorialShown";
    private static readonly string GameplayTimeKey = "GameplayTime";
    private static readonly string WillShowVIPMarketKey = "IsVIPShown";
    private static readonly string WillShowVIPPopupKey = "IsVIPPopupShown";
    private bool isPlayCounterRead;
    private int playCounter;
    private bool isTutorialShownLoaded;
    private bool isTutorialShown;
    private int selectedCarId;
    private bool isGameplayTimeLoaded;
    private int gameplayTime;
    public int InitialGameCount;
    private bool isWillShowVIPMarketLoaded;
    private bool willShowVIPMarket;
    private bool isWillShowVIPPopupLoaded;
    private double experience;
    private bool hasLoadedRank;
    private int currentRank;
    
    private void Awake()
    {
        InitCarDetails();
        // Defaults to car id 1 when nothing is saved. Assigning through the property writes the id
        // back at once.
        SelectedCarId = PlayerPrefs.GetInt("LastSelectedCarIndex", 1);
    }
    
    /// <summary>
    /// Resolves through the base RGUserDataManager singleton. The as-cast yields null if that
    /// instance is not a CarUserDataManager.
    /// </summary>
    public static CarUserDataManager Instance => MonoSingleton<RGUserDataManager>.Instance as CarUserDataManager;

    public int PlayCounter
    {
        get
        {
            if (!isPlayCounterRead)
            {
                playCounter = PlayerPrefs.GetInt(PlayCounterKey);
            }
            return playCounter;
        }
        set
        {
            playCounter = value;
            PlayerPrefs.SetInt(PlayCounterKey, value);
        }
    }

    public bool IsTutorialShown
    {
        get
        {
            if (!isTutorialShownLoaded)
            {
                isTutorialShown = PlayerPrefs.GetInt(TutorialShownKey) == 1;
            }
            return isTutorialShown;
        }
        set
        {
            isTutorialShown = value;
            PlayerPrefs.SetInt(TutorialShownKey, !value ? 0 : 1);
        }
    }

    private void Start()
    {
        base.Start();
        // Loaded straight into the field rather than through the Experience setter, so no rank-up
        // loop runs on load. A missing key parses as 0.
        experience = double.Parse(PlayerPrefs.GetString("slingdrift.experience", "0"));
    }

    public int SelectedCarId
    {
        get => selectedCarId;
        set
        {
            selectedCarId = value;
            PlayerPrefs.SetInt("LastSelectedCarIndex", selectedCarId);
        }
    }

    /// <summary>
    /// Returns null when no CarSetup in carDetails has the selected id.
    /// </summary>
    public CarSetup GetCurrentCarSetup() => carDetails.List.Where((CarSetup p) => p.Id == SelectedCarId).FirstOrDefault();

    public int GameplayTime
    {
        get
        {
            if (!isGameplayTimeLoaded)
            {
                isGameplayTimeLoaded = true;
                gameplayTime = PlayerPrefs.GetInt(GameplayTimeKey, 0);
            }
            return gameplayTime;
        }
        set
        {
            gameplayTime = value;
            PlayerPrefs.SetInt(GameplayTimeKey, value);
        }
    }

    public bool WillShowVIPMarket
    {
        get
        {
            if (!isWillShowVIPMarketLoaded)
            {
                isWillShowVIPMarketLoaded = true;
                willShowVIPMarket = PlayerPrefs.GetInt(WillShowVIPMarketKey, 0) == 1;
            }
            return willShowVIPMarket;
        }
        set
        {
            willShowVIPMarket = value;
            PlayerPrefs.SetInt(WillShowVIPMarketKey, !value ? 0 : 1);
        }
    }

    public bool WillShowRoutineVIPPopup { get; set; }

    public double Experience
    {
        get => experience;
        set
        {
            // Negative values are clamped to 0. Each pass of the loop spends one rank's
            // requirement. Starting at rank 1 and setting 100: rank 2 is reached with 70 left
            // (cost 30), then rank 3 with 30 left (cost 40), and the loop stops because rank 3
            // needs 60.
            experience = value >= 0.0 ? value : 0.0;
            var required = GetRequiredExperience();
            while(experience >= required)
            {
                CurrentRank++;
                experience -= required;
                required = GetRequiredExperience();
            }
            PlayerPrefs.SetString("slingdrift.experience", experience.ToString());
        }
    }

    public int CurrentRank
    {
        get
        {
            if (!hasLoadedRank)
            {
                currentRank = PlayerPrefs.GetInt("slingdrift.currentRank", 1);
                hasLoadedRank = true;
            }
            return currentRank;
        }
        set
        {
            currentRank = value;
            PlayerPrefs.SetInt("slingdrift.currentRank", currentRank);
        }
    }

    /// <summary>
    /// The requirement is 30 + 5·r·(r−1), capped at 300. Rank 1 needs 30 and rank 3 needs 60. Rank
    /// 8 would need 310 and is capped at 300.
    /// </summary>
    private int GetRequiredExperience() => (int)Mathf.Min(300f, 30 + CurrentRank * (CurrentRank - 1) * 10f / 2f);

    /// <summary>
    /// Progress toward the next rank, with a minimum of 0.05. For example, 30 experience at rank 3
    /// gives 30 / 60 = 0.5.
    /// </summary>
    public float GetFillRatio() => Mathf.Max(0.05f, Mathf.InverseLerp(0, GetRequiredExperience(), (float)Experience));

    private void InitCarDetails()
    {
    }
}
