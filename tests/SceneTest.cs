using System;
using System.IO;
using Play;
using UnityEngine;
using Xunit;

// The scene and the stand-ins keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as play/ does: the scene built in a persistent data folder of its
/// own, with a fixed random seed, and its first frame run.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected SceneTest()
	{
		Start();
	}

	/// <summary>A (re)start of the program on the same data folder.</summary>
	protected void Start()
	{
		Scene.Build(DataDir);
		UnityEngine.Random.InitState(7);
		StandIn.Step(Commands.Frame);
	}

	/// <summary>Typed commands, as at the start's prompt.</summary>
	protected static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Commands.Run(line);
	}

	protected static bool Printed(string text)
	{
		return StandIn.Log.Exists(l => l.Contains(text));
	}

	protected static T Get<T>(string objectName) where T : Component
	{
		return Commands.Find(objectName, false).GetComponent<T>();
	}

	protected static PlayerConf Conf
	{
		get { return Singleton<GlobalController>.Instance.PlayerConf; }
	}

	public void Dispose()
	{
		Assert.DoesNotContain(StandIn.Log, l => l.StartsWith("Exception") || l.StartsWith("error:"));
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
