using System;
using UnityEngine;

public class GameGoManager
{
    private const float MinBloodDeltaTime = 0.2f;

    private const string shadowPrefabPath = "Others/Shadow";

    private const string playerShadowPath = "Others/PlayerShadow";

    private float lastBloodTime;

    private GameObject shadowPrefab;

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
        UnityEngine.Object obj = Resources.Load(path);
        return obj;
    }

    internal GameObject InstantGo(string path)
    {
        GameObject gameObject = this.GetGoByPath(path) as GameObject;
        if (gameObject == null)
        {
            Debug.LogError("找不到模型：" + path);
            return null;
        }
        GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
        return gameObject2;
    }

    internal void GenerateBeHitEffect(Transform srcTrans)
    {
        if (Time.realtimeSinceStartup - this.lastBloodTime > MinBloodDeltaTime)
        {
            this.GenerateEffect("BeHitEffect2", null, srcTrans.position, 0.8f);
            this.lastBloodTime = Time.realtimeSinceStartup;
        }
    }

    internal void GenerateLandedEffect(Transform srcTrans)
    {
        this.GenerateEffect("CFXM3_Hit_SmokePuff", srcTrans, new Vector3(0f, 0.5f, 0f), 0.8f);
    }

    internal GameObject GenerateEffect(string effectName, Transform srcTransform, Vector3 addPos, float maxLife)
    {
        GameObject gameObject = Resources.Load("Particles/" + effectName) as GameObject;
        if (gameObject == null)
        {
            return null;
        }
        Vector3 vector = (!(srcTransform != null)) ? addPos : srcTransform.position;
        GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject, vector, Quaternion.identity) as GameObject;
        gameObject2.transform.position = vector;
        gameObject2.SetActive(true);
        LifeTime lifeTime = gameObject2.AddComponent<LifeTime>();
        lifeTime.MaxLifeTime = maxLife;
        if (srcTransform != null)
        {
            gameObject2.transform.parent = srcTransform;
            gameObject2.transform.localRotation = Quaternion.identity;
            gameObject2.transform.localPosition = addPos;
        }
        return gameObject2;
    }

    internal void GenerateDeadBody(Vector3 orgPos, Quaternion rot, Vector3 force, string deadBodyPath)
    {
        GameObject gameObject = this.GetGoByPath(deadBodyPath) as GameObject;
        if (gameObject == null)
        {
            Debug.LogError("找不到模型：" + deadBodyPath);
            return;
        }
        GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject, orgPos + this.defaultBodyHeight, rot) as GameObject;
        gameObject2.SetActive(true);
        Utility.addComponent<LifeTime>(gameObject2);
        Rigidbody[] componentsInChildren = gameObject2.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rigidbody in componentsInChildren)
        {
            rigidbody.gameObject.layer = LayerManager.DeadBody;
            rigidbody.gameObject.AddComponent<GenerateBlood>();
            rigidbody.AddForce(force, ForceMode.Impulse);
        }
        this.GenerateEffect(Define.Particle_DeadBody, null, orgPos, 1.5f);
        if (AudioManager.IsEnableSound())
        {
            AudioSource audioSource = gameObject2.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject2.AddComponent<AudioSource>();
            }
            AudioClip audioByName = GameGoManager.Instance.GetAudioByName(Define.Sound_BrokenAllBody);
            if (audioByName != null)
            {
                audioSource.clip = audioByName;
                audioSource.Play();
            }
        }
    }

    internal void GenerateDeadBody(Vector3 orgPos, Quaternion rot, Vector3 force)
    {
        this.GenerateDeadBody(orgPos, rot, force, Define.DeadBodyModel);
    }

    internal GameObject GetShadow()
    {
        if (this.shadowPrefab == null)
        {
            this.shadowPrefab = (this.GetGoByPath(shadowPrefabPath) as GameObject);
        }
        GameObject gameObject = UnityEngine.Object.Instantiate(this.shadowPrefab) as GameObject;
        gameObject.SetActive(true);
        return gameObject;
    }

    internal GameObject GetPlayerShadow()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate(this.GetGoByPath(playerShadowPath)) as GameObject;
        gameObject.SetActive(true);
        return gameObject;
    }
}
