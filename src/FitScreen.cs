/*
 * Tiles copies of one background renderer side by side to cover the camera's width. Start measures
 * the view at the renderer's depth, counts how many tiles fit and lays copies end to end. Each
 * LateUpdate optionally scrolls every tile by xMoveVelocity, then moves tiles that left one edge
 * of the view to the opposite end. m_renderers stays ordered left to right, and the wrap logic
 * relies on that order.
 */
using System.Collections.Generic;
using UnityEngine;

public class FitScreen : MonoBehaviour
{
	public Renderer Renderer;
	private Vector3 startPosition;
	private Vector3 camStartPosition;
	private Vector3 camPrevPosition;
	public float xMoveVelocity;

	public List<Renderer> m_renderers = new List<Renderer>();
	private Vector3[] m_frustumCorners = new Vector3[4];

	private void Start()
	{
		// The corners are in camera space at the renderer's depth: bottom-left, top-left,
		// top-right, bottom-right. Index 0 gives the left edge and index 3 the right edge,
		// relative to the camera.
		Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), Renderer.transform.position.z - Camera.main.transform.position.z, Camera.MonoOrStereoscopicEye.Mono, m_frustumCorners);
		// Must come after the corner calculation, because GetFitScreenAmount reads
		// m_frustumCorners.
		var amount = GetFitScreenAmount(Renderer);
		startPosition = Renderer.transform.position;
		camStartPosition = camPrevPosition = Camera.main.transform.position;
		m_renderers.Add(Renderer);
		
		// Adds amount.x copies to the original. For a 20-wide view and 8-wide tiles, amount.x is
		// floor(2.5) + 1 = 3, giving 4 tiles (32 units) and leaving one spare for wrapping.
		for(int i = 0; i < amount.x; i++)
		{
			// Duplicate renderers, place each after the previous one, add them to list
			var dup = Instantiate(Renderer, transform, true);
			var prevR = m_renderers[m_renderers.Count - 1];
			// Steps the pivot by the previous tile's bounds width, so tiles sit edge to edge only
			// if every copy has the same width.
			dup.transform.position = new Vector3(prevR.transform.position.x + prevR.bounds.size.x, prevR.transform.position.y, prevR.transform.position.z);
			m_renderers.Add(dup);
		}
	}

	private void LateUpdate()
	{
		// Move renderers if they should be moving
		if(xMoveVelocity != 0)
		{
			foreach(var r in m_renderers)
			{
				r.transform.position = new Vector3(r.transform.position.x + xMoveVelocity * Time.deltaTime, r.transform.position.y, r.transform.position.z);
			}
		}

		// Fill empty background space with renderers that left the screen on the other side
		var camPosition = Camera.main.transform.position;
		Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), Renderer.transform.position.z - Camera.main.transform.position.z, Camera.MonoOrStereoscopicEye.Mono, m_frustumCorners);
		// Recycling on the left applies when the camera moved right or the tiles scroll left.
		if(camPosition.x > camPrevPosition.x || xMoveVelocity < 0)
		{
			var firstRenderer = m_renderers[0];
			// Loops because several tiles can pass the left edge in one frame after a large camera
			// jump. Each tile fully left of the view moves to after the last tile and goes to the
			// end of the list.
			while(firstRenderer.bounds.max.x < m_frustumCorners[0].x + Camera.main.transform.position.x) {
				var lastRenderer = m_renderers[m_renderers.Count - 1];
				firstRenderer.transform.position = new Vector3(lastRenderer.transform.position.x + lastRenderer.bounds.size.x, lastRenderer.transform.position.y, lastRenderer.transform.position.z);
				m_renderers.Remove(firstRenderer);
				m_renderers.Add(firstRenderer);
				firstRenderer = m_renderers[0];
			}
		}
		else if(camPosition.x < camPrevPosition.x || xMoveVelocity > 0)
		{
			var lastRenderer = m_renderers[m_renderers.Count - 1];
			// The mirror case: tiles fully right of the view move in front of the first tile and
			// go to the front of the list.
			while(lastRenderer.bounds.min.x > m_frustumCorners[3].x + Camera.main.transform.position.x) {
				var firstRenderer = m_renderers[0];
				lastRenderer.transform.position = new Vector3(firstRenderer.transform.position.x - lastRenderer.bounds.size.x, firstRenderer.transform.position.y, firstRenderer.transform.position.z);
				m_renderers.Remove(lastRenderer);
				m_renderers.Insert(0, lastRenderer);
				lastRenderer = m_renderers[m_renderers.Count - 1];
			}
		}
		
		// Kept so the next frame can tell which way the camera moved.
		camPrevPosition = camPosition;
	}

	/// <summary>
	/// Calculates how many renderers are needed to cover the screen in each direction
	/// </summary>
	public Vector2 GetFitScreenAmount(Renderer r)
	{
		// Corners are symmetric about the camera axis, so the absolute values add up to the full
		// view width and height.
		float xScreenSize = Mathf.Abs(m_frustumCorners[0].x) + Mathf.Abs(m_frustumCorners[3].x);
		float yScreenSize = Mathf.Abs(m_frustumCorners[0].y) + Mathf.Abs(m_frustumCorners[1].y);
		int xFitAmount = Mathf.FloorToInt(xScreenSize / r.bounds.size.x) + 1;
		int yFitAmount = Mathf.FloorToInt(yScreenSize / r.bounds.size.y) + 1;

		return new Vector2(xFitAmount, yFitAmount);
	}
}
