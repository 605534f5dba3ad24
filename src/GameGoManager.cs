/*
 * Loads assets through Unity's Resources folder and spawns short-lived scene objects from them:
 * particle effects, hit and landing effects, ragdoll dead bodies with sound, and blob shadows. All
 * access goes through the static Instance. Effects and dead bodies are built on GenerateEffect and
 * GetGoByPath, which return null or log an error when a path does not load. Two pieces of state
 * carry over between calls: the time of the last hit effect, which throttles blood spawning, and a
 * cached shadow prefab that is loaded on the first GetShadow call.
 */
using System;
using UnityEngine;

public class GameGoManager
{
    /// <summary>
    /// Minimum real-time gap, in seconds, between two hit effects spawned by GenerateBeHitEffect.
    /// </summary>
    private const float MinBloodDeltaTime = 0.2f;

    private const string shadowPrefabPath = "Others/Shadow";

    private const string playerShadowPath = "Others/PlayerShadow";

    /// <summary>
    /// Starts at zero, so the first hit effect needs more than 0.2 s of real time since startup.
    /// </summary>
    private float lastBloodTime;

    private GameObject shadowPrefab;

    /// <summary>
    /// World offset added to the spawn position of a dead body, lifting it one unit above the given
    /// point.
    /// </summary>
    private Vector3 defaultBodyHeight = new Vector3(0f, 1f, 0f);

    public static readonly GameGoManager Instance = new GameGoManager();

    public AudioClip GetAudioByName(string name)
    {
        return this.GetGoByPath("Audios/" + name) as AudioClip;
    }

    public GameObject GetParticleByName(string name)
    {
        return GameObjectManager.Instance.CreateGameObject("Particles/" + name);
    }

    public GameObject GetParticleByName(string name, Vector3 pos)
    {
        return GameObjectManager.Instance.CreateGameObject("Particles/" + name, pos);
    }

    public UnityEngine.Object GetGoByPath(string path)
    {
        return Resources.Load(path);
    }

    /// <summary>
    /// Loads the prefab at path and returns a fresh instance, or logs the path and returns null
    /// when nothing loadable is a GameObject.
    /// </summary>
    internal GameObject InstantGo(string path)
    {
        GameObject prefab = this.GetGoByPath(path) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("找不到模型：" + path);
            return null;
        }
        return UnityEngine.Object.Instantiate(prefab) as GameObject;
    }

    internal void GenerateBeHitEffect(Transform srcTrans)
    {
        // Uses realtimeSinceStartup, so the throttle ignores pause and time scaling. For hits at
        // 1.00, 1.10 and 1.25 s, effects spawn at 1.00 and 1.25, because 1.25 − 1.00 = 0.25 > 0.2.
        if (Time.realtimeSinceStartup - this.lastBloodTime > MinBloodDeltaTime)
        {
            // A null transform makes GenerateEffect treat the source position as a world position,
            // so the blood effect stays where the hit happened and does not follow the target.
            this.GenerateEffect("BeHitEffect2", null, srcTrans.position, 0.8f);
            this.lastBloodTime = Time.realtimeSinceStartup;
        }
    }

    internal void GenerateLandedEffect(Transform srcTrans)
    {
        // The offset is local to srcTrans, so the smoke puff is parented half a unit above the
        // transform's origin.
        this.GenerateEffect("CFXM3_Hit_SmokePuff", srcTrans, new Vector3(0f, 0.5f, 0f), 0.8f);
    }

    /// <summary>
    /// Returns null without logging when the particle prefab is missing. With no source transform,
    /// addPos is the world position. With a source transform, the effect spawns at the source,
    /// becomes its child with identity local rotation, and addPos becomes a local offset. The added
    /// LifeTime removes it after maxLife seconds.
    /// </summary>
    internal GameObject GenerateEffect(string effectName, Transform srcTransform, Vector3 addPos, float maxLife)
    {
        GameObject prefab = Resources.Load("Particles/" + effectName) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        Vector3 position = (srcTransform == null) ? addPos : srcTransform.position;
        GameObject effect = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity) as GameObject;
        effect.transform.position = position;
        effect.SetActive(true);
        LifeTime lifeTime = effect.AddComponent<LifeTime>();
        lifeTime.MaxLifeTime = maxLife;
        // Parenting happens before localPosition is set so that addPos is measured in the source's
        // space and not in world space.
        if (srcTransform != null)
        {
            effect.transform.parent = srcTransform;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localPosition = addPos;
        }
        return effect;
    }

    internal void GenerateDeadBody(Vector3 orgPos, Quaternion rot, Vector3 force, string deadBodyPath)
    {
        GameObject prefab = this.GetGoByPath(deadBodyPath) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("找不到模型：" + deadBodyPath);
            return;
        }
        // The body spawns one unit above orgPos, while the dead-body particle effect below uses
        // orgPos unchanged.
        GameObject deadBody = UnityEngine.Object.Instantiate(prefab, orgPos + this.defaultBodyHeight, rot) as GameObject;
        deadBody.SetActive(true);
        Utility.addComponent<LifeTime>(deadBody);
        Rigidbody[] rigidbodies = deadBody.GetComponentsInChildren<Rigidbody>();
        // Each ragdoll part is moved to the DeadBody layer, given a GenerateBlood component, and
        // pushed by the same impulse, so the parts scatter together in the direction of force.
        foreach (Rigidbody rigidbody in rigidbodies)
        {
            rigidbody.gameObject.layer = LayerManager.DeadBody;
            rigidbody.gameObject.AddComponent<GenerateBlood>();
            rigidbody.AddForce(force, ForceMode.Impulse);
        }
        this.GenerateEffect(Define.Particle_DeadBody, null, orgPos, 1.5f);
        // Sound is optional. An AudioSource already on the prefab is reused, otherwise one is
        // added, and playback is skipped if the clip does not load.
        if (AudioManager.IsEnableSound())
        {
            AudioSource audioSource = deadBody.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = deadBody.AddComponent<AudioSource>();
            }
            AudioClip clip = GameGoManager.Instance.GetAudioByName(Define.Sound_BrokenAllBody);
            if (clip != null)
            {
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }

    internal void GenerateDeadBody(Vector3 orgPos, Quaternion rot, Vector3 force)
    {
        this.GenerateDeadBody(orgPos, rot, force, Define.DeadBodyModel);
    }

    /// <summary>
    /// The shadow prefab is loaded once and then cached in shadowPrefab for every later call.
    /// </summary>
    internal GameObject GetShadow()
    {
        if (this.shadowPrefab == null)
        {
            this.shadowPrefab = (this.GetGoByPath(shadowPrefabPath) as GameObject);
        }
        GameObject shadow = UnityEngine.Object.Instantiate(this.shadowPrefab) as GameObject;
        shadow.SetActive(true);
        return shadow;
    }

    /// <summary>
    /// Unlike GetShadow, this reloads the player shadow through Resources on every call.
    /// </summary>
    internal GameObject GetPlayerShadow()
    {
        GameObject shadow = UnityEngine.Object.Instantiate(this.GetGoByPath(playerShadowPath)) as GameObject;
        shadow.SetActive(true);
        return shadow;
    }
}
