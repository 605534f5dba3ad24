/*
 * Plain data row of AI settings, one per id, with no behaviour.
 */
using UnityEngine;

public class DBC_AI_CFG
{
    public int id;
	public string name;
	public int attack;
	public int help;
	public int suicide;
	public int defence;
	public int specialLogic;
}
