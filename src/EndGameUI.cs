/*
 * Runs the end-of-ride screens. Awake hides both panels and subscribes to Car.CarLose. When a ride
 * is lost, the handler shows the reason panel, fills the results table from the level controller's
 * last-ride figures, stores any new best distance or best score on the game controller with an
 * analytics design event, and prepares the share screenshot. OpenResults swaps the reason panel
 * for the results panel. ShareScreenshot builds its message from the table texts. CloseAll hides
 * both panels and resets the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameUI : MonoBehaviour
{
    public GameObject EndReasonObject;
    public Text EndReasonText;

    public GameObject ResultsObject;

    public Text TableDistance;
    public Text TableCoinsCollected;
    public Text TableCanistersCollected;
    public Text TableMagnetsCollected;

    public Text TableTotal;

    public Text NewHighScore;
    public Text NewDistanceRecord;

    [Space(10)]
    public RectTransform ScreenshotContainer;
    public RawImage Screenshot;

    public void Awake()
    {
        EndReasonObject.SetActive(false);
        ResultsObject.SetActive(false);
        // CarLose is a static delegate raised elsewhere; for example, Stickman raises it with
        // LoseReason.Die when the driver goes down.
        Car.CarLose += CarLose;
    }

    private void CarLose(Car.LoseReason loseReason)
    {
        // Any reason not matched by the switch leaves the reason text empty.
        string str = string.Empty;

        switch (loseReason)
        {
            case Car.LoseReason.BrokenCar:
                str = "vehicle is broken".ToUpper();
                break;
            case Car.LoseReason.FlewOff:
                str = "flew off".ToUpper();
                break;
            case Car.LoseReason.Die:
                str = "driver down".ToUpper();
                break;
            case Car.LoseReason.OutOfFuel:
                str = "out of fuel".ToUpper();
                break;
        }

        EndReasonObject.SetActive(true);
        EndReasonText.text = str;

        // The score is the distance, plus 10 per coin, plus 100 per canister, plus 100 per magnet.
        // For example, 250 m, 12 coins, 1 canister and no magnets gives 250 + 120 + 100 = 470.
        int calculatedScore = MonoBehaviourSingleton<LevelController>.Instance.LastRideDistance;
        calculatedScore += MonoBehaviourSingleton<LevelController>.Instance.LastRideCoinsAmount * 10;
        calculatedScore += MonoBehaviourSingleton<LevelController>.Instance.LastRideCanisters * 100;
        calculatedScore += MonoBehaviourSingleton<LevelController>.Instance.LastRideMagnets * 100;




        // N0 prints whole numbers with group separators, following the current culture.
        TableDistance.text = string.Format("{0:N0}m", MonoBehaviourSingleton<LevelController>.Instance.LastRideDistance);
        TableCoinsCollected.text = string.Format("{0:N0} x 10", MonoBehaviourSingleton<LevelController>.Instance.LastRideCoinsAmount);
        TableCanistersCollected.text = string.Format("{0:N0} x 100", MonoBehaviourSingleton<LevelController>.Instance.LastRideCanisters);
        TableMagnetsCollected.text = string.Format("{0:N0} x 100", MonoBehaviourSingleton<LevelController>.Instance.LastRideMagnets);

        TableTotal.text = string.Format("{0:N0}", calculatedScore);

        // The comparison is strict, so equalling the best is not a record. The stored best
        // distance is also what BestDistanceUI counts down to on later rides.
        if (MonoBehaviourSingleton<GameController>.Instance.BestDistance < MonoBehaviourSingleton<LevelController>.Instance.LastRideDistance)
        {
            NewDistanceRecord.gameObject.SetActive(true);
            MonoBehaviourSingleton<GameController>.Instance.BestDistance = MonoBehaviourSingleton<LevelController>.Instance.LastRideDistance;

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NewRecord:NewBestDistance", MonoBehaviourSingleton<LevelController>.Instance.LastRideDistance);
        } else
        {
            NewDistanceRecord.gameObject.SetActive(false);
        }

        // The score follows the same strict rule as distance: only a higher total replaces
        // BestScore and shows the new high score label.
        if (MonoBehaviourSingleton<GameController>.Instance.BestScore < calculatedScore)
        {
            MonoBehaviourSingleton<GameController>.Instance.BestScore = calculatedScore;
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NewRecord:NewBestScore", calculatedScore);
            NewHighScore.gameObject.SetActive(true);
        }
        else
        {
            NewHighScore.gameObject.SetActive(false);
        }

        // Runs after the table is filled, so the results screen shows the screenshot captured
        // during the ride, if there is one.
        UpdateScreenshotToShare();
    }

    public void UpdateScreenshotToShare()
    {
        if (MonoBehaviourSingleton<ScreenshotToShare>.Instance.IsScreenshotExist())
        {
            ScreenshotContainer.gameObject.SetActive(true);
            Screenshot.texture = MonoBehaviourSingleton<ScreenshotToShare>.Instance.Screenshot;
            // Keeps the container width and sets its height to width divided by the camera aspect,
            // so the image matches the screen's proportions. For example, width 600 at 16:9 gives
            // a height of about 337.5.
            float height = ScreenshotContainer.sizeDelta.x / Camera.main.aspect;
            ScreenshotContainer.sizeDelta = new Vector2(ScreenshotContainer.sizeDelta.x, height);
        }
        else
        {
            ScreenshotContainer.gameObject.SetActive(false);
        }
    }

    public void ShareScreenshot()
    {
        // The message reuses the already formatted table texts, so it only carries real figures
        // after CarLose has filled them.
        string str =
            string.Format("My Distance: {0}", TableDistance.text) 
            + string.Format("\nMy Score: {0}", TableTotal.text)
            + "\n\n\nDownload a new cool game Road Draw Racing FOR FREE right now!"
            + "\nhttps://play.google.com/store/apps/details?id=com.belsara.RoadDraw";
        MonoBehaviourSingleton<ScreenshotToShare>.Instance.ShareCurrentScreenshot(str);
    }

    public void OpenResults()
    {
        // Switches from the reason panel to the results panel.
        EndReasonObject.SetActive(false);
        ResultsObject.SetActive(true);
    }

    public void CloseAll()
    {
        EndReasonObject.SetActive(false);
        ResultsObject.SetActive(false);
        // Both panels are hidden before the game controller's reset runs.
        MonoBehaviourSingleton<GameController>.Instance.ResetGame();
    }
}
