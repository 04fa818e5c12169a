/*
 * Shows how many metres the current car still has to drive to pass the stored best distance, next
 * to a cup icon, and refreshes this every frame. The label and the icon are hidden when there is
 * no car, when the game hasn't started, when the best distance is under 50, or when the car has
 * already reached it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestDistanceUI : MonoBehaviour {

    public Text DistanceText;
    public Image ImageCup;

    private void Update()
    {
        if (MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar == null
            || !MonoBehaviourSingleton<GameController>.Instance.GameStarted
            || MonoBehaviourSingleton<GameController>.Instance.BestDistance < 50
            || MonoBehaviourSingleton<GameController>.Instance.BestDistance - MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.DistanceFromStart <= 0)
        {
            DistanceText.gameObject.SetActive(false);
            ImageCup.gameObject.SetActive(false);
            return;
        }

        // Once the game has ended, the label and icon keep their last visibility and text.
        if (MonoBehaviourSingleton<GameController>.Instance.GameEnded) return;
        DistanceText.gameObject.SetActive(true);
        ImageCup.gameObject.SetActive(true);

        // The "{0:#}" format rounds to whole metres. For example, a best of 320 with the car at
        // 187.6 gives a gap of 132.4, shown as "132m".
        var str = string.Format("{0:#}m", MonoBehaviourSingleton<GameController>.Instance.BestDistance - MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.DistanceFromStart);

        // The label is written only when the new string differs from the one already shown.
        if (DistanceText.text != str)
        {
            DistanceText.text = str;
        }
    }
}
