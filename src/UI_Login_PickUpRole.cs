/*
 * Opens a class description on the login screen when a character model is clicked. A ray from the
 * last touch point finds a Player, and the name of its GameObject picks which UI_Login description
 * to show.
 */
using UnityEngine;

public class UI_Login_PickUpRole : MonoBehaviour
{
    
	// Use this for initialization
	void Start () {
        
	}

    void OnClick()
    {
        Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
        RaycastHit hit;
        if(Physics.Raycast(ray,out hit,1000))
        {
            Player player = hit.transform.GetComponent<Player>();
            if(player != null)
            {
                string name = player.gameObject.name;
                // Substring checks run in this order, so a name holding two class words goes to
                // the first match. A name matching none of them shows nothing.
                if (name.Contains("Boxer"))
                {
                    UI_Login.Instance.ShowBoxerDesc(player);
                }
                else if(name.Contains("Summoner"))
                {
                    UI_Login.Instance.ShowSummonerDesc(player);
                }
                else if(name.Contains("Warrior"))
                {
                    UI_Login.Instance.ShowWarriorDesc(player);
                }
                else if(name.Contains("Wizard"))
                {
                    UI_Login.Instance.ShowWizardDesc(player);
                }
            }
        }
    }
}
