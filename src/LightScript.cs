/*
 * Pulses the attached light between MinIntensity and MaxIntensity every CycleTime seconds. At t=0
 * the cosine is 1, giving MaxIntensity, and at half a cycle it reaches MinIntensity.
 */
using UnityEngine;

public class LightScript : MonoBehaviour
{
    public float MinIntensity = 1f;

    public float MaxIntensity = 2f;

    public float CycleTime = 0.3f;

    private void Start()
    {
    }

    private void Update()
    {
        if (base.light == null)
        {
            return;
        }
        base.light.intensity = (Mathf.Cos(Time.time * Mathf.PI * 2f / this.CycleTime) + 1f) * 0.5f * (this.MaxIntensity - this.MinIntensity) + this.MinIntensity;
    }
}
