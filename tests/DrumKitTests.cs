/*
 * Checks in the "drumkit" scene that each Snare press records one shot, a release adds none, and
 * Groove toggles a looping clip.
 */
using UnityEngine;
using Xunit;

public class DrumKitTests : SceneTest
{
	public DrumKitTests() : base("drumkit") { }

	[Fact]
	public void DrumPadsPlayTheirSounds()
	{
		Run("press Snare", "release Snare", "press Snare");
		Assert.Equal(new[] { "Snare", "Snare" }, Find<AudioSource>("Snare").oneShots.ConvertAll(c => c.name));

		Run("press Groove", "wait 1.5");
		var groove = Find<AudioSource>("Groove");
		Assert.True(groove.isPlaying && groove.loop);
		Assert.Equal("Groove", groove.clip.name);
		Run("press Groove");
		Assert.False(groove.isPlaying);
	}
}
