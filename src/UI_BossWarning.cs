/*
 * Fades a red texture up toward 0.5 and back to 0, counting each turn, and destroys its own object
 * after eight turns.
 */
using UnityEngine;

public class UI_BossWarning : MonoBehaviour
{
	public UITexture redBack;
	private float alphaDelta = 2;
	private float spriteAlpha ;
	private int count = 0;
	
	void Start()
	{
	}
	void Update () 
	{
		if(spriteAlpha > 0.5)
		{
			count++;
			alphaDelta = -1.5f;
		}
	
		else if(spriteAlpha < 0)
		{
			count++;
			alphaDelta = 1.5f;
		}

		spriteAlpha += (alphaDelta*Time.deltaTime);
		
		redBack.alpha = spriteAlpha;

		if(count>7)	
		{
			Destroy(gameObject);
		}
	}
}
