// Each test starts from a fresh host: no scene, time 0, empty PlayerPrefs, no Photon room.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
	protected SceneTest()
	{
		Host.Reset();
		PhotonHost.Reset();
		Scenes.Register();
	}

	protected static void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.Frame();
	}
}
