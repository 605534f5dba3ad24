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
        base.light.intensity = (Mathf.Cos(Time.time * 3.14159274f * 2f / this.CycleTime) + 1f) * 0.5f * (this.MaxIntensity - this.MinIntensity) + this.MinIntensity;
    }
}
