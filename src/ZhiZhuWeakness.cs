/*
 * Tints this monster red and gives its AI a Weakness command on start; each frame after that it
 * asks MonsterGenerator for the monster's puppets and, while any live, heals the monster by 60 HP
 * about once a second, restoring white and removing this component once none remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZhiZhuWeakness : MonoBehaviour {

    private float timeAccumulate = 0f;
    private Monster zhizhu;
    private Renderer mainRenderer;
    private float recoverSpeed = 60f;
	// Use this for initialization
	void Start () {
        zhizhu = gameObject.GetComponent<Monster>();
        Renderer[] allRender = gameObject.GetComponentsInChildren<Renderer>();
        mainRenderer = allRender[0];
        mainRenderer.material.SetColor("_OrginalColor", new Color(1, 0, 0, 1));
        Weakness weakAI = new Weakness(zhizhu);
        zhizhu.aiManager.AddNewCmd(weakAI);

    }
	
    void Update () {
        List<Monster> allPuppet = MonsterGenerator.Instance.getPuppets(zhizhu);
        timeAccumulate += TimeSystem.Instance.GetDeltaTime();

        if (allPuppet.Count > 0)
        {
            if (timeAccumulate > 1f)
            {
                // Resetting to zero drops any overshoot past one second, so heals never bunch up
                // after a long frame.
                timeAccumulate = 0f;
                zhizhu.AddHp(recoverSpeed);
            }
        }
        else
        {
            mainRenderer.material.SetColor("_OrginalColor", Color.white);
            Destroy(this);
        }
	}
}
