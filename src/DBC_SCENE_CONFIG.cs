/*
 * Scene row with load name, description, music and a text spawn point that GetPlayerBornPos turns
 * into a Vector3.
 */
using System;
using UnityEngine;

public class DBC_SCENE_CONFIG
{
    public int id;
    public string name;
    public string desc;
    public string sceneLoadName;
    public string playerBornPos;

    public string bgm;

    public Vector3 GetPlayerBornPos()
    {
        // playerBornPos must hold at least three comma-separated numbers such as "1.5,0,-3"; fewer
        // throws IndexOutOfRangeException.
        string[] posParams = playerBornPos.Split(',');

        return new Vector3(Convert.ToSingle(posParams[0]),Convert.ToSingle(posParams[1]),  Convert.ToSingle(posParams[2]));
    }

}
