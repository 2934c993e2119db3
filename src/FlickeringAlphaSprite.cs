/*
 * At random gaps of 0.1 to 0.2 seconds, sets the UISprite alpha to a random value from 0.8 to 1.
 */
using UnityEngine;

public class FlickeringAlphaSprite : MonoBehaviour 
{
	private float nextFire;
	private float min = 0.1f;
	private float max = 0.2f;
		
	void FixedUpdate()
	{
		if (Time.time > nextFire) 
		{
			nextFire = Time.time + UnityEngine.Random.Range(min,max);
			
			gameObject.GetComponent<UISprite>().alpha = UnityEngine.Random.Range(0.8f,1.0f);
		}
	}
}
