/*
 * Controls a ragdoll driver. Start collects the StickmanPart components and gives them one random
 * colour from the settings. Parts forward their collisions here. A head hit during a running game
 * (except a slow contact with the car base) detaches the head, plays the death sound, captures a
 * screenshot if none exists, and raises CarLose with Die. Kill does the same, then frees every
 * part from the car and throws it upward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Stickman : MonoBehaviour
{
    public StickmanPart Head;

    public List<StickmanPart> m_allParts = new List<StickmanPart>();

    public void Start()
    {
        this.GetComponentsInChildren<StickmanPart>(m_allParts);
        StickmanPart ownPart = this.GetComponent<StickmanPart>();

        if (ownPart != null)
        {
            m_allParts.Add(ownPart);
        }

        // Random.Range with an int max excludes the max, so any colour index can be picked; an
        // empty colour list makes the index throw.
        Color bodyColor = MonoBehaviourSingleton<GameController>.Instance.Settings.StickmanColors[Random.Range(0, MonoBehaviourSingleton<GameController>.Instance.Settings.StickmanColors.Count)];

        m_allParts.ForEach(x => x.SetColor(bodyColor));
    }

    public void OnPartCollisionEnter(StickmanPart part, Collision2D collision)
    {
        if (part == Head && MonoBehaviourSingleton<GameController>.Instance.GameStarted && !MonoBehaviourSingleton<GameController>.Instance.GameEnded)
        {
            // Head contact with the car base is ignored below a relative speed of 15; a hit from
            // any other layer always kills.
            if (collision.gameObject.layer == LayerMask.NameToLayer("Car_base"))
            {
                if (collision.relativeVelocity.magnitude < 15)
                {
                    return;
                }
            }

            HeadAche();

        }

    }

    private void HeadAche()
    {
        MonoBehaviourSingleton<SoundController>.Instance.PlaySound("Stickman_die", 1f);

        // Destroying the head's body joints separates the head from the body; the list is then
        // cleared to match.
        foreach (Joint2D j2d in Head.BodyJoints)
        {
            Destroy(j2d);
        }
        Head.BodyJoints.Clear();

        // The screenshot is captured before CarLose is raised, because EndGameUI's handler checks
        // for one when building the results.
        if (!MonoBehaviourSingleton<GameController>.Instance.GameEnded)
        {
            if (!MonoBehaviourSingleton<ScreenshotToShare>.Instance.IsScreenshotExist())
            {
                MonoBehaviourSingleton<ScreenshotToShare>.Instance.Capture();
            }
            Car.CarLose(Car.LoseReason.Die);
        }
    }

    public void Kill()
    {
        // Does nothing unless a game is running.
        if (MonoBehaviourSingleton<GameController>.Instance.GameEnded || !MonoBehaviourSingleton<GameController>.Instance.GameStarted) return;
        HeadAche();
        m_allParts.ForEach(x => {
            x.DestroyAllCarJoints();
            // Car joints are disabled, then each part gets a random push of -30..30 sideways and
            // 40..50 upward.
            x.Rigidbody.AddForce(new Vector2(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(40f, 50f)));
        });
    }

    public void OnPartCollisionExit(StickmanPart part, Collision2D collision)
    {
        
    }


}
