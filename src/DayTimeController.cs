/*
 * Runs a day-night cycle as a time value from 0 to 1 that advances with real time, one cycle
 * lasting dayLength + nightLength seconds. OnSunrise and OnSunset each fire once per cycle at the
 * points derived in Awake. SkipNight schedules a jump to just before sunrise, and self holds the
 * last awakened instance.
 */
using UnityEngine;

public class DayTimeController : MonoBehaviour
{

    public static DayTimeController self;

    public float dayLength;

    public float nightLength;

    [SerializeField]
    protected UnityEngine.Events.UnityEvent onSunrise;
    [SerializeField]
    protected UnityEngine.Events.UnityEvent onSunset;

    private float delta;

    private float sunrise;

    private float sunset;

    public float time;

    public UnityEngine.Events.UnityEvent OnSunrise
    {
        get
        {
            // Creates each event on first access, so listeners can be added even when none was
            // serialized.
            return onSunrise = onSunrise ?? new UnityEngine.Events.UnityEvent();
        }
    }

    public UnityEngine.Events.UnityEvent OnSunset
    {
        get
        {
            return onSunset = onSunset ?? new UnityEngine.Events.UnityEvent();
        }
    }

    private void Awake()
    {
        self = this;
        // Example: day 60, night 40 gives delta 0.01 per second and shiftDelta 0.05, so sunrise is
        // 0.95 and sunset 0.55; the day, spanning the wrap, covers 0.6 = 60/100 of the cycle.
        delta = 1f / (dayLength + nightLength);
        float shiftDelta = (dayLength - nightLength) * delta * 0.25f;
        sunrise = -shiftDelta;
        sunset = 0.5f + shiftDelta;
        if (sunrise < 0) sunrise++;
    }

    private bool sunriseRaised;

    private bool sunsetRaised;

    private void Update()
    {
        time += delta * Time.deltaTime;
        // The flags let each event fire once per cycle until the wrap below resets both.
        if (!sunriseRaised && time > sunrise)
        {
            OnSunrise.Invoke();
            sunriseRaised = true;
        }

        if (!sunsetRaised && time > sunset)
        {
            OnSunset.Invoke();
            sunsetRaised = true;
        }
        if(time > 1)
        {
            // Subtracting 1 rather than zeroing keeps the overshoot past the wrap.
            time -= 1;
            sunriseRaised = false;
            sunsetRaised = false;
        }
    }

    private void Skip()
    {
        // Lands just before sunrise so the next Update raises OnSunrise; a jump back over the
        // wrap starts a new cycle.
        if (time > sunrise) sunriseRaised = sunsetRaised = false;
        time = sunrise- 0.0001f;
    }

    public bool SkipNight(float intime)
    {
        // Night runs from sunset to sunrise, over the wrap when sunrise comes before sunset.
        if(sunset < sunrise ? time > sunset && time < sunrise : time > sunset || time < sunrise)
        {
            // Skip runs after intime seconds via Invoke by name; in daytime nothing is scheduled
            // and false is returned.
            Invoke("Skip", intime);
            return true;
        }
        return false;
    }
}
