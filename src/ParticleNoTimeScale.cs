using UnityEngine;

public class ParticleNoTimeScale : MonoBehaviour {
	ParticleSystem particle;
	ParticleSystemRenderer psRenderer;
	// Use this for initialization
	private void Awake()
	{
		particle = GetComponent<ParticleSystem>();
		psRenderer = GetComponent<ParticleSystemRenderer>();
		psRenderer.sortingOrder = 1;
	}

	// Update is called once per frame
	void Update () {
		// Near-zero timescale counts as paused; unscaled time keeps particles moving.
		if (Time.timeScale < 0.01f)
			particle.Simulate (Time.unscaledDeltaTime, true, false);
	}
}
