/*
 * Cycles a UITexture on the same object through AllTextures. It shows the next texture each time
 * more than deltaTime seconds have passed, and wraps back to the first after the last.
 */
using UnityEngine;

public class AnimateSprits : MonoBehaviour
{
    public float deltaTime = 0.2f;
    public Texture[] AllTextures;

    private int index;
    private float lastTime;
    private UITexture uiTex;
    // Use this for initialization
    void Start()
    {
        lastTime = Time.time;
        uiTex = gameObject.GetComponent<UITexture>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - lastTime > deltaTime)
        {
            lastTime = Time.time;
            uiTex.mainTexture = AllTextures[index++];
            index = index >= AllTextures.Length ? 0 : index;
        }
    }
}
