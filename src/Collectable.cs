/*
 * Makes a trigger pickup. Awake attaches a glow and caches one particle system per concrete
 * subclass, loaded from Resources by type name. When a car-layer collider enters, the pickup marks
 * itself collected and runs the subclass OnCollect hook. It then raises the static
 * OnCollectablePickup event, emits a particle, plays a sound, logs an analytics event and hides
 * its glow, renderer and collider. A magnet-layer collider instead calls Magnetized while the car
 * has magnet time. ResetCollectable restores the visible state and the position captured in Start,
 * so LevelPattern can reuse the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider2D))]
public class Collectable : MonoBehaviour
{
    public static UnityAction<Collectable> OnCollectablePickup;

    public Color GlowColor = Color.white;
    public float GlowScale = 1;

    private CollectableGlow m_glow;

    protected bool m_collected;
    protected bool m_allowCollect = true;
    protected bool m_magnetized;

    private string[] m_maskLayers = new string[] {"Car_base", "Car_wheel", "Body"};
    /// <summary>
    /// Keyed by runtime subclass type, so all instances of one type share the particle system
    /// instantiated by the first Awake of that type.
    /// </summary>
    private static Dictionary<Type, ParticleSystem> m_collectablePS = new Dictionary<Type, ParticleSystem>();
    private Renderer m_renderer;
    private Collider2D m_collider;
    private Vector3 m_startPosition;

    public virtual void Awake()
    {
        m_renderer = GetComponentInChildren<MeshRenderer>();
        m_collider = GetComponent<Collider2D>();

        m_glow = CollectableGlow.Create(GlowColor, GlowScale);
        m_glow.transform.SetParent(transform);
        m_glow.transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
        m_glow.Show();

        // When no resource exists for the type, nothing is cached, so every later Awake of that
        // type retries the load.
        if (!m_collectablePS.ContainsKey(GetType()))
        {
            var ps = Resources.Load<ParticleSystem>(string.Format("PS/{0}_collectPS", GetType()));
            if (ps != null)
            {
                var pi = Instantiate(ps);
                if (pi != null)
                {
                    m_collectablePS.Add(GetType(), pi);
                }
            }
        }
    }

    public virtual void Start()
    {
        // This is the local position that ResetCollectable puts back.
        m_startPosition = transform.localPosition;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // m_collected stops a second trigger from counting between pickup and the collider being
        // disabled, and no pickups are accepted after the game has ended.
        if (!m_collected && !MonoBehaviourSingleton<GameController>.Instance.GameEnded && m_allowCollect)
        {
            // Bitmask test, for example: an object on layer 9 gives 1 << 9 = 512, and a nonzero
            // AND with the mask means it is on one of the three car layers.
            if ((LayerMask.GetMask(m_maskLayers) & (1 << collision.gameObject.layer)) != 0)
            {
                m_collected = true;

                OnCollect();

                if (OnCollectablePickup != null)
                {
                    OnCollectablePickup(this);
                }

                // The one shared instance is moved here for each pickup, so it emits a single
                // particle at the latest pickup's spot.
                if (m_collectablePS.ContainsKey(GetType()))
                {
                    m_collectablePS[GetType()].transform.position = transform.position;
                    m_collectablePS[GetType()].Emit(1);
                }

                var source = MonoBehaviourSingleton<SoundController>.Instance.GetSource(string.Format("{0}_collect", GetType()));
                if (source != null)
                {
                    if (source.outputAudioMixerGroup == null)
                    {
                        // Only the first mixer group matching "Collectable" is taken, and it is
                        // assigned once per source because later pickups find it already set.
                        source.outputAudioMixerGroup = SoundController.GetMasterMixer().FindMatchingGroups("Collectable")[0];
                    }

                    source.PlayOneShot(source.clip);
                }

                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Collectable:Collected:" + GetType());

                if (m_glow != null)
                    m_glow.Hide();

                // The disabled collider receives no triggers until ResetCollectable enables it
                // again.
                m_renderer.enabled = m_collider.enabled = false;
            }
            else if ((LayerMask.GetMask(new string[] { "Magnet_collider" }) & (1 << collision.gameObject.layer)) != 0)
            {
                // Magnetized runs each time the magnet collider enters, as long as the car's
                // magnet timer is nonzero.
                if (MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar != null && MonoBehaviourSingleton<CarSpawner>.Instance.CurrentCar.MagnetTimeLeft != 0)
                {
                    this.Magnetized();
                    m_magnetized = true;
                }
            }
        }
    }

    public virtual void ResetCollectable()
    {
        if (m_glow != null)
            m_glow.Show();

        m_collected = m_magnetized = false;
        m_renderer.enabled = m_collider.enabled = true;
        transform.localPosition = m_startPosition;
    }

    /// <summary>
    /// Empty hooks that subclasses override to add behaviour.
    /// </summary>
    public virtual void Magnetized()
    {
    }

    public virtual void OnCollect()
    {
    }
}
