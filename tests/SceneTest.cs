using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads a scene as the start does, from empty PlayerPrefs, and drives it with the start's
/// typed commands.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest(string scene)
	{
		PlayerPrefs.DeleteAll();
		Assert.True(Scenes.Load(scene));
	}

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Commands.Run(command);
	}

	protected static bool Active(string name)
	{
		return Scenes.Find(name).activeInHierarchy;
	}

	protected static T Find<T>(string name)
	{
		return Scenes.Find<T>(name);
	}
}
