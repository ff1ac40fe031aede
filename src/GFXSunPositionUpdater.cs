/*
 * While enabled, sets the renderer material's "_SunVector" to the opposite of the sun's forward
 * once per second. The cor guard keeps a second enable from starting a duplicate loop, and
 * disabling stops the loop.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class GFXSunPositionUpdater : MonoBehaviour {

    public Transform sun;

    private Coroutine cor;

    private void OnEnable()
    {
        if(cor == null) cor = StartCoroutine(TimerUpdate());
    }

    private void OnDisable()
    {
        StopCoroutine(cor);
        cor = null;
    }

    private IEnumerator TimerUpdate()
    {
        while(true)
        {
            GetComponent<Renderer>().material.SetVector("_SunVector", -sun.forward.normalized);
            yield return new WaitForSeconds(1f);
        }
    }
}
