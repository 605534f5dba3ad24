/*
 * Data row for one buff: its duration, icon, animation, particle and sound, and the speed, stat,
 * per-minute HP and life-steal changes it carries; Invincible is stored as an int.
 */
using UnityEngine;

public class DBC_BUFF_CFG
{
    public int id;
    public string buffName;
    public string buffIconName;
    public float nextLvGold;
    public string aniName;
    public float keepTime;
    public string particleName;
    public string particleAudioName;
    public float speedPer;
    public float animationSpeed;
    public float changeHpPerMin;
    public float phyAttack;
    public float phyDefence;
    public float magicAttack;
    public float magicDefence;
    public float suckBlood;
    public float suckMana;
    public int Invincible;
    public string changeColor;
}
