/*
 * Forwards GET requests to one WWWGo component on an object that also carries DontDestroy; Initial
 * must run before GET, or wwwGo is still null.
 */
using System.Security.Cryptography;
using UnityEngine;

public class WWWManageer
{
    WWWGo wwwGo;

    public static readonly WWWManageer Instance = new WWWManageer();

    public WWWManageer()
    {
    }

    public void Initial()
    {
        GameObject serverObj = new GameObject();
        serverObj.name = "WWWGo";
        serverObj.AddComponent<DontDestroy>();
        wwwGo = serverObj.AddComponent<WWWGo>();

    }

    public void GET(string url,ProcessWWW process)
    {
        wwwGo.GET(url, process);
    }
}
