/*
 * At Start, collects the GameObjects of all child MeshRenderers and registers them with
 * DynamicCombineMonster. Once MaxLifeTime has passed on TimeSystem's clock, it unregisters the
 * same array before destroying the object. Frames where Utility.SkipTick returns true are skipped.
 * Exceptions are logged instead of thrown, so a failed Start leaves the tracked array unset.
 */
using System;
using UnityEngine;

public class LifeTimeWithCombine : MonoBehaviour
{
    private GameObject[] allGo;

    public float MaxLifeTime = 5f;

    private float startTime;

    private void Start()
    {
        try
        {
            this.startTime = TimeSystem.Instance.GetTimeNow();
            MeshRenderer[] meshRenderers = base.gameObject.GetComponentsInChildren<MeshRenderer>();
            this.allGo = new GameObject[meshRenderers.Length];
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                this.allGo[i] = meshRenderers[i].gameObject;
            }
            DynamicCombineMonster.Instance.DynamicAddDeadBody(this.allGo);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }

    private void Update()
    {
        try
        {
            if (Utility.SkipTick())
            {
                return;
            }
            if (TimeSystem.Instance.GetTimeNow() - this.startTime >= this.MaxLifeTime)
            {
                DynamicCombineMonster.Instance.DynamicDelDeadBody(this.allGo);
                GameObjectManager.Instance.DestroyObject(base.gameObject);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
        }
    }
}
