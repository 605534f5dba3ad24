/*
 * Each frame, enables the UI listener only while no game is running, and the menu music only in
 * the MENU state.
 */
using UnityEngine;

public class UI_ControlUIAudio : MonoBehaviour {

	public AudioSource bgmSorce;

	public AudioListener uiListener;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		uiListener.enabled = !GameInfoManager.Instance.IsGameRuning();
		bgmSorce.enabled = GameInfoManager.Instance.CurrentGameStats()== GameStats.MENU;
	}
}
