/*
 * Handles cheat detection: each method sends its own analytics design event and saves the flag
 * "cht" as true.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class CheatDetection : MonoBehaviour
{
    public void Injection()
    {
        GameAnalytics.NewDesignEvent("Cheat:Injecttion");
        ObscuredPrefs.SetBool("cht", true);
    }

    public void Obscured()
    {
        GameAnalytics.NewDesignEvent("Cheat:Obscured");
        ObscuredPrefs.SetBool("cht", true);
    }
}
