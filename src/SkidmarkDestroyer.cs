/*
 * Waits destroyAfter seconds, then fades the line's material colour to clear over fadeIn seconds
 * and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class SkidmarkDestroyer : MonoBehaviour 
{
	public float destroyAfter = 5;
	public float fadeIn = 5;
	
	private float lastTime;
	private float timeCounter;
	private LineRenderer myLine; 
	
	void Start () 
	{
		if(transform.GetComponent<LineRenderer>())
		{
		myLine = transform.GetComponent<LineRenderer>();
		}
		StartCoroutine(Destroyer());
	}

	private IEnumerator Destroyer()
	{
		yield return new WaitForSeconds (destroyAfter);
		lastTime = Time.time;
		Color tempColor = myLine.material.color;
		while (true)
		{
			timeCounter += Time.time - lastTime;
            // t grows each frame while the already faded colour is lerped again, so the fade
            // speeds up. With fadeIn 5, t reaches 1 after 5 seconds of scaled time and the colour
            // is fully clear.
            tempColor = Color.Lerp(tempColor, Color.clear, timeCounter / fadeIn);
			myLine.material.color = tempColor;
			if(timeCounter/fadeIn >= 1)
			{
				break;
			}
			lastTime = Time.time;
			yield return null;
		}
		Destroy(gameObject);
	}
}
