using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void ProcessWWW(WWW www);

public class WWWGo : MonoBehaviour
{
    public WWWGo()
    {
        
    }

    // Use this for initialization
    void Start()
    {

    }

    public void GET(string url, ProcessWWW process)
    {
        WWW www = new WWW(url);
        StartCoroutine(WaitForRequest(www, process));
    }

    IEnumerator WaitForRequest(WWW www, ProcessWWW process)
    {
        yield return www;

        // check for errors
        if (www.error != null)
        {
            LogManager.LogError("WWW Error: " + www.error);
        }

        process(www);
    }
}
