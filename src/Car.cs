/*
 * Drives one player vehicle. In Awake it finds the body Rigidbody2D on the child in layer
 * "Car_base", gathers wheels and wheel joints, loads saved upgrade levels and unlock state, and
 * builds the magnet trigger and engine audio. Every physics step checks, in order, falling out of
 * the world, fuel, the magnet timer and whether any motorised joint remains. Each loss is
 * broadcast through the static CarLose, which every enabled car also listens to so it can switch
 * its engine off. Upgrade levels map linearly onto physics values through (level - 1) / 19, so
 * level 1 gives the Min value and level 20 gives the Max value.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using GameAnalyticsSDK;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Car : MonoBehaviour
{
    public string CarName;

    public ObscuredInt Price = 0;

    [Header("Control")]
    public float FuelAmount = 1f;
    /// <summary>
    /// Fraction of FuelAmount burned per second. ProcessFuel ignores this field and uses the
    /// Min/MaxLevelFuelConsumption pair instead.
    /// </summary>
    public float FuelConsumption = 0.01f;
    public float MagnetRadius = 5f;
    //Magnet time in seconds.
    public float MagnetTime = 15f;
    /// <summary>
    /// Seconds of magnet left. The starting value of 1 keeps the magnet on for about one second
    /// after spawn.
    /// </summary>
    public float MagnetTimeLeft = 1f;


    private List<Wheel> m_wheels = new List<Wheel>();
    private List<WheelJoint2D> m_allWheelJoints = new List<WheelJoint2D>();
    /// <summary>
    /// Only joints whose useMotor was already on in the prefab at Awake. A joint set up with its
    /// motor off is never driven, even when Engine is true.
    /// </summary>
    private List<WheelJoint2D> m_wheelJointsWithMotor = new List<WheelJoint2D>();

    private bool m_engine = true;
    private ObscuredBool m_unlocked = false;

    [Space(10)]
    public float MinLevelFuelConsumption = 0.011f;
    /// <summary>
    /// The Max value is the smaller one, so higher engine levels burn less fuel. At level 1 and a
    /// 0.02 s step, 0.011 × 0.02 = 0.00022 per step, so a full tank lasts about 91 s of running
    /// engine.
    /// </summary>
    public float MaxLevelFuelConsumption = 0.002f;

    public float MinLevelMotorSpeed = -2300f;
    /// <summary>
    /// Max level has the larger magnitude, so it spins faster in the same direction as level 1.
    /// </summary>
    public float MaxLevelMotorSpeed = -11000f;

    public float MinLevelMotorForce = 50f;
    public float MaxLevelMotorForce = 200f;

    [Space(10)]
    public float MinLevelTiresFriction = 0.2f;
    public float MaxLevelTiresFriction = 0.8f;

    [Space(10)]
    public float MinLevelSuspensionHeight = -0.8f;
    public float MaxLevelSuspensionHeight = -0.6f;

    public float MinLevelDamping = 0.1f;
    public float MaxLevelDamping = 0.8f;

    private ObscuredInt m_engineLevel = 1;
    private ObscuredInt m_tiresLevel = 1;
    private ObscuredInt m_suspensionLevel = 1;

    public static UnityAction<Car> OnUnlock = null;

    [Space(10), HideInInspector]
    public Rigidbody2D Rigidbody;
    public Stickman Stickman;

    public bool Unlocked
    {
        get
        {
            return m_unlocked;
        }
    }

    public int EngineLevel
    {
        get
        {
            return m_engineLevel;
        }
    }

    public int TiresLevel
    {
        get
        {
            return m_tiresLevel;
        }
    }

    public int SuspensionLevel
    {
        get
        {
            return m_suspensionLevel;
        }
    }

    public float DistanceFromStart
    {
        get
        {
            // Positive once the body has moved to the right of the spawner's SpawnPosition,
            // measured on x only.
            return Rigidbody.transform.position.x - MonoBehaviourSingleton<CarSpawner>.Instance.SpawnPosition.position.x;
        }
    }

    public bool Air;
    public CircleCollider2D MagnetCollider;
    static ParticleSystem m_magnetismPSPrefab;
    private ParticleSystem m_magnetismPS;

    public bool Engine
    {
        get
        {

            return m_engine;
        }
        // Writes useMotor on each motorised joint, then stores the flag. Joints destroyed during
        // play compare equal to null in Unity, so they are skipped here.
        set
        {
            foreach (WheelJoint2D motor in m_wheelJointsWithMotor)
            {
                if (motor != null)
                    motor.useMotor = value;
            }

            m_engine = value;
        }
    }

    public static System.Action<LoseReason> CarLose;
    public enum LoseReason
    {
        Die,
        OutOfFuel,
        BrokenCar,
        FlewOff
    }

    [SerializeField]
    private ParticleSystem SlipPSPrefab;
    public ParticleSystem SlipPS;
   

     private bool m_broken;

    public AudioInfo EngineSound;
    public AudioSource m_engineAudioSource;

    public bool DEBUG_ForceMaxLevel;

    private void Awake()
    {
        FuelAmount = 1f;

        m_broken = false;

        // Only direct children are checked. If several match, the last one wins.
        foreach (Transform child in transform)
        {
            if (child.gameObject.layer == LayerMask.NameToLayer("Car_base"))
                Rigidbody = child.GetComponent<Rigidbody2D>();
        }

        if (Rigidbody == null)
        {
            Debug.LogError("Vehicle is not correct");
            return;
        }

        // Fills the existing lists in place. The later loops depend on these lists, so a prefab
        // without a base body stops here and leaves them empty.
        GetComponentsInChildren<Wheel>(m_wheels);

        Stickman = GetComponentInChildren<Stickman>();

        Rigidbody.GetComponents<WheelJoint2D>(m_allWheelJoints);
        Rigidbody.GetComponents<WheelJoint2D>(m_wheelJointsWithMotor);

        // Keeps only joints that have their motor enabled in the prefab (see
        // m_wheelJointsWithMotor).
        m_wheelJointsWithMotor.RemoveAll(x => x.useMotor == false);

        if (SlipPSPrefab != null)
        {
            SlipPS = Instantiate(SlipPSPrefab, Rigidbody.transform);
            SlipPS.transform.localPosition = Vector3.zero;
        }

        CreateMagnetCollider();

        // The keys follow the pattern "<CarName>_engine", "_tire" and "_suspension". The Upgrade
        // methods write the same keys, so renaming CarName loses the saved progress.
        m_engineLevel = ObscuredPrefs.GetInt(string.Format("{0}_engine", CarName), 1);
        m_tiresLevel = ObscuredPrefs.GetInt(string.Format("{0}_tire", CarName), 1);
        m_suspensionLevel = ObscuredPrefs.GetInt(string.Format("{0}_suspension", CarName), 1);

        // A car named "Moped" counts as unlocked even if no save entry exists.
        m_unlocked = ObscuredPrefs.GetBool(string.Format("{0}_unlocked", CarName), false) || CarName == "Moped";

        InitAudio();
    }

    private void InitAudio()
    {
        // The audio source sits on the body object, so it moves with the car.
        m_engineAudioSource = Rigidbody.gameObject.AddComponent<AudioSource>();
        m_engineAudioSource.clip = EngineSound.GetAudioClipFromResource();

        // It starts at volume 0 and ProcessSound fades it in, so the engine never starts with an
        // audible jump.
        m_engineAudioSource.playOnAwake = true;
        m_engineAudioSource.volume = 0;
        m_engineAudioSource.pitch = EngineSound.Pitch;
        m_engineAudioSource.loop = true;
        m_engineAudioSource.outputAudioMixerGroup = EngineSound.MixerGroup;
        m_engineAudioSource.Play();
    }

    private void Start()
    {
        UpdateCarParameters();
    }

    void OnEnable()
    {
        // Subscribing to the static event means any car's loss turns off the engine of every
        // enabled car.
        CarLose += GameEnd;
    }

    void OnDisable()
    {
        CarLose -= GameEnd;
    }

    void GameEnd(LoseReason reason)
    {
        Debug.Log("Engine off");
        Engine = false;
    }

    private void FixedUpdate()
    {
        // Falling more than 5 units below the bottom of the world band ends the run as FlewOff. A
        // screenshot is taken first, but only if none exists yet.
        if (Rigidbody.transform.position.y < -MonoBehaviourSingleton<GameController>.Instance.Settings.WorldHeight / 2f - 5f)
        {
            if (MonoBehaviourSingleton<GameController>.Instance.GameEnded == false)
            {
                if (MonoBehaviourSingleton<ScreenshotToShare>.Instance.IsScreenshotExist() == false)
                {
                    MonoBehaviourSingleton<ScreenshotToShare>.Instance.Capture();
                }
                CarLose?.Invoke(LoseReason.FlewOff);
            }

            // After 7 more units of falling, heavy drag nearly stops the body, so it does not keep
            // falling forever.
            if (Rigidbody.transform.position.y < -MonoBehaviourSingleton<GameController>.Instance.Settings.WorldHeight / 2f - 12f)
            {
                Rigidbody.drag = 100f;
            }

            // Once off-world, fuel, magnet and breakage checks are all skipped.
            return;
        }

        if (m_broken || MonoBehaviourSingleton<GameController>.Instance.GameEnded)
            return;

        // The car counts as airborne when no wheel reports Ground. This flag drives the engine
        // pitch in ProcessSound.
        Air = !m_wheels.Exists((Wheel w) => w.Ground);
        
        ProcessFuel();
        ProcessMagnet();

        //CHECK: can car drive?
        if (m_wheelJointsWithMotor.Count == 0)
        {
            Engine = false;
            // m_broken makes later steps return early, so BrokenCar is raised only once per car.
            m_broken = true;
            if (MonoBehaviourSingleton<GameController>.Instance.GameEnded == false)
            {
                if (MonoBehaviourSingleton<ScreenshotToShare>.Instance.IsScreenshotExist() == false)
                {
                    MonoBehaviourSingleton<ScreenshotToShare>.Instance.Capture();
                }
                CarLose?.Invoke(LoseReason.BrokenCar);
            }
            return;
        }

        m_wheelJointsWithMotor.RemoveAll(x => x == null);
    }

    void Update()
    {
        ProcessSound();
    }

    void ProcessSound()
    {
        // Unscaled time lets the volume fade out even when Time.timeScale is zero.
        m_engineAudioSource.volume = Mathf.Lerp(m_engineAudioSource.volume,
            Engine && !MonoBehaviourSingleton<GameController>.Instance.Paused ? EngineSound.Volume : 0,
             Time.unscaledDeltaTime * 1.5f);

        if (Engine == true)
        {
            // While airborne the pitch rises by one above its base value, and it eases back down
            // on landing.
            m_engineAudioSource.pitch = Mathf.Lerp(m_engineAudioSource.pitch, Air ? EngineSound.Pitch + 1f : EngineSound.Pitch, Time.deltaTime * 2f);
        }
        else
        {
            // With the engine off, the pitch slides toward 0.2, giving a winding-down sound.
            m_engineAudioSource.pitch = Mathf.Lerp(m_engineAudioSource.pitch, 0.2f, Time.deltaTime * 3f);
        }
    }

    void ProcessMagnet()
    {
        // This runs inside FixedUpdate, where Time.deltaTime returns the fixed step, so the timer
        // counts down in real physics seconds.
        if (MagnetTimeLeft > 0)
        {
            MagnetCollider.gameObject.SetActive(true);
            MagnetCollider.enabled = true;

            if (m_magnetismPS.isPlaying == false)
            {
                m_magnetismPS.Play(true);
            }
            MagnetTimeLeft -= Time.deltaTime;
        }
        else
        {
            // The timer is clamped at zero. Only the collider is disabled; its GameObject stays
            // active.
            MagnetTimeLeft = 0;
            MagnetCollider.enabled = false;
            if (m_magnetismPS.isPlaying == true)
            {
                m_magnetismPS.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }

    void ProcessFuel()
    {
        if (Engine == true)
        {
            // The engine level sets the burn rate. For example, level 10 gives t = 9/19 ≈ 0.474,
            // so about 0.011 - 0.009 × 0.474 ≈ 0.0067 per second.
            FuelAmount -= Mathf.Lerp(MinLevelFuelConsumption, MaxLevelFuelConsumption, (m_engineLevel - 1) / 19f) * Time.fixedDeltaTime;
        }

        if (FuelAmount <= 0f)
        {
            Engine = false;
            // An empty tank cuts the motor at once, but the run is lost only when speed drops
            // below 1. This lets the car coast onward.
            if (Rigidbody.velocity.magnitude < 1f)
            {
                if (MonoBehaviourSingleton<GameController>.Instance.GameEnded == false)
                {
                    if (!MonoBehaviourSingleton<ScreenshotToShare>.Instance.IsScreenshotExist())
                    {
                        MonoBehaviourSingleton<ScreenshotToShare>.Instance.Capture();
                    }
                    CarLose?.Invoke(LoseReason.OutOfFuel);
                }
                return;
            }
        }
    }

    public void Refuel()
    {
        FuelAmount = 1f;
        Engine = true;
    }

    public void MagnetRefuel()
    {
        MagnetTimeLeft = MagnetTime;
    }

    /// <summary>
    /// The level rises without an upper limit. Mathf.Lerp clamps t to 1, so levels above 20 act the
    /// same as level 20.
    /// </summary>
    public void UpgradeEngine()
    {
        m_engineLevel++;

        ObscuredPrefs.SetInt(string.Format("{0}_engine", CarName), m_engineLevel);

        GameAnalytics.NewDesignEvent(string.Format("CarUpgrade:{0}:Engine", CarName), m_engineLevel);

        UpdateCarParameters();
    }

    public void UpgradeTires()
    {
        m_tiresLevel++;

        ObscuredPrefs.SetInt(string.Format("{0}_tire", CarName), m_tiresLevel);

        GameAnalytics.NewDesignEvent(string.Format("CarUpgrade:{0}:Tire", CarName), m_tiresLevel);

        UpdateCarParameters();
    }

    public void UpgradeSuspension()
    {
        m_suspensionLevel++;

        ObscuredPrefs.SetInt(string.Format("{0}_suspension", CarName), m_suspensionLevel);

        GameAnalytics.NewDesignEvent(string.Format("CarUpgrade:{0}:Suspension", CarName), m_suspensionLevel);

        UpdateCarParameters();
    }

    public void UpdateCarParameters()
    {
        foreach (WheelJoint2D wheelJoint in m_wheelJointsWithMotor)
        {
            // JointMotor2D is a struct, so the copy has to be edited and then assigned back, or
            // the change is lost.
            var motor = wheelJoint.motor;
            // For example, level 10 gives t ≈ 0.474, so the torque is about 50 + 150 × 0.474 ≈
            // 121.
            motor.maxMotorTorque = Mathf.Lerp(MinLevelMotorForce, MaxLevelMotorForce, (m_engineLevel - 1) / 19f);
            motor.motorSpeed = Mathf.Lerp(MinLevelMotorSpeed, MaxLevelMotorSpeed, (m_engineLevel - 1) / 19f);
            wheelJoint.motor = motor;
            // This reapplies the current Engine state, because the writes above do not set
            // useMotor.
            wheelJoint.useMotor = Engine;
        }

        foreach (WheelJoint2D wheelJoint in m_allWheelJoints)
        {
            // Suspension level moves the anchor's y between -0.8 and -0.6 and raises damping. It
            // applies to every wheel joint, including ones without a motor.
            wheelJoint.anchor = new Vector2(wheelJoint.anchor.x, Mathf.Lerp(MinLevelSuspensionHeight, MaxLevelSuspensionHeight, (m_suspensionLevel - 1) / 19f));
            var suspension = wheelJoint.suspension;
            suspension.dampingRatio = Mathf.Lerp(MinLevelDamping, MaxLevelDamping, (m_suspensionLevel - 1) / 19f);
            wheelJoint.suspension = suspension;
        }

        foreach (var wheel in m_wheels)
        {
            // This edits sharedMaterial, so any other collider using the same physics material
            // also gets the new friction.
            wheel.Rigidbody.sharedMaterial.friction = Mathf.Lerp(MinLevelTiresFriction, MaxLevelTiresFriction, (m_tiresLevel - 1) / 19f);
        }
    }

    public void Unlock()
    {
        m_unlocked = true;

        ObscuredPrefs.SetBool(string.Format("{0}_unlocked", CarName), true);

        if (OnUnlock != null)
            OnUnlock(this);
    }

    void CreateMagnetCollider()
    {
        // The trigger is parented to the body at its origin, so it follows the car. Its radius is
        // fixed from MagnetRadius at creation time.
        GameObject magnetColliderObject = new GameObject("Magnet");
        magnetColliderObject.transform.parent = Rigidbody.transform;
        magnetColliderObject.transform.localPosition = Vector3.zero;
        magnetColliderObject.layer = LayerMask.NameToLayer("Magnet_collider");

        MagnetCollider = magnetColliderObject.AddComponent<CircleCollider2D>();
        MagnetCollider.radius = MagnetRadius;
        MagnetCollider.isTrigger = true;

        // The particle prefab is loaded from Resources once and cached in a static field that all
        // cars share.
        if (m_magnetismPSPrefab == null)
        {
            m_magnetismPSPrefab = Resources.Load<ParticleSystem>("PS/MagnetismPS");
        }

        m_magnetismPS = Instantiate(m_magnetismPSPrefab, magnetColliderObject.transform);
    }

    /// <summary>
    /// Sends the same three design events as the Upgrade methods, without writing any prefs.
    /// </summary>
    void SaveParameters()
    {
        GameAnalytics.NewDesignEvent(string.Format("CarUpgrade:{0}:Engine", CarName), m_engineLevel);
        GameAnalytics.NewDesignEvent(string.Format("CarUpgrade:{0}:Tire", CarName), m_tiresLevel);
        GameAnalytics.NewDesignEvent(string.Format("CarUpgrade:{0}:Suspension", CarName), m_suspensionLevel);
    }
}
