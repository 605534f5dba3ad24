/*
 * Adds buff 113 to the player while the player stays inside this trigger. It also keeps a particle
 * object, created in Start, following the player's x and z at waterHeight. The buff check is
 * throttled by a timer that only advances while a player is inside.
 */
using UnityEngine;

public class Marsh : MonoBehaviour {
    GameObject waterWave;
    float timeElapsed = 0;
    public float waterHeight = 0.01f;

    // Use this for initialization
    void Start() {
        // The particle object starts hidden; Update shows it once a current player exists.
        waterWave = Utility.createGameObject("Particles/shuibo_tx");
        waterWave.SetActive(false);
    }

    void OnTriggerStay(Collider other) {
        Character character = other.gameObject.GetComponent<Character>();
        if (character is Player) {
            // The check runs about every 0.1 s of accumulated TimeSystem delta. The timer keeps
            // its value between visits, so re-entering can trigger a check at once.
            if (timeElapsed > 0.1f) {
                timeElapsed = 0;
                if (character != null)
                    if (!character.buffManager.BuffExist(113)) {
                        character.buffManager.AddBuff(113);
                    }
            }
            timeElapsed += TimeSystem.Instance.GetDeltaTime();
        }
    }

    void Update() {
        Player player = PlayerManager.Instance.CurrentPlayer;
        if (player != null) {
            waterWave.SetActive(true);
            waterWave.transform.position = new Vector3(player.getRealPosition().x, waterHeight, player.getRealPosition().z);
        }
    }
}
