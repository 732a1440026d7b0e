// Stand-in for Unity's UnityEngine.SceneManagement: loads the scenes the host registered, at the
// end of the current frame; objects not kept by DontDestroyOnLoad are destroyed first.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName); }
	}
}
