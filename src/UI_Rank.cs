/*
 * Toggles a rank detail panel and switches the button label between two localized texts. Start
 * calls ToggleDetail once, flipping isOpend from false to true, so the panel begins open.
 */
using UnityEngine;

public class UI_Rank : MonoBehaviour {
    public UILabel btnToggle;
    public GameObject UIDetail;

    private bool isOpend;

	// Use this for initialization
	void Start () 
    {
        ToggleDetail();
	}

    public void ToggleDetail()
    {
        isOpend = !isOpend;
        if (isOpend)
        {
            OpenDetail();
        }
        else
        {
            CloseDetail();
        }
    }

    private void CloseDetail()
    {
        btnToggle.text = Utility.I18NText("UI_009");
        UIDetail.SetActive(false);
    }

    private void OpenDetail()
    {
        btnToggle.text = Utility.I18NText("UI_008");
        UIDetail.SetActive(true);
    }
}
