/*
 * Turns pointer input into roads. While drawing, the screen pointer is projected onto the z 0
 * world plane and added to the current Road child. Once a road has more than 50 points, a new one
 * starts at the same point so the pieces join. All roads are children of this object and are
 * destroyed on game reset. OnBeginDraw fires for the first point of the first road.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RoadDrawer : MonoBehaviour {

    public Road RoadPrefab;

    private Road m_currentRoad;
    /// <summary>
    /// Static, so listeners subscribe without a reference to a drawer instance.
    /// </summary>
    public static UnityAction<Road> OnBeginDraw;

    public string BreakDrawLayer = "BreakDraw";

    private RaycastHit2D[] m_raycastHits;

    public void Awake()
    {
        GameController.OnGameReset += OnGameReset;
    }

    private void OnGameReset()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    private void DrawRoad()
    {

        if (m_currentRoad == null)
        {
            m_currentRoad = Instantiate(RoadPrefab, transform);
            m_currentRoad.transform.position = Vector3.zero;
        }

        // Using minus the camera's z as the depth places the world point at the camera's distance
        // from the z 0 plane.
        var pos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.gameObject.transform.position.z));

        m_currentRoad.AddPoint(pos);

        // The next road begins at the same point as the one just finished, so pieces meet.
        // Overflow means 51 or more raw points.
        if (m_currentRoad.Points.Count > 50)
        {
            m_currentRoad = Instantiate(RoadPrefab, transform);
            m_currentRoad.transform.position = Vector3.zero;
            m_currentRoad.AddPoint(pos);
        }

        if (transform.childCount == 1 && m_currentRoad.Points.Count == 1)
        {
            if (OnBeginDraw != null) OnBeginDraw(m_currentRoad);
        }
    }

    private void BreakDraw()
    {
        m_currentRoad = null;
    }

    private void Update()
    {
        // A stroke starts only on a touch that begins outside UI elements. It continues while
        // mouse button 0 is held and a road is current, provided the game hasn't ended and the
        // current car is unlocked.
        if ((IsTouchOnFreeSpace() || (m_currentRoad != null && Input.GetMouseButton(0)))
            && !MonoBehaviourSingleton<GameController>.Instance.GameEnded
            && MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.Unlocked)
        {
            DrawRoad();
        }
        else
        {
            // Dropping the current road makes the next stroke start a new Road instead of
            // extending the old one.
            BreakDraw();
        }
    }

    private bool IsTouchOnFreeSpace()
    {
        return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId));
    }
}
