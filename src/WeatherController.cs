/*
 * Runs a day–night cycle. DayTime advances each frame and wraps at 24. The sun and moon are placed
 * on opposite sides of a circle, 15 degrees per hour. Every 0.3 seconds UpdateColors finds the two
 * schemes around the current hour, sorted by DayTime, and blends them into a separate working
 * scheme, which is then applied. Rain may start at random in any frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WeatherController : MonoBehaviour
{
    public float TimeMultiplier = 1.0f;
    public bool AutoTime = true;
    
    public Transform Sun;
    public Transform Moon;
    //Time of day from 0 to 24
    [Range(0.0f, 24.0f)]
    public float DayTime;
    
    public List<ColorScheme> Schemes = new List<ColorScheme>();
    
    public ParticleSystem RainPS;
    
    private int m_currentSchemeIndex;
    private ColorScheme m_currentScheme;
    private ColorScheme m_prevScheme;
    private ColorScheme m_nextScheme;
    
    public void Awake()
    {
        // The start hour is random in the range 6 to 14, since Random.value lies between 0 and 1.
        DayTime = 14 - Random.value * 8;
        // The schemes must be sorted by hour for UpdatePrevAndNextScheme's neighbour search and
        // its midnight wrap.
        Schemes = Schemes.OrderBy(x=>x.DayTime).ToList();
        
        UpdatePrevAndNextScheme();
        
        // Creates a working scheme separate from every entry in Schemes, seeded from the previous
        // scheme, which LerpBetween and SetScheme then use.
        m_currentScheme = ScriptableObject.CreateInstance(typeof(ColorScheme)) as ColorScheme;
        m_currentScheme.CopyValues(m_prevScheme);
        
        InvokeRepeating("UpdateColors", 0, 0.3f);
    }
    
    // Update sun
    public void UpdateSun()
    {
        var parentPos = Sun.parent.position;
        var pos = Sun.position;
        // Finds the body's current angle around its parent. Subtracting it gives a rotation to an
        // absolute position, so the turns do not add up from frame to frame.
        var a = Mathf.Atan2(parentPos.y - pos.y, parentPos.x - pos.x) * -Mathf.Rad2Deg;

        // 15 degrees per hour covers 360 degrees in 24 hours. The −90 offset and the moon's +90
        // keep the two bodies 180 degrees apart.
        var angle = DayTime * 15 - 90.0f - a; 
        Sun.RotateAround(Sun.parent.position, Vector3.forward, -angle);
    }
    
    // Update moon
    public void UpdateMoon()
    {
        var parentPos = Moon.parent.position;
        var pos = Moon.position;
        var a = Mathf.Atan2(parentPos.y - pos.y, parentPos.x - pos.x) * -Mathf.Rad2Deg;

        var angle = DayTime * 15 + 90.0f - a; 
        Moon.RotateAround(Sun.parent.position, Vector3.forward, -angle);
        // RotateAround also turns the object itself, so the moon's rotation is reset to keep it
        // upright.
        Moon.transform.rotation = Quaternion.identity;
    }
    
    public void UpdateColors()
    {
        UpdatePrevAndNextScheme();
        
        float t = 0f;
        if(m_prevScheme.DayTime < m_nextScheme.DayTime)
        {
            // With schemes at 6 and 18 and DayTime 12, t = 6 / 12 = 0.5.
            t = (DayTime - m_prevScheme.DayTime) / (m_nextScheme.DayTime - m_prevScheme.DayTime);
        }
        else
        {
            // Past midnight the previous scheme's hour is still yesterday's.
            float sincePrev = DayTime >= m_prevScheme.DayTime ? DayTime - m_prevScheme.DayTime : DayTime + 24f - m_prevScheme.DayTime;
            // With previous 18, next 6 and DayTime 2, sincePrev = 2 + 24 − 18 = 8 and the span is
            // 24 + 6 − 18 = 12, so t ≈ 0.67. A single scheme gives prev = next and a span of 24.
            t = sincePrev / (24f + m_nextScheme.DayTime - m_prevScheme.DayTime);
        }
        m_currentScheme.LerpBetween(m_prevScheme, m_nextScheme, t);
        
        m_currentScheme.SetScheme();
    }
    
    public void UpdatePrevAndNextScheme()
    {
        for (int i = 0; i < Schemes.Count; i++)
        {
            if (i + 1 < Schemes.Count)
            {
                // Looks for the pair whose hours bracket DayTime. With no such pair, the loop
                // reaches the last scheme and wraps to the first. This covers hours after the last
                // scheme and before the first.
                if (Schemes[i].DayTime <= DayTime && Schemes[i + 1].DayTime > DayTime)
                {
                    m_prevScheme = Schemes[i];
                    m_nextScheme = Schemes[i + 1];
                    
                    break;
                }
            }
            else
            {
                m_prevScheme = Schemes[i];
                m_nextScheme = Schemes[0];
            }
        }
    }

    public void Update()
    {
        if (AutoTime == true)
        {
            // At a multiplier of 1, one real second advances one game hour.
            DayTime += Time.deltaTime * TimeMultiplier;
        }

        // Rain starts with a chance of 0.0001 per frame while stopped, about once every 10,000
        // frames on average.
        if (RainPS.isStopped == true && Random.value < 0.0001f)
        {
            RainPS.Play();
        }
        
        if (DayTime >= 24.0f)
        {
            // Subtracting 24 instead of resetting to zero keeps any overshoot past midnight.
            DayTime -= 24.0f;
        }
        
        UpdateSun();
        UpdateMoon();
    }
}
