/*
 * Wave trigger. When the current player enters, it disables its own collider, starts wave MyWave
 * through LevelManager, decrements the shared wave count and refreshes the remaining-count
 * message. After firing, it destroys the box object once no enemies remain. Destroying this
 * component clears the level message.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterTrigger : MonoBehaviour {
    public int MyWave;
    public GameObject box;

    // Use this for initialization
    void Start() {
        showBoxMessage();
    }

    /// <summary>
    /// The message appears only when a box is assigned. It joins the localized "LeftBox" text with
    /// the current count: after the first of four triggers it ends in ": 3".
    /// </summary>
    void showBoxMessage() {
        if (box != null) {
            string left = Localization.instance.Get("LeftBox");
            LevelMessage.Instance.SetLevelMessage(left + ": " + MonsterTrigerManager.instance.MaxWaveNum);
        }
    }

    // Update is called once per frame
    void Update() {
        // A disabled collider marks this trigger as already fired. The early return on any living
        // enemy makes the scan repeat every frame until none remain.
        if (collider.enabled == false && box != null) {
            List<Monster> all = MonsterGenerator.Instance.getAllNpc();
            bool bLevelCompleted = true;
            foreach (Monster elem in all) {
                if (elem.IsEnemy()) {
                    bLevelCompleted = false;
                    return;
                }
            }
            if (bLevelCompleted) {
                Destroy(box);
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (PlayerManager.Instance.CurrentPlayer != null && other.gameObject == PlayerManager.Instance.CurrentPlayer.gameObject) {
            // The collider is disabled before anything else, so the player can't start this wave
            // twice.
            collider.enabled = false;
            LevelManager.Instance.NextWave(MyWave);
            MonsterTrigerManager.instance.MaxWaveNum--;
            showBoxMessage();
        }
    }

    /// <summary>
    /// Clears the shared message whenever any trigger is destroyed.
    /// </summary>
    void OnDestroy() {
        LevelMessage.Instance.SetLevelMessage(string.Empty);
    }
}
