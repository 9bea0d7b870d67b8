using UnityEngine;

/// <summary>
/// Records from the default microphone and keeps MicLoudness at the peak level of the newest
/// samples.
/// </summary>
public class MicInput : MonoBehaviour
{
	public static float MicLoudness;

	public int sampleWindow = 128;
	AudioClip clipRecord;

	void OnEnable()
	{
		clipRecord = Microphone.Start(null, true, 1, 44100);
	}

	void OnDisable()
	{
		Microphone.End(null);
	}

	void Update()
	{
		MicLoudness = LevelMax();
	}

	float LevelMax()
	{
		float[] samples = new float[sampleWindow];
		// The window ends at the recording position, wrapping round the looping clip.
		int start = (Microphone.GetPosition(null) - sampleWindow + clipRecord.samples) % clipRecord.samples;
		clipRecord.GetData(samples, start);

		float levelMax = 0f;
		foreach (float sample in samples)
			levelMax = Mathf.Max(levelMax, Mathf.Abs(sample));
		return levelMax;
	}
}
