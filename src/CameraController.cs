/*
 * Follows the spawned car: x eases toward the car plus an offset, while y snaps straight to the
 * car's height. On car destruction it stops following, and on game reset it returns to the
 * position it had at Start.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraController : MonoBehaviour
{
    public Vector2        Offset;
    public Vector2        MinMaxHeight;
    private Transform     m_currentTarget;
    public  float         FollowXSpeed     = 1f;
    public  float         FollowYSpeed     = 1f;
    [Range(0f, 1f)] public float VerticalDeadZone = 0.5f;

    private Vector3 m_startPosition = new Vector3(0,0,0);

    public void Awake()
    {
    }

    public void Start()
    {
        CarSpawner.OnCarSpawn += OnCarSpawn;
        CarSpawner.OnCarDestroy += OnCarDestroy;
        GameController.OnGameReset += OnGameReset;
        // The position is saved in Start, so a reset restores the scene's placed camera position.
        m_startPosition = this.transform.position;
    }

    private void OnGameReset()
    {
        m_currentTarget = null;
        transform.position = m_startPosition;
    }

    private void OnCarDestroy()
    {
        m_currentTarget = null;
    }

    private void OnCarSpawn(Car c)
    {
        m_currentTarget = c.Rigidbody.transform;
    }

    public void FixedUpdate()
    {
        if (m_currentTarget != null)
        {
            Vector3 finalPos;
            // Each step moves a fraction FollowXSpeed*fixedDeltaTime of the remaining gap. With a
            // speed of 5 and a 0.02 s step, that is 10% per step.
            finalPos.x = Mathf.Lerp(transform.position.x, m_currentTarget.position.x + Offset.x,
                FollowXSpeed * Time.fixedDeltaTime);
            // Offset.y is not applied. The camera's height always equals the target's.
            finalPos.y = m_currentTarget.position.y;
            finalPos.z = transform.position.z;

            transform.position = finalPos;
        }
    }
}
