// Stand-in for Unity's UnityEngine.SceneManagement: scenes cannot be had, so loading one finishes
// in a later frame with an empty scene of that name: the objects not kept by DontDestroyOnLoad are
// destroyed, the scene becomes the active one, sceneLoaded is raised
// (where host/ may build the scene's objects) and the load's operation is done.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene active = new Scene { name = "" };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return active; }

		public static AsyncOperation LoadSceneAsync(string sceneName) {
			var op = new AsyncOperation();
			EngineLoop.Post(() => {
				EngineLoop.UnloadScene();
				active = new Scene { name = sceneName };
				try {
					sceneLoaded?.Invoke(active, LoadSceneMode.Single);
				} finally {
					op.Finish();
				}
			});
			return op;
		}
	}
}
