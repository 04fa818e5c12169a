/*
 * Shows the current car's speed in whole km/h while a game is started, and shows "0km/h"
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Speedometer : MonoBehaviour 
{
    private Text m_text;

    void Awake()
    {
        m_text = GetComponent<Text>();
    }

	// Update is called once per frame
	void Update () 
    {
        if (CarSpawner.Instance.CurrentCar != null && GameController.Instance.GameStarted)
        {
            // Rigidbody velocity is in metres per second. Multiplying by 3.6 converts it, for
            // example 10 m/s becomes 36 km/h.
            float speed = CarSpawner.Instance.CurrentCar.Rigidbody.velocity.magnitude * 3.6f;
            m_text.text = string.Format ("{0:0}km/h", speed);
        }
        else 
        {
            // Skips rewriting an identical string every frame.
            if (m_text.text != "0km/h")
                m_text.text = "0km/h";
        }
	}
}
