/*
 * Drives a day cycle from DayTimeController.self.time on every frame. It rotates the sun about the
 * vertical axis, feeds a sine-based sun height to the shader binders and the night binder, and
 * sets ambient light color and intensity.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyController : MonoBehaviour {


    float dayTime;

    public Color[] ambientColors;

    public Transform sun;

    public List<ShaderParameterBinder> binders;

    public ShaderParameterBinder night;

    public float overallIntensity = 0.5f;

    float sunHi(){
       if (dayTime < 0.5)
       {
           return 1 - Mathf.Abs(dayTime - 0.25f) / 0.25f;
       }
       else {
           return -(1 - Mathf.Abs(dayTime - 0.75f) / 0.25f);
       }
    }

    Color getAmbientColor() {
        int n = ambientColors.Length;

        // For example, with 4 colors and dayTime 0.6, 0.6*4 = 2.4, so first is 2, second is 3 and
        // k is 0.4.
        int first = (int)(dayTime * n);        
        first %= ambientColors.Length;
        // The index wraps, so the last color blends back into the first.
        int second = (first + 1) % ambientColors.Length;
        float k = dayTime * n - first;

        return Color.Lerp(ambientColors[first], ambientColors[second], k);
    }
	// Update is called once per frame
	void Update () {
        
        dayTime = DayTimeController.self.time;

        // This is computed before wrapping, which is harmless because the sine is periodic over
        // whole days.
        float hi = Mathf.Sin(2 * Mathf.PI * dayTime);
		
        if (dayTime >=1)
        {
            dayTime -= Mathf.Floor(dayTime);
        }
        if (binders != null)
        foreach (var b in binders)
        {
            b.Value = 0.4f * hi;
        }

        if (night)
        night.Value = Mathf.Max(0,0.7f - hi * 2);

        if (sun != null)
            sun.localRotation = Quaternion.Euler(0, 360 * dayTime, 0);

        RenderSettings.ambientLight = getAmbientColor();
        // As the sine runs from -1 to 1, intensity spans 0.5 to 1.1 times overallIntensity.
        RenderSettings.ambientIntensity = overallIntensity * (0.8f + 0.3f * hi);
	}
}
