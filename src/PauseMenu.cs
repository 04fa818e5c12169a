/*
 * Pause panel whose Open and Close also set the game's Paused flag. Restart closes the panel at
 * once and ends a started game 0.3 seconds later.
 */
using UnityEngine;

public class PauseMenu :MonoBehaviour
{
    public void Open()
    {
        GameController.Instance.Paused = true;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        GameController.Instance.Paused = false;
        gameObject.SetActive(false);
    }

    public void RestartButtonClick()
    {
        if (GameController.Instance.GameStarted == true)
            Invoke("EndGame", 0.3f);

        Close();
    }

    public void EndGame()
    {
        // The started state is checked again because it may change during the delay.
        if (GameController.Instance.GameStarted == true)
            GameController.Instance.EndGame();
    }
}
