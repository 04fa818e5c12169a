/*
 * Gives a speed-driven dolly zoom. As the spawned car moves faster to the right, the camera slides
 * back along its local z, and the field of view is recomputed so the frustum height at the
 * camera's distance stays at its starting value.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraDollyZoom : MonoBehaviour
{
   private Camera m_camera;
   private Vector3 m_initPos;
   private float m_initFrustumHeight;
   private Car m_targetCar = null;

   private float m_amount = 0;

   private void Awake()
   {
       m_camera = GetComponent<Camera>();
       m_initPos = this.m_camera.transform.localPosition;
       // The distance is the negated local z, so the camera is expected to sit at negative z
       // behind its parent.
       m_initFrustumHeight = FrustumHeightAtDistance(this.m_initPos.z * -1);
   }

   private void OnEnable()
   {
       CarSpawner.OnCarSpawn += OnCarSpawn;
       CarSpawner.OnCarDestroy += OnCarDestroy;
   }
   
   private void OnDisable()
   {
       CarSpawner.OnCarSpawn -= OnCarSpawn;
       CarSpawner.OnCarDestroy -= OnCarDestroy;
   }

   private void OnCarDestroy()
   {
       m_targetCar = null;
   }

   private void OnCarSpawn(Car c)
   {
       m_targetCar = c;
   }

   private float FrustumHeightAtDistance(float distance)
   {
       // This is the visible height at a distance for the current vertical field of view, using
       // the standard pinhole relation.
       return 2f * distance * Mathf.Tan(m_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
   }

   private float FOVForHeightAndDistance(float height, float distance)
   {
       return 2f * Mathf.Atan(height * 0.5f / distance) * Mathf.Rad2Deg;
   }

   private void Update()
   {
       float targetZ = m_initPos.z;
       if (m_targetCar != null && m_targetCar.Rigidbody != null && m_targetCar.Rigidbody?.velocity.x > 1f)
       {
           // Speeds above 1 map linearly onto the pull-back. For example, a velocity of 6 gives
           // 0.5, or 5 units of the 10. Lerp clamps the amount, so at 11 or more the full 10 units
           // apply.
           m_amount = (m_targetCar.Rigidbody.velocity.x - 1f) / 10f;
           targetZ = Mathf.Lerp(m_initPos.z, m_initPos.z + 10f, m_amount);
       }
       else
       {
           // When slow, the camera eases back toward its starting z by a frame-time fraction each
           // frame.
           targetZ = Mathf.Lerp(transform.localPosition.z, m_initPos.z, Time.deltaTime);
       }

       m_camera.transform.localPosition = new Vector3(m_camera.transform.localPosition.x,
           m_camera.transform.localPosition.y, targetZ);

       //set field of view
       m_camera.fieldOfView = FOVForHeightAndDistance(m_initFrustumHeight, m_camera.transform.localPosition.z * -1);
   }
}
