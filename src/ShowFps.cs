using UnityEngine;

[System.Serializable]// ShowFps
public  class ShowFps : MonoBehaviour
{
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.

	private GUIText gui;
	private float updateInterval = 1f;
	private double lastInterval; // Last interval end time
	private int frames = 0; // Frames over current interval
	public virtual void Start()
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	public virtual void OnDisable()
	{
		if (gui)
		{
			DestroyImmediate (gui.gameObject);
		}
	}

	public virtual void Update()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		// Once per updateInterval of real time, so a timeScale of 0 does not stop it. For example,
		// 61 frames in 1.02 s gives 59.80 FPS and 16.7 ms.
		if (timeNow > lastInterval + updateInterval)
		{
			if (!gui)
			{
				GameObject go = new GameObject("FPS Display", typeof(GUIText));
				// HideAndDontSave keeps this object out of the hierarchy and out of saved scenes,
				// which is why OnDisable destroys it explicitly.
				go.hideFlags = HideFlags.HideAndDontSave;
				go.transform.position = new Vector3(0,0,0);
				gui = go.guiText;
				gui.pixelOffset = new Vector2(5,55);
			}
			float fps = (float)(frames / (timeNow - lastInterval));
			float ms = 1000.0f / Mathf.Max (fps, 0.00001f);
			gui.text = ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS";
			frames = 0;
			lastInterval = timeNow;
		}
	}

}
