/*
 * Runs one play session as a scene singleton. Start resets the run flags, counts a play and sets
 * up the level progress bar, and StartGame begins the race. The end methods send the outcome to
 * EndGameScript, which shows the continue, win, defeat or endless game-over panel, and ResumeGame
 * revives the player's car after a continue. Score feeds a 0-to-1 GlobalDifficulty, and
 * gameRewards lists the score thresholds for endless rewards. RestartGame reloads the active scene
 * once. OnLevelChanged advances the saved level and refreshes the menu buttons.
 */
using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GarnoNo.Copypasta;
using System.Numerics;
using DG.Tweening;

public class GameManager : Singleton<GameManager>
{
    [SerializeField] private EndGameScript endGamePanel;
    [SerializeField] private Tutorial tutorial;
    [SerializeField] private ContinuePanel continuePanel;
    [SerializeField] private Text resumeCountdownText;
    [SerializeField] private OnGameStart onGameStart;

    public GameSettings GameSettings;
	
	public LevelProgress levelProgress;
	public Text diamoundText;

	public Text propTipsText;
	
	[SerializeField] public LevelChangerUIHandler cameraZoom;
    [SerializeField] private Shake shake;

    private bool isLoadingNewPage;
    private int difficultyScoreCounter;
    private int score;
    private int diamound;
    private float globalDifficulty;
    private float gameplayTimer;
    private bool isCountingGameplayTime;

    public List<gameReward> gameRewards;

    public levelData curLevelData
    {
        get
        {
            // The saved level is 1-based, so level 1 reads levelDatas[0].
            return Singleton<ConfigMgr>.Instance.levelDatas[Singleton<GamePref>.Instance.level - 1];
        }
    }

    public Tutorial Tutorial => tutorial;
    public bool IsStartAnimationPlaying { get; set; }
    public bool IsStarted { get; set; }
    public bool IsFinished { get; set; }
    public bool IsGameOver { get; set; }
    public bool IsContinueUsed { get; set; }
    public bool IsAnimating { get; set; }

    public int GameCount
    {
        get
        {
            // The count is stored in PlayerPrefs and persists between sessions. A missing key
            // reads as 0.
            return PlayerPrefs.GetInt("GameCountKey");
        }
        set
        {
            PlayerPrefs.SetInt("GameCountKey", value);
        }
    }

    public int Score
    {
        get
        {
            return score;
        }
        set
        {
            // Only the change in score is added to difficultyScoreCounter, so repeated sets add up
            // to the total score gained.
            var add = value - score;
            score = value;
            difficultyScoreCounter += add;
            // InverseLerp maps the counter onto 0..1 between 6 and 65. A counter of 36 gives (36 −
            // 6) / 59 ≈ 0.51. A counter at or below 6 gives 0, and one at or above 65 gives 1.
            globalDifficulty = Mathf.InverseLerp(6, 25 + 40, difficultyScoreCounter);
        }
    }

    public int Diamound
    {
        get
        {
            return diamound;
        }
        set
        {
            diamound = value;
        }
    }

    public float GlobalDifficulty => globalDifficulty;

    void Start()
    {
        // Gameplay time is added up only while the stored total is below the target seconds set in
        // GameSettings.
        isCountingGameplayTime = CarUserDataManager.Instance.GameplayTime < GameSettings.PlayerTargetSeconds;

        IsAnimating = false;
        IsStarted = false;
        IsStartAnimationPlaying = false;
        IsFinished = false;
        IsGameOver = false;
        IsContinueUsed = false;

        CarUserDataManager.Instance.PlayCounter++;
        
        Score = 0;
        // The counter is reset after the Score setter has added its difference, so the counter
        // starts this run at zero.
        difficultyScoreCounter = 0;
        gameplayTimer = 0f;
		
		if(Singleton<MainScence>.Instance.gameMode == GameMode.ENDLESS)
		{
			levelProgress.setCurCarPos(false);
		} 
		else 
		{
			levelProgress.setCurCarPos(true);
		}
    }

    void Update()
    {
        if (isCountingGameplayTime && IsStarted && !IsFinished)
        {
            gameplayTimer += TimeManager.DeltaTime;
        }
    }

    public static void RestartGame()
    {
        // Returns at once when a reload is already in progress, so a second call before the new
        // scene loads does nothing.
        if (Singleton<GameManager>.Instance.isLoadingNewPage)
        {
            return;
        }
        // Cars are dropped from the factory's list before the reload, so the list holds no
        // references to the old scene's cars.
        Singleton<CarFactory>.Instance.ClearCars();
        Singleton<GameManager>.Instance.isLoadingNewPage = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void StartGame()
    {
        Singleton<RacingManager>.Instance.StartRace();
        IsStarted = true;
        IsStartAnimationPlaying = false;
    }

    private void OnCameraSizeUpdate(float size)
    {
        Camera.main.orthographicSize = size;
    }

    private void OnCameraSizeComplete()
    {
        IsStarted = true;
        IsAnimating = false;
    }

    public void ResumeGame()
    {
        // Revives the player's car on the last road it entered. IsDeath is cleared only at the end
        // of ResumeCountdown, about three seconds later.
        Singleton<RacingManager>.Instance.PlayerCar.ReviveCar(Singleton<RacingManager>.Instance.PlayerCar.LastEnteredRoad);
        StartCoroutine(ResumeCountdown());
        cameraZoom.AnimateToZoom(8.5f);
    }

    private IEnumerator ResumeCountdown()
    {
        resumeCountdownText.gameObject.SetActive(true);
        resumeCountdownText.text = "3";
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.HappySuccess);
        yield return new WaitForSeconds(1f);
        resumeCountdownText.text = "2";
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.HappySuccess);
        yield return new WaitForSeconds(1f);
        resumeCountdownText.text = "1";
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.HappySuccess);
        yield return new WaitForSeconds(1f);
        resumeCountdownText.gameObject.SetActive(false);
        Singleton<RacingManager>.Instance.PlayerCar.IsDeath = false;
    }

    public void CompleteEndGame()
    {
        IsFinished = true;
        cameraZoom.AnimateToZoom(10f);
        shake.shakeDuration = 0.2f;
        Singleton<RacingManager>.Instance.PerfectFail(Singleton<RacingManager>.Instance.PlayerCar);
        // A continue is offered once per run, and only when Score is strictly above
        // MinimumScoreForContinue. Otherwise the endless game-over panel is shown.
        if (!IsContinueUsed && Score > GameSettings.MinimumScoreForContinue)
        {
            endGamePanel.OnContinue();
        }
        else
        {
            // Marked as used so that any later end in this run skips the continue offer.
            IsContinueUsed = true;
            endGamePanel.OnGameEndlessOver();
        }
    }

    /// <summary>
    /// A failed race offers the continue if it is still unused and shows the defeat panel
    /// otherwise. A completed race only stops the player's car, and EndGame shows the win panel.
    /// </summary>
    public void EndRace(bool isCompleted)
    {
        IsFinished = true;
        cameraZoom.AnimateToZoom(10f);
        if (!isCompleted)
        {
            shake.shakeDuration = 0.2f;
            if (!IsContinueUsed)
            {
                endGamePanel.OnContinue();
                return;
            }
            IsContinueUsed = true;
            endGamePanel.OnGameDefeat();
            return;
        }
        Singleton<RacingManager>.Instance.PlayerCar.StopCar();
    }

    public void EndGame()
    {
        endGamePanel.OnGameWin();
    }
	
    public void OnDiamoundAdd() 
    {
        Singleton<GameManager>.Instance.Diamound += 1;
        Singleton<SoundMgr>.Instance.OverridePlayOneShot(AudioTypes.RubyCollect);
        Singleton<DiamoundController>.Instance.OnDioChanged(1);
        // Alpha is reset to 1 before each fade, so every pickup starts the text fully visible. The
        // text is hidden when the fade finishes.
        Color color = diamoundText.GetComponent<Text>().color;
        diamoundText.GetComponent<Text>().color = new Color(color.r, color.g, color.b, 1f);
        diamoundText.gameObject.SetActive(true);
        diamoundText.transform.GetComponent<Text>().DOFade(0, 1f).OnComplete(() =>
        {
            diamoundText.gameObject.SetActive(false);
        });

    }
    
    public void OnPropTips(string msg) 
    {
        propTipsText.text = msg;
        Color color = propTipsText.GetComponent<Text>().color;
        propTipsText.GetComponent<Text>().color = new Color(color.r, color.g, color.b, 1f);
        propTipsText.gameObject.SetActive(true);
        propTipsText.transform.GetComponent<Text>().DOFade(0, 1f).OnComplete(() =>
        {
            propTipsText.gameObject.SetActive(false);
        });

    }

    /// <summary>
    /// Returns the highest reward whose rewardScores threshold the score has reached, or null if it
    /// has reached none. The early break treats the list as sorted in ascending order. With
    /// thresholds 10, 30 and 60 and a score of 35, indices 0 and 1 pass and the loop stops at 60,
    /// so the entry for 30 is returned.
    /// </summary>
    public gameReward getCurgameRewards() 
    {
        int lastIndex = -1;
        for(var i = 0; i < gameRewards.Count; i++) 
        {
            if(score < gameRewards[i].rewardScores) 
            {
                break;
            } 
            lastIndex = i;
        }
        if(lastIndex >= 0) 
        {
            return gameRewards[lastIndex];
        }
        return null;
    }

    /// <summary>
    /// Returns the first reward whose threshold is above the score, or the last reward once every
    /// threshold is reached. With thresholds 10, 30 and 60, a score of 35 and a score of 70 both
    /// give the entry for 60. The list must not be empty.
    /// </summary>
    public gameReward getNextgameRewards() 
    {
        var result = gameRewards.Count - 1;
        for(var i = 0; i < gameRewards.Count; i++) 
        {
            if(score < gameRewards[i].rewardScores) 
            {
                result = i;
                break;
            }
        }
        return gameRewards[result];
    }

    /// <summary>
    /// Adds one to the saved level when change is true and caps the level at 120, so 120 + 1 is set
    /// back to 120. Below level 20 the endless button is greyed. The level number is written into
    /// the start button's label.
    /// </summary>
    public static void OnLevelChanged(bool change)
    {
        Singleton<GamePref>.Instance.level += (change ? 1 : 0);
        if(Singleton<GamePref>.Instance.level > 120) Singleton<GamePref>.Instance.level = 120;
        if(Singleton<GamePref>.Instance.level < 20) 
        {
            Singleton<MainScence>.Instance.startEndless.GetComponent<Image>().color = Color.gray;
        } 
        else 
        {
            Singleton<MainScence>.Instance.startEndless.GetComponent<Image>().color = Color.white;
        }
        Singleton<MainScence>.Instance.startLevel.GetComponentInChildren<Text>().text = "当前关卡 :" + Singleton<GamePref>.Instance.level;
    }
}

[System.Serializable]
public class gameReward 
{
    public int rewardScores;

    public int rewardCoinMuls;
    /// <summary>
    /// The coin count is the threshold times the multiplier; for example, 30 and 5 give 150.
    /// </summary>
    public BigInteger rewardCoins
    {
        get { return rewardScores * rewardCoinMuls; }
    }
}
