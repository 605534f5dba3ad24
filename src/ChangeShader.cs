/*
 * When a monster enters this trigger, switches every material on its child renderers to the
 * Mobile/Diffuse shader, skipping only the object named as the shadow plane.
 */
using UnityEngine;

public class ChangeShader : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		Monster monster = other.gameObject.GetComponent<Monster>();
		if (monster != null)
		{
			Renderer[] allRenderer = monster.gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer render in allRenderer) 
			{
                // Only an object whose name matches this exact string is skipped.
                if (render.gameObject.name == "Model/shadowPlane")
                {
                    continue;
                }
                // Reading materials gives this renderer its own material instances, so other
                // objects sharing them keep their shader.
                foreach (Material mat in render.materials)
                {
                    mat.shader = Shader.Find("Mobile/Diffuse");
                }
			}		
		}
	}
}
