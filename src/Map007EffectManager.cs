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
            int num = UnityEngine.Random.Range(0, this.allEffects.Length);
            this.currentEffect = this.allEffects[num];
            this.currentEffect.SetActive(true);
            ParticleSystem component = this.currentEffect.GetComponent<ParticleSystem>();
            component.Simulate(0f);
            component.Play();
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
        GameObject[] array = this.allEffects;
        for (int i = 0; i < array.Length; i++)
        {
            GameObject gameObject = array[i];
            gameObject.SetActive(false);
        }
    }
}
