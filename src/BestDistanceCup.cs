/*
 * Places a trophy at the stored best distance when a run starts and that distance is over 50. When
 * the current car gets within 10 units of the trophy during a live run, it is dropped once per run
 * and a share screenshot is captured. It follows the game's start state through GameController's
 * change event.
 */
using UnityEngine;
using UnityEngine.Events;

public class BestDistanceCup : MonoBehaviour
{
    public GameObject    Cup;

    private Animator m_cupAnimator;

    public CollectableGlow Glow;

    public bool newRecord;

    public void Awake()
    {
        m_cupAnimator = Cup.GetComponent<Animator>();
        GameController.OnGameStartedValueChanged += OnGameStartedValueChanged;
        // This runs once at once, so the trophy matches the current start state without waiting
        // for the next change.
        OnGameStartedValueChanged();
    }

    private void OnGameStartedValueChanged()
    {
        if (MonoBehaviourSingleton<GameController>.Instance.GameStarted
            && MonoBehaviourSingleton<GameController>.Instance.BestDistance > 50)
        {
            Cup.SetActive(true);
            Glow.Show();
            // The trophy's x is the best distance itself, at height 0.
            transform.position = new Vector3(MonoBehaviourSingleton<GameController>.Instance.BestDistance, 0);
            m_cupAnimator.SetBool("Drop", false);
        }
        else
        {
            Cup.SetActive(false);
            Glow.Hide(true);

        }
        // Clearing newRecord lets the drop fire again in the new run.
        newRecord = false;
    }

    private void OnDestroy()
    {
        GameController.OnGameStartedValueChanged -= OnGameStartedValueChanged;
    }

    

    public void Update()
    {
        if (MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar != null)
        {
            if (transform.position.x  > 10f && !newRecord)
            {
                // The car triggers the drop 10 units early. For example, with the trophy at x=120,
                // the drop fires once the car passes x=110, and only while the game has not ended.
                if (MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.Rigidbody.transform.position.x +10f >= transform.position.x
                && !MonoBehaviourSingleton<GameController>.Instance.GameEnded
                && Cup.gameObject.activeSelf)
                {
                    newRecord = true;
                    m_cupAnimator.SetBool("Drop", true);
                    Glow.Hide(false);
                    MonoBehaviourSingleton<ScreenshotToShare>.Instance.Capture();
                }
            }
     
        }


    }
}
