/*
 * A trigger pickup that shows its effect when ready and, when the current player touches it, hides
 * the effect, clears the player's buffs, grants one random buff id from a fixed list, and shows
 * that buff's name through a message event.
 */
using UnityEngine;
using System.Collections.Generic;
using DBSystem;
using DBC;

public class BuffPool : MonoBehaviour {

    private const float buffTime = 30f;

    public GameObject effect;
    private bool buffReady = false;
    private List<int> allBuff = new List<int>();
    /// <summary>
    /// Starting the timer at buffTime makes the pickup ready on its first frame with a positive
    /// delta; each later pickup waits a further 30 seconds.
    /// </summary>
    private float accumulateTime = buffTime;

    // Use this for initialization
    void Start()
    {
        effect.SetActive(false);
        allBuff.Add(200);
        allBuff.Add(201);
        allBuff.Add(202);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer stays frozen while ready, so the cooldown only begins counting after a pickup.
        if (buffReady)
        {
            return;
        }

        accumulateTime += TimeSystem.Instance.GetDeltaTime();
        if (accumulateTime > buffTime)
        {
            effect.SetActive(true);
            buffReady = true;
            accumulateTime = 0f;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Player cp = PlayerManager.Instance.CurrentPlayer;
        // Touching an unready pickup, or being any object other than the current player, does
        // nothing.
        if (cp != null && other.gameObject == cp.gameObject && buffReady)
        {
            effect.SetActive(false);
            buffReady = false;
            ReleaseBuff();
        }
    }

    private void ReleaseBuff()
    {
        Player cp = PlayerManager.Instance.CurrentPlayer;
        if (cp != null && allBuff.Count > 0)
        {
            //清除其他buff
            cp.buffManager.Clear();
            // The integer Random.Range excludes its upper bound, so index is 0 to Count-1 and each
            // list entry can be chosen.
            int index = Random.Range(0, allBuff.Count);
            int buffId = allBuff[index];
            cp.buffManager.AddBuff(buffId);

            showBuffMessage(buffId);
        }
    }

    private void showBuffMessage(int buffId)
    {
        COMMON_DBC buffTable = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_BUFF);
        DBC_BUFF_CFG buff = buffTable.Search_Index_EQU<DBC_BUFF_CFG>(buffId);
        CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_SHOW_MSG_KEY, buff.buffName);
    }

}
