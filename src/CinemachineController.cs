/*
 * Steers a Cinemachine framing camera. It follows each newly spawned car's body and keeps a
 * confining polygon, 200 units wide and spanning the world height, centred on the camera's x. Each
 * frame it eases the screen framing between menu values and in-game values, and pulls the camera
 * closer as the car speeds up.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public class CinemachineController : MonoBehaviour
{
    public PolygonCollider2D CMBorder;
    public Transform PlayerLastPosition;

    CinemachineVirtualCamera m_cmCam;
    CinemachineFramingTransposer m_transposer;

    public void Awake()
    {
        m_cmCam = GetComponent<CinemachineVirtualCamera>();
        m_transposer = m_cmCam.GetCinemachineComponent<CinemachineFramingTransposer>();
    }


    public void Start()
    {
        CarSpawner.OnCarSpawn += OnCarSpawn;
        RoadDrawer.OnBeginDraw += OnBeginDraw;
        // The polygon's top and bottom sit at plus and minus half of WorldHeight. Update moves it
        // sideways, so only the vertical limits stay fixed.
        CMBorder.points = new Vector2[]{
            new Vector2(-100f, -MonoBehaviourSingleton<GameController>.Instance.Settings.WorldHeight / 2f),
            new Vector2(-100f, +MonoBehaviourSingleton<GameController>.Instance.Settings.WorldHeight / 2f),
            new Vector2(100f, +MonoBehaviourSingleton<GameController>.Instance.Settings.WorldHeight / 2f),
            new Vector2(100f, -MonoBehaviourSingleton<GameController>.Instance.Settings.WorldHeight / 2f),
        };
    }

    private void OnBeginDraw(Road road)
    {
    }

    public void Update()
    {
        CMBorder.transform.position = new Vector3(Camera.main.transform.position.x, 0, 0);

        if (MonoBehaviourSingleton<GameController>.Instance.GameStarted)
        {

            // In play the target drifts toward the left fifth of the screen, leaving room to see
            // ahead.
            m_transposer.m_ScreenX = Mathf.Lerp(m_transposer.m_ScreenX, 0.185f, Time.deltaTime / 2f);
            m_transposer.m_ScreenY = Mathf.Lerp(m_transposer.m_ScreenY, 0.5f, Time.deltaTime);
            m_transposer.m_DeadZoneHeight = 0.401f;
        }
        else
        {
            m_transposer.m_ScreenX = Mathf.Lerp(m_transposer.m_ScreenX, 0.5f, Time.deltaTime);
            m_transposer.m_ScreenY = Mathf.Lerp(m_transposer.m_ScreenY, 0.7f, Time.deltaTime);
            m_transposer.m_DeadZoneHeight = 0.1f;
        }

        var car = MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar;
        if (car != null && !MonoBehaviourSingleton<GameController>.Instance.GameEnded)
        {
            // The distance goes from 30 at rest to 20 at speed 50 or more. For example, speed 25
            // gives 25. Lerp clamps above 50.
            m_transposer.m_CameraDistance = Mathf.Lerp(30, 20f, car.Rigidbody.velocity.magnitude / 50f);
        }
        else 
        {
            m_transposer.m_CameraDistance = 30f;
        }
    }

    private void OnCarSpawn(Car c)
    {
        // Following the body rather than the root keeps the camera on the part that actually
        // moves.
        m_cmCam.Follow = c.Rigidbody.transform;
    }

}
