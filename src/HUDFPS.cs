/*
 * Shows a frame rate averaged over each updateInterval seconds on a Text object named FPS. The
 * text turns red below 15, yellow below 25 and green otherwise, and nothing happens without that
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{

	public float updateInterval = 0.5f;

	private float accum = 0;
	private int frames = 0;
	private float timeleft ;
	private Text fpsText;

	void Start()
	{
		if(GameObject.Find("FPS") != null)
		{
			fpsText = GameObject.Find("FPS").transform.gameObject.GetComponent<Text>();
		}

		timeleft = updateInterval;
	}

	void Update()
	{
		if(fpsText != null)
		{
			timeleft -= Time.deltaTime;
			// Summing timeScale divided by deltaTime each frame and dividing by frames gives the
			// mean; for example, frames at 0.0167 s average about 60.
			accum += Time.timeScale/Time.deltaTime;
			++frames;

			if(timeleft <= 0.0)
			{
				float fps = accum/frames;
				string format = System.String.Format("{0:F2} ",fps);
				fpsText.text = format;

				if(fps < 15)
					fpsText.color = Color.red;
				else
				{
					if(fps < 25)
						fpsText.color = Color.yellow;
					else
						fpsText.color = Color.green;
				}
				timeleft = updateInterval;
				accum = 0.0f;
				frames = 0;
			}
		}
	}
}
