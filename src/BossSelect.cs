/*
 * Each frame moves the sprite's alpha by two units per second and reverses direction once alpha
 * leaves the 0 to 1 range.
 */
using UnityEngine;

public class BossSelect : MonoBehaviour
{
	public UISprite spriteSelected;
	private float spriteAlpha = 0;
	private float alphaDelta = 2f;

	void Start()
	{

	}

	void Update()
	{
		// The bounds are checked before the step, so alpha can briefly go above 1 or below 0.
		if(spriteAlpha > 1f) alphaDelta = -2f;
		else if(spriteAlpha < 0f) alphaDelta = 2f;

		spriteAlpha += alphaDelta * Time.deltaTime;
		spriteSelected.alpha = spriteAlpha;
	}
}
