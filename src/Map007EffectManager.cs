/*
 * Plays one randomly chosen particle effect from allEffects at a time. All effects are hidden at
 * Start. The timer starts at interval, so the first effect begins on the first Update. The timer
 * resets when an effect starts and keeps running while it plays for 6 s. The next effect therefore
 * starts about 7 s after the previous one started, leaving a gap of roughly one second.
 */
using System;
using UnityEngine;

public class Map007EffectManager : MonoBehaviour
{
    private const float interval = 7f;

    private const float effectMaxLife = 6f;

    public GameObject[] allEffects;

    private float effectLife;

    private GameObject currentEffect;

    private float time = interval;

    private void Start()
    {
        this.disableAllEffect();
    }

    private void Update()
    {
        this.time += TimeSystem.Instance.GetDeltaTime();
        if (this.time > interval && this.currentEffect == null)
        {
            int index = UnityEngine.Random.Range(0, this.allEffects.Length);
            this.currentEffect = this.allEffects[index];
            this.currentEffect.SetActive(true);
            ParticleSystem particle = this.currentEffect.GetComponent<ParticleSystem>();
            // Simulating to time zero before Play restarts the particle system from a clean state
            // each time it is chosen.
            particle.Simulate(0f);
            particle.Play();
            this.time = 0f;
            this.effectLife = 0f;
        }
        if (this.currentEffect != null)
        {
            this.effectLife += TimeSystem.Instance.GetDeltaTime();
            if (this.effectLife > effectMaxLife)
            {
                this.currentEffect.GetComponent<ParticleSystem>().Stop();
                this.currentEffect.SetActive(false);
                this.currentEffect = null;
            }
        }
    }

    private void disableAllEffect()
    {
        GameObject[] effects = this.allEffects;
        for (int i = 0; i < effects.Length; i++)
        {
            GameObject effect = effects[i];
            effect.SetActive(false);
        }
    }
}
