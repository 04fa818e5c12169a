/*
 * Fades a magnet timer in while the current car has magnet time left and out otherwise, easing its
 * fill toward the fraction of magnet time that remains.
 */
using UnityEngine;
using UnityEngine.UI;

public class MagnetTime : MonoBehaviour {

    public Image FillImage;

    private CanvasGroup m_canvasGroup;

    private void Awake()
    {
        m_canvasGroup = GetComponent<CanvasGroup>();
    }

    private void Update()
    {
        Car car = MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar;

        if (car == null || car.MagnetTimeLeft <= 0)
        {
            // Alpha eases toward 0 at rate deltaTime*5 instead of hiding at once.
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 0f, Time.deltaTime * 5);
        }
        else
        {
            m_canvasGroup.alpha = Mathf.Lerp(m_canvasGroup.alpha, 1f, Time.deltaTime * 5);
            // For example, 3 seconds left out of 10 gives 0.3. The fill is not updated while the
            // timer fades out, so it keeps its last value until it shows again.
            float p = car.MagnetTimeLeft / car.MagnetTime;
            FillImage.fillAmount = Mathf.Lerp(FillImage.fillAmount, p, Time.deltaTime * 5);
        }
    }
}
