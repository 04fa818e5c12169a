/*
 * Draws a particle trail that follows the mouse while the left button is held. Each frame, Line
 * reads the line style from PlayerPrefs and finds the cursor's world position. It starts a new
 * particle instance of that style if none is playing, then moves it to the cursor. Releasing the
 * button stops the current system and drops the reference. The style's enum value indexes both
 * prefab lists, so each list needs an entry for every style in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineEditor : MonoBehaviour
{
    public enum DrawLineType
    {
        Default,
        Blue,
        Red,
        Green,
        Pink,
        GreenBlue,
        PinkBlue,
        RedPink
    };

    public List<GameObject> colliderPrefab;
    public List<ParticleSystem> particlesPrefab;

    public DrawLineType drawLineType;

    public bool inMenu;

    private ParticleSystem currentParticles;

    public string breakDrawLayer = "BreakDraw";

    private float totalLength = 0.0f;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Destroys all child objects and resets the stored length.
    /// </summary>
    private void OnRestartLevel()
    {
        foreach (Transform t in gameObject.transform)
        {
            Destroy(t.gameObject);
        }
        totalLength = 0;
    }

    private void Line()
    {
        drawLineType = GetLineType();

        Vector3 pos = Input.mousePosition;
        // This z is the distance from the camera to the z = 0 plane, so the point lands on that
        // plane. For example, a camera at z = −10 gives z = 10.
        pos.z = -Camera.main.transform.position.z;
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(pos);

        //Instantiate ParticleSystems
        if (!currentParticles || !currentParticles.isPlaying)
        {
            currentParticles = GetParticleSystem();
            currentParticles.transform.position = mousePosition;
            currentParticles.Play();
        }

        currentParticles.transform.position = mousePosition;
    }

    private DrawLineType GetLineType()
    {
        // A missing key reads as 0, which is Default.
        return (DrawLineType)PlayerPrefs.GetInt("lineType");
    }

    private GameObject GetLineCollider()
    {
        return Instantiate(colliderPrefab[(int)drawLineType]);
    }

    private ParticleSystem GetParticleSystem()
    {
        return Instantiate(particlesPrefab[(int)drawLineType]);
    }


    private void BreakDraw()
    {

    }

    private void Update()
    {

        if (Input.GetMouseButton(0))
        {
            Line();
        }
        else
        {
            BreakDraw();
            if (currentParticles)
            {
                // The stopped instance is released, and the next press instantiates a fresh one.
                currentParticles.Stop();
                currentParticles = null;
            }
        }



    }

    public float GetTotalLength()
    {
        return totalLength;
    }
}
