/*
 * Each physics step maps source.weight onto the bound shader value: weight 0 gives 10 and weight 1
 * gives 0.2, with Lerp clamping weight to 0..1.
 */
using UnityEngine;

public class SelfIllumination : MonoBehaviour
{

	public ShaderParameterBinder lightness;

    public Interaction source;

    void Start ()
    {
        lightness = GetComponent<ShaderParameterBinder>();
    }
	
	void FixedUpdate()
    {
        lightness.Value = Mathf.Lerp(10f, 0.2f, source.weight);
	}
}
