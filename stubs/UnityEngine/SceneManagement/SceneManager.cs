// Stand-in for UnityEngine.SceneManagement: the active scene is the one the host says (Engine.SceneName).
namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.SceneName }; }
    }
}
