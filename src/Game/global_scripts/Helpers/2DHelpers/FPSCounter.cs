using UnityEngine;

public class FPSCounter : MonoBehaviour {
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.

	tk2dTextMesh display;

	float accum = 0.0f; // FPS accumulated over the interval
	int frames = 0; // Frames drawn over the interval
	float timeleft; // Left time for current interval

	float updateInterval = 0.5f;
	
	void Start()
	{
		display = GetComponent <tk2dTextMesh>();


		timeleft = updateInterval;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// timeScale is included, so at timeScale 0.5 the reading halves. Frames of 0.02s each add
		// 50, averaging 50 FPS.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		if( timeleft <= 0.0 )
		{
            // Shows the mean over the interval of about 0.5s.
            display.text = (accum / frames).ToString ("f2");
			display.Commit ();
			// Interval ended - update text and start new interval
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
