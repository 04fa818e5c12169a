/*
 * Asset that stores coin offsets in 2D. GetBounds returns the axis-aligned box around them, with z
 * left at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CoinPattern : ScriptableObject
{
    public List<Vector2> CoinPositions = new List<Vector2>();

	public Bounds GetBounds()
	{
		// CoinPositions needs at least one entry, because Min and Max throw on an empty sequence.
		float left = CoinPositions.Min(c => c.x);
		float right = CoinPositions.Max(c => c.x);
		float bot = CoinPositions.Min(c => c.y);
		float top = CoinPositions.Max(c => c.y);
		return new Bounds()
		{
			min = new Vector3(left, bot),
			max = new Vector3(right, top)
		};
	}
}
