/*
 * Gives goldNum gold when the current player's own GameObject enters this trigger. It then shows
 * the localized message followed by the amount and destroys itself. The gold is not saved here.
 */
using UnityEngine;

public class Gold : MonoBehaviour
{
    public int goldNum = 5;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (PlayerManager.Instance.CurrentPlayer != null && other.gameObject == PlayerManager.Instance.CurrentPlayer.gameObject)
        {
            GameInfoManager.Instance.AddGold(this.goldNum);
            string text = Localization.instance.Get("Msg_GetDropGold");
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_SHOW_MSG_TEXT, text + this.goldNum);
            GameObjectManager.Instance.DestroyObject(base.gameObject);
        }
    }
}
