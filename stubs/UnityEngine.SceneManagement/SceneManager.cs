// Stand-in for UnityEngine.SceneManagement: scenes are builders the host registers (SI); a load happens at frame end.
using System;

namespace UnityEngine.SceneManagement;

public struct Scene { public string name { get; internal set; } }

public static class SceneManager
{
    public static void Register(string sceneName, Action builder) => Engine.builders[sceneName] = builder; // (SI)
    public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName; // done at step 9 of the frame
    public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
}
