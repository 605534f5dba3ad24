/*
 * Holds the shared count of remaining waves in a static instance. Each frame, once that count is
 * zero and no enemy remains among the generator's NPCs, it tells the generator to finish the
 * level, and it does this only once. MonsterTrigger decrements MaxWaveNum when the player enters
 * each wave trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterTrigerManager : MonoBehaviour {
    public static MonsterTrigerManager instance = null;
    public int MaxWaveNum = 4;
    bool levelClear = false;

    /// <summary>
    /// The static is set in the constructor, so the most recently constructed instance wins.
    /// </summary>
    MonsterTrigerManager() {
        instance = this;
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        checkGameOver();
    }

    void checkGameOver() {
        // While any enemy lives, the early return skips setting levelClear, so the scan repeats
        // next frame. Example: with MaxWaveNum 4, the fourth trigger brings it to 0 and scanning
        // starts.
        if (!levelClear && MaxWaveNum == 0) {
            List<Monster> all = MonsterGenerator.Instance.getAllNpc();
            bool bLevelCompleted = true;
            foreach (Monster elem in all) {
                if (elem.IsEnemy()) {
                    bLevelCompleted = false;
                    return;
                }
            }
            
            if (bLevelCompleted) {
                MonsterGenerator.Instance.FinishLevel();
            }
            levelClear = true;
        }
    }
}
