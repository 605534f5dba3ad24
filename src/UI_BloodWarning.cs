/*
 * Shows low-health and low-mana warnings driven by game events, and hides the health warning on
 * game over. Health below the threshold turns on a pulsing red overlay, loops a heartbeat sound
 * and places the health glow under the HP bottle. HandlerEvents sets the state, and FixedUpdate
 * runs the pulse while startShowing is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BloodWarning : MonoBehaviour
{
	public UISprite[] pics;
	public GameObject root;
	private AudioSource heartBeat;
	private GameObject hpShineParent;
	private GameObject mpShineParent;
	private static GameObject hpShine;
	private static GameObject mpShine;
	/// <summary>
	/// Fraction of a full bar below which a warning shows; health and mana both use it.
	/// </summary>
	private float limitShowPercent = 0.3f;
	private float deltaAlpha = -0.01f;
	private float rangeAlpha = 0.1f;
	private bool startShowing;
	private float baseAlpha;
	private float currAlpha;
	private bool orderChanged;
	private bool reOrderChanged;

	void Awake()
	{
		root.SetActive(false);
		this.hpShineParent = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/InGameUI(Clone)/BottomRight/HpBottle");
		this.mpShineParent = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/InGameUI(Clone)/BottomRight/MpBottle");
		
		if (heartBeat == null)
		{
            heartBeat = gameObject.AddComponent<AudioSource>();
			heartBeat.clip = Utility.GetAudioClip(Define.Sound_UI_HeartBeat);
			heartBeat.loop = true;
		}
		
		CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_SHOW_BLOODWARNING, HandlerEvents);
		CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_GAME_OVER, HandlerEvents);
		CEventSystem.Instance.RegisterEventHandle(GAME_EVENT_ID.GE_MPSHONE, HandlerEvents);
	}

	void OnDestroy()
	{
		CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_SHOW_BLOODWARNING, HandlerEvents);
		CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_GAME_OVER, HandlerEvents);
		CEventSystem.Instance.UnRegistEventHandle(GAME_EVENT_ID.GE_MPSHONE, HandlerEvents);
	}
	
	public void HandlerEvents(GAME_EVENT_ID gameEventId, List<string> vParam)
	{
		if( gameEventId == GAME_EVENT_ID.GE_SHOW_BLOODWARNING )
		{
			if( vParam.Count == 0 )
				return;

			hpShine = UIManager.Instance.GetHpShine();

			// vParam[0] is read as a fraction, such as 0.15 for 15%.
			float percent = System.Convert.ToSingle(vParam[0]);		
			
			if(percent < limitShowPercent)
			{
				hpShine.SetActive(true);
				hpShine.transform.parent = hpShineParent.transform;
				hpShine.transform.localPosition = new Vector3(-29 , 0 , 0);

				// Alpha restarts from zero only on the first low reading, so later updates leave
				// the running pulse alone.
				if (!startShowing)
				{
					startShowing = true;
					root.SetActive(true);
					this.currAlpha = 0f;
				}
	
				// Lower health gives a stronger overlay: a percent of 0.15 gives a base of 0.5,
				// and a percent of 0 gives 1.
				baseAlpha = 1-(percent/limitShowPercent);

				if (!heartBeat.isPlaying)
					heartBeat.Play();
			}
			else
			{
				hpShine.SetActive(false);
				startShowing = false;
				root.SetActive(false);
				// Pause rather than Stop, so Play picks up the loop again on the next low reading.
				heartBeat.Pause();
			}				
		}
		else if( gameEventId == GAME_EVENT_ID.GE_GAME_OVER )
		{
			startShowing = false;
			root.SetActive(false);
			if (hpShine != null)
				hpShine.SetActive(false);
			heartBeat.Stop();
		}
		else if( gameEventId == GAME_EVENT_ID.GE_MPSHONE )
		{			
			if( vParam.Count == 0 )
				return;

			mpShine = UIManager.Instance.GetMpShine();

			float percent = System.Convert.ToSingle(vParam[0]);		
			
			if(percent < limitShowPercent)
			{
				mpShine.SetActive(true);
				mpShine.transform.parent = mpShineParent.transform;
				mpShine.transform.localPosition = new Vector3(-29 , 0 , 0);
			}
			else
			{
				mpShine.SetActive(false);
			}
		}
	}

	void FixedUpdate()
	{
		if(startShowing)
		{
			// The alpha swings 0.01 per fixed step between the base minus 0.1 and the base plus
			// 0.1. The two flags let each bound reverse the direction once, so a value still past
			// a bound does not flip it back again.
			if(currAlpha >= baseAlpha+rangeAlpha && !reOrderChanged)
			{
				deltaAlpha = -deltaAlpha;
				reOrderChanged = true;
				orderChanged = false;
			}
			else if(currAlpha <= baseAlpha-rangeAlpha && !orderChanged)
			{
				deltaAlpha = -deltaAlpha;
				reOrderChanged = false;
				orderChanged = true;
			}
			currAlpha += deltaAlpha;

			foreach(UISprite pic in pics)				
			{
				pic.alpha = currAlpha;
			}
		}	
	}
}
