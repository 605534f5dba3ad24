/*
 * Places a sphere trigger with a configured radius. When the current player is inside it, the
 * trigger spawns the monsters in LevelCfg and then destroys itself. Live triggers are kept in the
 * static AllColliders list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderGenMonster : MonoBehaviour {

    public DBC_SCENE_MONSTERS_CFG LevelCfg { get; set; }

    public static List<ColliderGenMonster> AllColliders = new List<ColliderGenMonster>();

	// Use this for initialization
	void Start () {
        this.gameObject.layer = LayerManager.InteractivePlayer;
        SphereCollider BaseCollider = this.gameObject.GetComponent<SphereCollider>();
        if (BaseCollider == null)
        {
            BaseCollider = this.gameObject.AddComponent<SphereCollider>();
        }
        // LevelCfg must be assigned before Start runs.
        BaseCollider.radius = LevelCfg.radius;
        BaseCollider.isTrigger = true;
        AllColliders.Add(this);
	}

    void OnTriggerEnter(Collider other)
    {
        CalcCollider(other);
    }

    /// <summary>
    /// Stay is handled as well, so a player who is already inside when the trigger appears still
    /// spawns the group.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        CalcCollider(other);
    }

    void CalcCollider(Collider other)
    {
        if (PlayerManager.Instance.CurrentPlayer != null && other.gameObject == PlayerManager.Instance.CurrentPlayer.gameObject)
        {
            // Disabling the collider stops repeat spawns before the deferred Destroy takes effect.
            base.collider.enabled = false;
            LevelManager.Instance.GenMonster(LevelCfg);
            GameObject.Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        AllColliders.Remove(this);
    }
}
