/*
 * Creates the game's objects as copies of prefabs loaded from Resources (at the prefab's own
 * place or at a given position) and destroys them again.
 */
using UnityEngine;

public class GameObjectManager
{
    public static readonly GameObjectManager Instance = new GameObjectManager();

    public GameObject CreateGameObject(string path)
    {
        return Object.Instantiate(Resources.Load(path)) as GameObject;
    }

    public GameObject CreateGameObject(string path, Vector3 pos)
    {
        return Object.Instantiate(Resources.Load(path), pos, Quaternion.identity) as GameObject;
    }

    public void DestroyObject(GameObject go)
    {
        Object.Destroy(go);
    }
}
