/*
 * Eases a fill image toward the current car's FuelAmount, showing it full when there is no car,
 * and tints it from white toward red once it drops to half or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuelLevel : MonoBehaviour {

    public Image m_levelImage;

    public Color WhiteColor = Color.white;
    public Color RedColor = Color.red;

	public void Update ()
    {
        float percentage = MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar != null ? MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.FuelAmount : 1;

        // The fill closes the fraction deltaTime*5 of the gap each frame, so the bar glides
        // instead of jumping.
        m_levelImage.fillAmount = Mathf.Lerp(m_levelImage.fillAmount, percentage, Time.deltaTime * 5f);

        if (m_levelImage.fillAmount <= 0.5f)
        {
            // Below half the tint blends by fill/0.5: a fill of 0.25 is halfway between red and
            // white, and an empty bar is fully red.
            m_levelImage.color = Color.Lerp(RedColor, WhiteColor, m_levelImage.fillAmount / 0.5f);
        }
        else
        {
            m_levelImage.color = WhiteColor;
        }
    }

}
