/*
 * Data row naming up to twelve animation clips for one animation id.
 */
using UnityEngine;

public class DBC_Animation_config
{
    public int animID;
	public string describe;
	public string[] animtions = new string[12];
}
