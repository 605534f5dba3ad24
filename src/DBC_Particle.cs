/*
 * Data row for one particle effect, holding up to two particle names, each with a lifetime and a
 * sound, where runType picks which ones play.
 */
using UnityEngine;

public class DBC_PARTICLE
{
    public int id;
    public string name;
    public int runType;//默认为0 运行粒子1，为1时粒子2，为2时粒子1，2同时播,以上其他均为尸体
    public string particle1Name;
    public string particle1Params;
    public float particle1MaxLife;
    public string particle1AudioName;
    public string particle2Name;
    public float particle2MaxLife;
    public string particle2AudioName;
}
