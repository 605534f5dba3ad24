/*
 * Holds the name of the scene's root object as a shared static string.
 */
using UnityEngine;

public class Scene
{
	public static string SceneRootName = "Scene";
}
