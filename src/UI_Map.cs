/*
 * Switches between three difficulty maps by sliding the new one in from the right to the center
 * over one second while the current one slides out to the left and is then hidden. For normal and
 * hard, the mask is shown when GameInfoManager reports the checked level as not enabled. Inst
 * exposes currentMap to UI_MapDrag.
 */
using UnityEngine;

public class UI_Map : MonoBehaviour
{
    public static UI_Map Inst;

    public GameObject MessageChenLunParent;

    public GameObject mapEasy;
    public GameObject mapNormal;
    public GameObject mapHard;
    public GameObject mapMask;


    [HideInInspector]
    public GameObject currentMap;
    private GameObject lastMap;

    private Vector3 from = new Vector3(1690, 0,0);
    private Vector3 center= new Vector3(0,0,0) ;
    private Vector3 to = new Vector3(-1690,0, 0);

    //地图自动移向中心的坐标
    private Vector3 centerPos = new Vector3(100, 150, 0);
    void Awake()
    {
        // Set in Awake so that other scripts can use Inst from their Start.
        Inst = this;
    }

	// Use this for initialization
	void Start ()
    {
        ChangeToEasy();
	}

    public void ChangeToEasy()
    {
        ChangeMap(mapEasy);
        mapMask.SetActive(false);
    }

    public void ChangeToNormal()
    {
        mapMask.SetActive(!GameInfoManager.Instance.GetLevelEnable(19));
        ChangeMap( mapNormal);
    }

    public void ChangeToHard()
    {
        mapMask.SetActive(!GameInfoManager.Instance.GetLevelEnable(39));
        ChangeMap(mapHard);
    }

    private void ChangeMap(GameObject nextMap)
    {
        if(currentMap != null)
        {
            TweenPosition hideTween = TweenPosition.Begin(currentMap, 1, to);
            // The true flag makes the callback one-shot, so repeated switches do not pile handlers
            // onto a reused tween.
            EventDelegate.Add(hideTween.onFinished, HideWhenFinish, true);
        }
        nextMap.SetActive(true);
        nextMap.transform.localScale = Vector3.one;
        TweenPosition tween = TweenPosition.Begin(nextMap, 1, center);
        tween.from = from;
        tween.to = center;
        tween.PlayForward();
        EventDelegate.Add(tween.onFinished, FinishShowMap, true);
        // lastMap holds the outgoing map for HideWhenFinish. If the same map is picked twice,
        // lastMap equals currentMap and the map stays visible.
        lastMap = currentMap;
        currentMap = nextMap;
    }

    public void FinishShowMap()
    {
        // After the slide-in, the map jumps to centerPos only when the difficulty guide is
        // finished but the select-level guide is still needed.
        if (Utility.IsFinishGuide(GuideType.HardTypeSelect) && Utility.NeedGuide(GuideType.SelectLevel))
        {
            currentMap.transform.localPosition = centerPos;
        }
    }

    public void HideWhenFinish()
    {
        if(lastMap != currentMap)
        {
            lastMap.SetActive(false);
        }
    }

 
}
