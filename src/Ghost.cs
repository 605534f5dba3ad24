/*
 * Moves a pickup toward the current player's ragdoll root at speed units per second, scaled by
 * TimeSystem's delta time. Within 0.1 units, a red ghost adds 40 HP and any other adds 20 MP, and
 * then the object destroys itself. Nothing happens while there is no player.
 */
using System;
using UnityEngine;

public class Ghost : MonoBehaviour
{
    private float timeElapsed;

    public bool RedGhost;

    public float speed = 5f;

    private void Start()
    {
    }

    private void Update()
    {
        Player currentPlayer = PlayerManager.Instance.CurrentPlayer;
        if (currentPlayer == null)
        {
            return;
        }
        this.timeElapsed += TimeSystem.Instance.GetDeltaTime();
        Vector3 toPlayer = PlayerManager.Instance.CurrentPlayer.ragdollRoot.transform.position - base.transform.position;
        float distance = toPlayer.magnitude;
        toPlayer.Normalize();
        if (distance < 0.1f)
        {
            if (this.RedGhost)
            {
                currentPlayer.AddHp(40f);
            }
            else
            {
                currentPlayer.AddMp(20f);
            }
            UnityEngine.Object.Destroy(base.gameObject);
        }
        else
        {
            base.transform.position += toPlayer * TimeSystem.Instance.GetDeltaTime() * this.speed;
        }
    }
}
