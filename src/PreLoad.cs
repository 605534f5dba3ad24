/*
 * Intro object driven by real time, so time scale doesn't affect it. On start it switches every
 * child renderer's shader to Diffuse. After 3 s it applies a dissolve once, black on wall and
 * white on monster. After 6 s it deactivates and destroys itself.
 */
using UnityEngine;




public class PreLoad : MonoBehaviour {
    public GameObject wall;
    public GameObject monster;
    Shader diffuseShader;
    bool alreadyFadeOut = false;
    float startTime;
    float FadeOutStartTime = 3;
    float destroyTime = 6;

    // Use this for initialization
    void Awake() {
        gameObject.SetActive(true);
    }
  
    void Start () {
        startTime = Time.realtimeSinceStartup;
        diffuseShader = Shader.Find("Diffuse");
        InitShader();
    }
	
	// Update is called once per frame
	void Update () {
        float timeElapsed = Time.realtimeSinceStartup - startTime;
        // alreadyFadeOut limits the dissolve to a single call between 3 and 6 s.
        if (timeElapsed > FadeOutStartTime && !alreadyFadeOut) {
            AddFadeOutEffect();
        }

        if (timeElapsed > destroyTime) {
            gameObject.SetActive(false);
            GameObject.Destroy(gameObject);
        }
	}

    void AddFadeOutEffect() {
        Utility.SetDissolveAll(wall, Color.black);
        Utility.SetDissolveAll(monster, Color.white);
        alreadyFadeOut = true;
    }

    void InitShader() {
        SkinnedMeshRenderer[] skinMeshes = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var skinMesh in skinMeshes) {
            // Renderer.material gives each renderer its own material instance, so shared materials
            // elsewhere keep their shader.
            skinMesh.material.shader = diffuseShader;
        }

        MeshRenderer[] meshs = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (var mesh in meshs) {
            mesh.material.shader = diffuseShader;
        }
    }
}
