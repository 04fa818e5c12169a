/*
 * Checks smaller game parts against values worked out by hand. They are the triangulator, coin
 * pattern bounds, the material cache and its disposal, mesh serialisation, renderer visibility,
 * colour schemes and blending, and decoration and glow colours. Line particles under a held touch,
 * the example wheel under arrow keys, wheel ground contact and slip particles, and stickman joint
 * breaking are checked too. All but the triangulator test rerun in an isolated context and build
 * the scene through Play.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// Reads the index list three at a time and sums half the absolute cross product of each
    /// triangle's two edges from its first vertex; e.g. (0,0),(1,0),(1,1) gives |1·1 − 0·1| / 2 =
    /// 0.5.
    /// </summary>
    private static float Area(Vector2[] p, int[] t) => Enumerable.Range(0, t.Length / 3).Sum(i =>
        Mathf.Abs((p[t[3 * i + 1]].x - p[t[3 * i]].x) * (p[t[3 * i + 2]].y - p[t[3 * i]].y) - (p[t[3 * i + 2]].x - p[t[3 * i]].x) * (p[t[3 * i + 1]].y - p[t[3 * i]].y)) / 2);

    [Fact]
    public void TheTriangulatorCoversConvexAndConcavePolygons()
    {
        var square = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        var squareTriangles = new Triangulator(square).Triangulate();
        // Two triangles, six indices, whose areas must add up to the unit square.
        Assert.Equal(6, squareTriangles.Length);
        Assert.Equal(1f, Area(square, squareTriangles), 4);

        var ell = new[] { new Vector2(0, 0), new Vector2(0, 2), new Vector2(1, 2), new Vector2(1, 1), new Vector2(2, 1), new Vector2(2, 0) };
        var ellTriangles = new Triangulator(ell).Triangulate();
        // The concave L with six vertices needs four triangles, 12 indices, whose areas must total
        // the L's area of 3.
        Assert.Equal(12, ellTriangles.Length);
        Assert.Equal(3f, Area(ell, ellTriangles), 4);
    }

    [Fact]
    public void BoundsMaterialsAndMeshesComeBackAsTheirCallersUseThem()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var pattern = ScriptableObject.CreateInstance<CoinPattern>();
        pattern.CoinPositions = new List<Vector2> { new Vector2(-1, 2), new Vector2(3, -4), new Vector2(0, 0) };
        var bounds = pattern.GetBounds();
        // Bounds span the extremes of the coin positions, x from −1 to 3 and y from −4 to 2, flat
        // in z.
        Assert.Equal(new Vector3(-1, -4, 0), bounds.min);
        Assert.Equal(new Vector3(3, 2, 0), bounds.max);

        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        // The same shader name returns the same cached material. Its name is "PostFX - " plus the
        // last path segment, or the whole name when it has no slashes.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal("PostFX - Plain", factory.Get("Plain").name);
        factory.Dispose();
        // After Dispose and a destroy flush, the cached material compares equal to null.
        EngineHost.FlushDestroy();
        Assert.True(bloom == null);

        var mesh = SceneBuilder.Quad(2, 1);
        var copy = new SerializableMeshInfo(mesh).GetMesh();
        Assert.Equal(mesh.vertices, copy.vertices);
        Assert.Equal(mesh.triangles, copy.triangles);
        // A 2 by 1 quad round-tripped through SerializableMeshInfo keeps its vertices and
        // triangles and gets half extents of 1 and 0.5.
        Assert.Equal(new Vector3(1, 0.5f, 0), copy.bounds.extents);
        var wallPattern = Object.Instantiate(play.Scene.Patterns.First(p => p.name == "MovingWall"));
        play.Run("frames 1");
        var wallMesh = wallPattern.GetComponentInChildren<Wall>().GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(4, wallMesh.vertices.Length);

        var visible = new GameObject("Visible");
        visible.AddComponent<MeshFilter>().sharedMesh = SceneBuilder.Quad(1, 1);
        var renderer = visible.AddComponent<MeshRenderer>();
        visible.transform.position = play.Car.Rigidbody.transform.position;
        // A unit quad at the car is inside the main camera's view; 40 units to the right it is
        // outside.
        Assert.True(renderer.IsVisibleFrom(play.Scene.MainCamera));
        visible.transform.position += new Vector3(40, 0, 0);
        Assert.False(renderer.IsVisibleFrom(play.Scene.MainCamera));
    }

    [Fact]
    public void ColourSchemesReadBlendAndCopyTheSceneColours()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run("frames 2");
        var current = ScriptableObject.CreateInstance<ColorScheme>();
        // Fills the scheme from the live scene: ambient light, the flare and gradient found by
        // tag, and the sun light's intensity.
        ColorScheme.InitFromCurrent(current);
        Assert.Equal(RenderSettings.ambientLight, current.AmbientColor);
        Assert.Equal(GameObject.FindGameObjectWithTag("Sun Flare").GetComponent<FlareGlow>().StartColor, current.SunFlareColorStart);
        Assert.Equal(GameObject.FindGameObjectWithTag("Background Gradient").GetComponent<BackgroundGradient>().TopColor, current.BGTop);
        Assert.Equal(GameObject.FindGameObjectWithTag("Sun Light").GetComponent<Light>().intensity, current.SunIntensity);

        ColorScheme noon = play.Scene.Weather.Schemes[1], night = play.Scene.Weather.Schemes[3];
        var blend = ScriptableObject.CreateInstance<ColorScheme>();
        blend.CopyValues(noon);
        Assert.Equal(noon.BGMiddle, blend.BGMiddle);
        Assert.Equal(noon.SunRotation, blend.SunRotation);
        // Lerp moves the copy a quarter of the way towards night, so its fog colour equals
        // Color.Lerp with t 0.25.
        blend.Lerp(night, 0.25f);
        Assert.Equal(Color.Lerp(noon.FogColor, night.FogColor, 0.25f), blend.FogColor);
        Assert.Equal(14.5f, blend.DayTime, 4);
        var between = ScriptableObject.CreateInstance<ColorScheme>();
        // LerpBetween(noon, night, t) must give the same result as CopyValues(noon) followed by
        // Lerp(night, t).
        between.LerpBetween(noon, night, 0.25f);
        Assert.Equal(blend.MoonGlowColorEnd, between.MoonGlowColorEnd);
        Assert.Equal(blend.SunIntensity, between.SunIntensity, 4);
    }

    [Fact]
    public void GlowsAndDecorationsWriteTheirColours()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var decoration = new GameObject("Decoration");
        // The object is inactive while DecorationColor is added and given its colour, so the
        // colour is applied when the object activates.
        decoration.SetActive(false);
        decoration.AddComponent<DecorationColor>().Color = Color.red;
        decoration.SetActive(true);
        var block = new MaterialPropertyBlock();
        decoration.GetComponent<MeshRenderer>().GetPropertyBlock(block);
        Assert.Equal(Color.red, block.GetColor("_Color"));

        var glow = CollectableGlow.Create(Color.yellow, 2f);
        play.Run("frames 1");
        glow.GetComponent<Renderer>().GetPropertyBlock(block);
        Assert.Equal(Color.yellow, block.GetColor("_StartColor"));
        Assert.Equal(Color.clear, block.GetColor("_EndColor"));
        Assert.Equal(new Vector3(2, 2, 2), glow.transform.localScale);
        // Hide() only sets the animator's Hide flag and leaves the object active; Hide(true)
        // deactivates it at once, and Show turns it back on.
        glow.Hide();
        Assert.True(glow.gameObject.activeSelf);
        Assert.True(glow.GetComponent<Animator>().GetBool("Hide"));
        glow.Hide(true);
        Assert.False(glow.gameObject.activeSelf);
        glow.Show();
        Assert.True(glow.gameObject.activeSelf);
    }

    [Fact]
    public void LineParticlesFollowAHeldTouch()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run("frames 2", "touch 540 400");
        var particles = GameObject.FindObjectsOfType(typeof(ParticleSystem)).Cast<ParticleSystem>().Single(p => p.name == "LinePS(Clone)");
        Assert.True(particles.isPlaying);
        var first = particles.transform.position;
        play.Run("drag 800 400");
        // The drag from 540 to 800 is 260 px and must move the particles by 260 × 19.486 / 1080 in
        // x, to one decimal.
        Assert.Equal(260 * 19.486f / 1080, particles.transform.position.x - first.x, 1);
        play.Run("release");
        Assert.False(particles.isPlaying);
    }

    [Fact]
    public void ArrowKeysSpinTheExampleWheel()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        var wheel = new GameObject("ExampleWheel");
        // The components are added while the object is inactive, so the controller's fields are
        // set before it wakes.
        wheel.SetActive(false);
        var rigidbody = wheel.AddComponent<Rigidbody>();
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 30;
        controller.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();
        controller.motionVectorRenderer.sharedMaterial = new Material(Shader.Find("Motion"));
        wheel.SetActive(true);
        EngineHost.SetKey(KeyCode.UpArrow, true);
        play.Run("frames 10");
        // Ten frames of up arrow give −30 × 0.02 × 10 = −6 in x, and the motion amount is that
        // speed over 100, here 0.06.
        Assert.Equal(-30 * 0.02f * 10, rigidbody.angularVelocity.x, 3);
        Assert.Equal(-rigidbody.angularVelocity.x / 100, controller.motionVectorRenderer.material.GetFloat("_MotionAmount"), 4);
        play.Run("frames 300");
        // After 300 more frames the speed is capped at 100 and the motion amount at 0.25; holding
        // down for 400 frames takes it to −0.25.
        Assert.Equal(100f, rigidbody.angularVelocity.magnitude, 3);
        Assert.Equal(0.25f, controller.motionVectorRenderer.material.GetFloat("_MotionAmount"));
        EngineHost.SetKey(KeyCode.UpArrow, false);
        EngineHost.SetKey(KeyCode.DownArrow, true);
        play.Run("frames 400");
        Assert.Equal(-0.25f, controller.motionVectorRenderer.material.GetFloat("_MotionAmount"));
    }

    [Fact]
    public void WheelsFeelTheGroundAndSlipAndBrokenJointsFreeTheDriver()
    {
        if (Isolated.Rerun(this)) return;
        var play = new Play();
        play.Run(play.Stroke(2, 900, 1500));
        // A flat edge collider on the Road layer at y −1 gives every wheel ground within three
        // frames, so the car is not in the air.
        var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Road") };
        ground.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-20, -1), new Vector2(20, -1) };
        play.Run("frames 3");
        var wheels = play.Car.GetComponentsInChildren<Wheel>();
        Assert.All(wheels, w => Assert.True(w.Ground));
        Assert.False(play.Car.Air);

        var slip = play.Car.SlipPS;
        // −360 degrees per second with a speed of 2π × 0.4 is rolling without slip for a 0.4
        // radius, so no particles appear. With the speed zeroed the wheel spins in place and emits
        // particles at its centre y − 0.4.
        wheels[0].Rigidbody.angularVelocity = -360;
        wheels[0].Rigidbody.velocity = new Vector2(2 * Mathf.PI * 0.4f, 0);
        play.Run("frames 1");
        Assert.Equal(0, slip.particleCount);
        wheels[0].Rigidbody.velocity = Vector2.zero;
        play.Run("frames 3");
        Assert.True(slip.particleCount > 0);
        Assert.Equal(wheels[0].transform.position.y - 0.4f, slip.transform.position.y, 2);

        var head = play.Car.Stickman.Head;
        var torso = head.BodyJoints[0].connectedBody.GetComponent<StickmanPart>();
        // DestroyAllCarJoints alone keeps the torso parented. Breaking the head's body joint
        // unparents the head, and breaking the torso's car joint unparents the torso.
        torso.DestroyAllCarJoints();
        Assert.NotNull(torso.transform.parent);
        Physics2D.HostBreakJoint(head.BodyJoints[0]);
        Assert.Null(head.transform.parent);
        Physics2D.HostBreakJoint(torso.CarJoints[0]);
        Assert.Null(torso.transform.parent);
    }
}
