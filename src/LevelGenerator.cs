/*
 * Streams an endless level made of pattern prefabs. Awake seeds Unity's random generator. In
 * FixedUpdate, once a car exists and the game has started, the generator places a first pattern.
 * After that it adds another whenever the camera's right edge reaches the end of the last pattern,
 * and drops patterns that have scrolled past the left edge. Patterns are pooled by prefab name and
 * reused once inactive, so deactivating a pattern returns it to the pool.
 * GetNextLevelPatternPrefab picks at random while keeping each group in order: start, then
 * middles, then end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class LevelGenerator : MonoBehaviour
{

    public int RandomSeed;
	
	public float FirstPatternPosX = 10;
	
	public List<LevelPattern> LevelPatternPrefabs = new List<LevelPattern>();

	private List<LevelPattern> m_currentLevelPatterns = new List<LevelPattern>();
	private List<LevelPattern> m_levelPatternsPool = new List<LevelPattern>();

	private Vector3[] m_frustumCorners = new Vector3[4];


    public void Awake()
    {
        // A seed of 0 means "choose one", and the current millisecond gives only 1000 possible
        // seeds.
        RandomSeed = (RandomSeed == 0) ? System.DateTime.Now.Millisecond : RandomSeed;
        Random.InitState(RandomSeed);

        GameController.OnGameReset += OnGameReset;
    }
	
	private void OnGameReset()
	{
		// Deactivating the patterns returns them to the pool, which itself is kept.
		foreach (var pattern in m_currentLevelPatterns)
        {
            pattern.gameObject.SetActive(false);
        }

        m_currentLevelPatterns.Clear();
	}


	public void FixedUpdate()
    {
		if(CarSpawner.Instance.CurrentCar == null || !GameController.Instance.GameStarted)
			return;
		
        if (m_currentLevelPatterns.Count == 0)
        {
            CreateNextPattern();
        }
        else
        {
            // Computes the camera frustum corners at the car's depth in camera-relative space.
            // Index 3 is bottom-right and index 0 is bottom-left, and the camera x is added to
            // turn them into world x.
            Camera.main.CalculateFrustumCorners(new Rect(0, 0, 1, 1), CarSpawner.Instance.CurrentCar.transform.position.z - Camera.main.transform.position.z, Camera.MonoOrStereoscopicEye.Mono, m_frustumCorners);
            var frustumPosX = m_frustumCorners[3].x + Camera.main.transform.position.x;
            var lastPattern = m_currentLevelPatterns.Last();
            // The check treats a pattern's position as its centre, so position plus extents.x
            // gives its right edge.
            if (frustumPosX >= lastPattern.transform.position.x + lastPattern.Bounds.extents.x)
            {
                CreateNextPattern();
                // CleanupLevel reads the corners just computed, so it must run after this
                // calculation.
                CleanupLevel();
            }
        }
	}

    public void CleanupLevel()
    {
        for (var i = 0; i < m_currentLevelPatterns.Count; i++)
        {
            var pattern = m_currentLevelPatterns[i];
            // Removes patterns whose right edge lies left of the camera's left edge. The i--
            // revisits the element that RemoveAt shifted down into slot i.
            if (pattern.transform.position.x + pattern.Bounds.extents.x < Camera.main.transform.position.x + m_frustumCorners[0].x)
            {
                pattern.gameObject.SetActive(false);

                m_currentLevelPatterns.RemoveAt(i);
                i--;
            }
        }
    }

    public void CreateNextPattern()
    {
        var levelPatternPrefab = GetNextLevelPatternPrefab();

        // The pool is searched by name, which is why the instance is renamed below; Instantiate
        // would otherwise add "(Clone)" to the name.
        var pattern = m_levelPatternsPool.Find(x => x.name == levelPatternPrefab.name && !x.gameObject.activeSelf);
        if (pattern == null)
        {
            pattern = Instantiate(levelPatternPrefab, transform, false);
            m_levelPatternsPool.Add(pattern);
        }
        else
        {
            pattern.gameObject.SetActive(true);
            // Restores collectables that were picked up the last time this pattern was used.
            pattern.ResetPattern();
        }
        
        pattern.name = levelPatternPrefab.name;
        
        float posX = FirstPatternPosX;
        if (m_currentLevelPatterns.Count > 0)
        {
            var lastPattern = m_currentLevelPatterns.Last();
            // For example, a last pattern at x = 20 with extents.x = 5 gives posX = 25. A new
            // pattern with extents.x = 3 is then centred at 25 + 3 − 0.1 = 27.9, overlapping the
            // last one by 0.1.
            posX = lastPattern.transform.position.x + lastPattern.Bounds.extents.x;
        }
        
        float posY = pattern.transform.position.y;
        if (pattern.RandomYPosition)
        {
            // This is the vertical room left over. For example, a world height of 10 and extents.y
            // = 3 leave 4, so the pattern is offset by up to ±2 from the prefab's own y. A pattern
            // taller than the world keeps its current y.
            var height = GameController.Instance.Settings.WorldHeight - pattern.Bounds.extents.y * 2;
            if (height > 0)
            {
                posY = transform.TransformPoint(levelPatternPrefab.transform.localPosition).y - Random.Range(height / -2, height / 2);
            }
        }
        
        pattern.transform.position = new Vector3(posX + pattern.Bounds.extents.x - 0.1f, posY, 0);
        
        m_currentLevelPatterns.Add(pattern);
    }

    public LevelPattern GetNextLevelPatternPrefab()
    {
        List<LevelPattern> levelPatterns = null;

        // After a group Start or Middle, only a Middle or End of the same group is eligible,
        // excluding the prefab just used. Otherwise, ungrouped patterns and group Starts (other
        // than the last pattern) are eligible.
        if (m_currentLevelPatterns.Count > 0 && m_currentLevelPatterns.Last().GroupName != string.Empty && (m_currentLevelPatterns.Last().Role == LevelPattern.GroupRole.Start || m_currentLevelPatterns.Last().Role == LevelPattern.GroupRole.Middle))
        {
            levelPatterns = LevelPatternPrefabs.Where(p => p.GroupName == m_currentLevelPatterns.Last().GroupName && (p.Role == LevelPattern.GroupRole.Middle || p.Role == LevelPattern.GroupRole.End) &&
                    (m_currentLevelPatterns.Last().gameObject.name != p.name)).ToList();
        }
        else
        {
            levelPatterns = LevelPatternPrefabs.Where(p => p.GroupName == string.Empty || 
                        (p.GroupName != string.Empty && p.Role == LevelPattern.GroupRole.Start && (m_currentLevelPatterns.Count == 0 || m_currentLevelPatterns.Last().gameObject.name != p.name))).ToList();
        }

        // The integer Random.Range excludes its upper bound, so any index in the list can be
        // chosen. The filtered list must not be empty, so each group needs a Middle or End besides
        // the current prefab.
        return levelPatterns.ElementAt(Random.Range(0, levelPatterns.Count));
    }

}
