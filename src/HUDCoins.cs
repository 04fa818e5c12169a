/*
 * Shows the game controller's coin total, set once at Start and then re-read each time
 * OnCoinsAmountChanged fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDCoins : MonoBehaviour
{
    [SerializeField]
    private Text m_text;

    private void Start()
    {
        GameController.OnCoinsAmountChanged += OnCoinCollected;
        m_text.text = MonoBehaviourSingleton<GameController>.Instance.Coins.ToString();
    }

    /// <summary>
    /// The change amount passed in is ignored; the label always shows the full total.
    /// </summary>
    private void OnCoinCollected(int dif)
    {
        m_text.text = MonoBehaviourSingleton<GameController>.Instance.Coins.ToString();
    }

    private void Update()
    {
    }
}
