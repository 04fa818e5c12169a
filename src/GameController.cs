/*
 * Singleton that holds the game session flags and the player statistics saved in obscured prefs.
 * Awake loads the stats and subscribes to road drawing and car loss. The first road draw starts a
 * game and counts it. A car loss during a game adds the distance and ends the game, which saves.
 * ResetGame clears both flags, notifies listeners and saves again. Play time builds up every
 * physics step.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;

public class GameController : MonoBehaviourSingleton<GameController>
{
    /// <summary>
    /// Save keys. LoadGame reads them with a default of 0, so renaming one resets that stat for
    /// existing players.
    /// </summary>
    public const string CoinsPref = "COINS";
    public const string TotalCoinsPref = "COINS_TOTAL";
    public const string TotalDistancePref = "DIST_TOTAL";
    public const string BestDistancePref = "DIST_BEST";
    public const string TotalGamesPref = "GAMES_TOTAL";
    public const string PlayTimePref = "PLAY_TIME";
    public const string BestScorePref = "BEST_SCORE";

    /// <summary>
    /// Static events let listeners subscribe without an instance reference. Each setter raises its
    /// event only when the value actually changes.
    /// </summary>
    public static UnityAction OnGameReset;
    public static UnityAction PausedStateChanged;
    public static UnityAction OnGameStartedValueChanged;
    public static UnityAction OnGameEndedValueChanged;
    public static UnityAction<int> OnCoinsAmountChanged;

    public GameSettings Settings;

    private bool m_paused;
    public bool Paused
    {
        get
        {
            return m_paused;
        }
        set
        {
            if(m_paused != value)
            {
                // Unpausing always sets timeScale to 1, not to any earlier scale. FixedUpdate does
                // not run at timeScale 0, so play time stops counting while paused.
                Time.timeScale = value == true ? 0 : 1;
                m_paused = value;
                PausedStateChanged?.Invoke();
            }
        }
    }

    private ObscuredInt m_bestScore = 0;

    public int BestDistance
    {
        get => m_bestDistance;
        set => m_bestDistance = value;
    }

    public int BestScore
    {
        get => m_bestScore;
        set => m_bestScore = value;
    }

    private ObscuredInt m_coins = 0;
    private ObscuredInt m_totalCoins = 0;
    private ObscuredInt m_totalDistance = 0;

    public int Coins
    {
        get => m_coins;
        set
        {
            if(m_coins == value)
                return;
            
            // Example: 10 → 13 adds 3 to the lifetime total and raises +3. Spending 13 → 8 raises
            // −5 and leaves the total unchanged.
            int diff = value - m_coins;
            if(diff > 0)
            {
                m_totalCoins += diff;
            }

            m_coins = value;
            OnCoinsAmountChanged?.Invoke(diff);
        }
    }

    private ObscuredInt m_bestDistance = 0;
    private ObscuredInt m_totalGames = 0;
    private ObscuredFloat m_playTime = 0;
    private bool m_gameStarted = false;

    public bool GameStarted
    {
        get => m_gameStarted;
        set
        {
            if(value == m_gameStarted)
            {
                return;
            }

            m_gameStarted = value;
            OnGameStartedValueChanged?.Invoke();
        }
    }

    private bool m_gameEnded = false;

    public bool GameEnded
    {
        get => m_gameEnded;
        set
        {
            if(value == m_gameEnded)
            {
                return;
            }

            m_gameEnded = value;
            OnGameEndedValueChanged?.Invoke();
            // Saves only when the game turns to ended. Clearing the flag in ResetGame does not
            // save, which is why ResetGame saves on its own.
            if(m_gameEnded)
            {
                SaveGame();
            }
        }
    }

    private int m_resetCount = 0;
    
    private void Awake()
    {
        LoadGame();
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        Car.CarLose += CarLose;
		RoadDrawer.OnBeginDraw += OnBeginDraw;
        AdController.Init();
    }

    private void OnBeginDraw(Road road)
    {
        // Only the first draw after a reset starts and counts a game. Later draws are ignored
        // until GameStarted is cleared.
        if(!m_gameStarted)
        {
            m_totalGames++;
            GameStarted = true;
        }
    }
    
    private void CarLose(Car.LoseReason loseReason)
    {
        // A loss before any road has been drawn is ignored, so it adds no distance and does not
        // end a game.
        if(m_gameStarted)
        {
            var dist = Convert.ToInt32(MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.DistanceFromStart);
            m_totalDistance += dist;
            // The event name carries the loss reason, and the rounded distance is sent as the
            // value.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Game:Lose:" + loseReason, dist);
            GameEnded = true;
        }
    }
    
    /// <summary>
    /// Ends a run only by killing the current car's stickman. No flag is changed here.
    /// </summary>
    public void EndGame()
    {
        if(MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar != null)
        {
            MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.Stickman.Kill();
        }
    }
    
    public void ResetGame()
    {
        // The flags are cleared before OnGameReset fires, so listeners see a fresh state.
        GameStarted = false;
        GameEnded = false;
        OnGameReset?.Invoke();
        SaveGame();
        m_resetCount++;
        // m_resetCount is not saved. With more than 5 lifetime games, the ad shows on the 5th,
        // 10th, 15th reset of each session.
        if(m_totalGames > 5 && m_resetCount % 5 == 0)
        {
            AdController.ShowInterstitial();
        }
    }
    
    private void LoadGame()
    {
        // Each stat defaults to 0 when no saved value exists, as on a first launch.
        m_coins = ObscuredPrefs.GetInt(CoinsPref, 0);
        m_totalCoins = ObscuredPrefs.GetInt(TotalCoinsPref, 0);
        m_totalDistance = ObscuredPrefs.GetInt(TotalDistancePref, 0);
        m_bestDistance = ObscuredPrefs.GetInt(BestDistancePref, 0);
        m_totalGames = ObscuredPrefs.GetInt(TotalGamesPref, 0);
        m_playTime = ObscuredPrefs.GetFloat(PlayTimePref, 0);
        m_bestScore = ObscuredPrefs.GetInt(BestScorePref, 0);
        Debug.Log($"Total distance: {m_totalDistance}   Play time: {m_playTime}");
    }

    public void SaveGame()
    {
        ObscuredPrefs.SetInt(BestScorePref, m_bestScore);
        ObscuredPrefs.SetInt(CoinsPref, m_coins);
        ObscuredPrefs.SetInt(TotalCoinsPref, m_totalCoins);
        ObscuredPrefs.SetInt(TotalDistancePref, m_totalDistance);
        ObscuredPrefs.SetInt(BestDistancePref, m_bestDistance);
        ObscuredPrefs.SetInt(TotalGamesPref, m_totalGames);
        ObscuredPrefs.SetFloat(PlayTimePref, m_playTime);
    }

    private void FixedUpdate()
    {
        // Uses the unscaled fixed step, so each step adds real seconds. The total is written out
        // only in SaveGame.
        m_playTime += Time.fixedUnscaledDeltaTime;
    }
}
