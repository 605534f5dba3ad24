/*
 * When the current player is a boxer, attaches a callback component to the player that carries
 * this object's delayed particles. Calling KuaiQuanLastHit on that callback activates the
 * particles once and then removes the callback.
 */
using UnityEngine;




public class BoxKuaiQuan : MonoBehaviour {
    public GameObject[] delayParticles;
    // Use this for initialization
    void Start() {
        // Other player types get no callback, so the particles keep their initial state.
        if (PlayerManager.Instance.CurrentPlayerType == PlayerType.BOXER) {
            KuaiQuanCallBack kqcb = PlayerManager.Instance.CurrentPlayer.gameObject.AddComponent<KuaiQuanCallBack>();
            kqcb.delayParticles = delayParticles;
        }
    }

}

public class KuaiQuanCallBack : MonoBehaviour {
    public GameObject[] delayParticles;

    public void KuaiQuanLastHit() {
        foreach (GameObject par in delayParticles) {
            if (par != null) {
                par.SetActive(true);
            }
        }

        // Only the component is destroyed, so each BoxKuaiQuan start arms one activation.
        Destroy(this);
    }
}
