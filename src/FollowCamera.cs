/*
 * Keeps the object at its starting offset from the main camera on the selected axes, for example
 * start x 5 with camera x 100 gives x 105. LateUpdate runs after Update, so it uses the camera
 * position moved in that frame.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
	public bool X;
	public bool Y;

	private Vector3 m_startPos;
	private Camera m_cam;

	private void Awake()
	{
		m_startPos = transform.position;
		m_cam = Camera.main;
	}

	private void LateUpdate()
	{
		var pos = transform.position;
		if(X)
			pos.x = m_startPos.x + m_cam.transform.position.x;
		if(Y)
			pos.y = m_startPos.y + m_cam.transform.position.y;
		transform.position = pos;
	}
}
