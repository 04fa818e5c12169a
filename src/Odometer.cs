/*
 * Writes the current car's distance from the start as whole metres, for example 12.6 becomes
 * "13m". The value freezes once the game has ended, and the text shows "0m" when no car exists.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Odometer : MonoBehaviour 
{
    private Text m_text;

    void Awake()
    {
        m_text = GetComponent<Text>();
    }

	// Update is called once per frame
	void Update () 
    {
        if (CarSpawner.Instance.CurrentCar != null)
        {
            if (GameController.Instance.GameEnded) return;

            float distance = CarSpawner.Instance.CurrentCar.DistanceFromStart;
            // A car behind its start point reads as 0 rather than a negative distance.
            if (distance < 0) distance = 0;

            m_text.text = string.Format ("{0:0}m", distance);
        }
        else 
        {
            // The comparison avoids reassigning the same string every frame.
            if (m_text.text != "0m")
                m_text.text = "0m";
        }
    }
}
