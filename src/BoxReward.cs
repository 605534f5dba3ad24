/*
 * Makes a breakable box. On Start it adds an enlarged trigger collider and a kinematic rigidbody.
 * The first trigger from an object on the AttackMonster layer does the following: it shows a hit
 * effect, spawns a broken copy whose pieces are pushed away under gravity, plays a break sound,
 * drops random gold above the box and destroys it.
 */
using UnityEngine;

public class BoxReward : MonoBehaviour
{
    #region 成员
    const float brokenImpulse = 10f;

    /// <summary>
    /// With this at 0, the post-increment test hitNum++ &gt;= 0 passes on the first hit, so a
    /// single hit breaks the box.
    /// </summary>
    const int MinHitNum = 0;

    BoxCollider parentCollider;
    Rigidbody parentRb;
    bool isBroken = false;
    float brokenTime;
    int hitNum;
    #endregion

    void Start()
    {
        CalcBound();
    }

    void CalcBound()
    {
        // add our collider which will be trigger collider
        parentCollider = gameObject.AddComponent<BoxCollider>();

        Bounds b = Utility.GetCombineRenderBound(gameObject);
        //improve the size and center
        b.size = new Vector3(b.size.x * 2, b.size.y * 4, b.size.z * 2);
        // Centering at half the new height puts the collider's base on the local origin. For
        // example, render bounds of 1x1x1 become a 2x4x2 box centered at (0,2,0).
        b.center = new Vector3(0, b.size.y / 2, 0);
        parentCollider.size = b.size;
        parentCollider.center = b.center;
        parentCollider.isTrigger = true;

        parentRb = gameObject.AddComponent<Rigidbody>();
        parentRb.useGravity = false;
        // Unity sends trigger messages only when one object of the pair has a rigidbody; making it
        // kinematic and gravity-free keeps the box still.
        parentRb.isKinematic = true;
    }

    void BrokenAllSubParts(Vector3 dir)
    {
        //instant new instance
        string goName = gameObject.name;
        // The broken model is loaded by this object's name, so the name must match a resource
        // under Model/.
        GameObject brokenGo = GameGoManager.Instance.InstantGo("Model/" + goName);
        brokenGo.transform.position = transform.position;
        brokenGo.name = goName;

        //AddCollider to BrokenGo
        MeshCollider parentMc = brokenGo.GetComponentInChildren<MeshCollider>();
        // Marked convex so this mesh collider can collide with other mesh colliders.
        parentMc.convex = true;

        MeshRenderer parentMr = gameObject.GetComponentInChildren<MeshRenderer>();
        MeshRenderer[] MrCollections = brokenGo.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in MrCollections)
        {
            // Every piece takes the intact box's material so the broken copy looks the same.
            m.sharedMaterial = parentMr.sharedMaterial;
        }

        // add gravity
        Rigidbody[] rbArray = brokenGo.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rb in rbArray)
        {
            rb.useGravity = true;
            rb.AddForce(dir.normalized * brokenImpulse, ForceMode.Impulse);
        }
        //add life time script
        brokenGo.AddComponent<LifeTime>();

        // play sounds
        string soundResoucePath = "Scenes/Box_broke";
        if (gameObject.name.Contains("guantou"))
        {
            soundResoucePath = "Scenes/Glass_broke";
        }

        // The sound goes on the broken copy because this object is destroyed right after breaking.
        AudioSource source = brokenGo.AddComponent<AudioSource>();
        AudioClip clip = Utility.GetAudioClip(soundResoucePath);
        source.clip = clip;
        source.Play();
    }

    void OnTriggerEnter(Collider other)
    {
        if (isBroken) return;
        // check it's player weapon
        if (other.gameObject.layer == LayerManager.AttackMonster)
        {
            GenHitEffect();

            if (hitNum++ >= MinHitNum)
            {
                brokenTime = Time.realtimeSinceStartup;

                // broken it
                Vector3 dir = transform.position - other.gameObject.transform.position;
                BrokenAllSubParts(dir);

                //drop money
                int sceneId = LoadScene.Instance.currentSceneCfg.id;
                int maxRange = 10 + sceneId;
                // Integer Random.Range excludes its upper bound, so scene id 3 gives maxRange 13
                // and 1 to 12 gold.
                int allGold = Random.Range(1, maxRange);

                BonusSystem.Instance.RewardGold(transform.position + new Vector3(0, 3, 0), allGold);

                // Set before Destroy, which takes effect only later, so any further triggers
                // before then are ignored.
                isBroken = true;
                gameObject.SetActive(false);
                Destroy(gameObject);

            }
        }
    }

    void GenHitEffect()
    {
        string textureName = Define.BoxHitWood;
        if (gameObject.name.Contains("guantou"))
        {
            textureName = Define.BoxHitOther;
        }
        GameGoManager.Instance.GenerateEffect(textureName, null, transform.position, 1);
    }
}
