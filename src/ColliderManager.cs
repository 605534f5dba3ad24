/*
 * Its Start and Update callbacks are empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class ColliderManager : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {	
	}
	
	// Update is called once per frame
	void Update () 
    {	
	}
}
