/*
 * Checks that both cheat handlers of CheatDetection store 1 under the PlayerPrefs key "cht" and
 * that each sends its own analytics design event.
 */
using UnityEngine;
using Xunit;

public class CheatTests
{
    [Fact]
    public void BothDetectorsStoreTheFlagAndSendTheirEvent()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var detection = new GameObject("CheatDetection").AddComponent<CheatDetection>();
        detection.Injection();
        Assert.Equal(1, PlayerPrefs.GetInt("cht"));
        Assert.Contains("Analytics: Cheat:Injecttion", play.Printed);

        // Clearing the flag first means the second assert proves that Obscured sets it, and not
        // that the earlier Injection call left it set.
        PlayerPrefs.SetInt("cht", 0);
        detection.Obscured();
        Assert.Equal(1, PlayerPrefs.GetInt("cht"));
        Assert.Contains("Analytics: Cheat:Obscured", play.Printed);
    }
}
