/*
 * Shows one level message label: Start clears it and publishes Instance, and SetLevelMessage
 * replaces the whole text.
 */
using UnityEngine;


public class LevelMessage:MonoBehaviour{

	public UILabel msgLabel;
	public static LevelMessage Instance;
	public LevelMessage()
	{ 
	
	}
	// Use this for initialization
	
	void Start () {


		msgLabel.text = string.Empty;
		Instance = this;

	
	}
	
	// Update is called once per frame
	void Update () {

	
	}

	public void SetLevelMessage(string msg){
		msgLabel.text=msg;
	}

}
