// Stand-in for Unity's SceneManagement namespace, which src/ imports with `using` but whose types it never uses (engine not available here)
namespace UnityEngine.SceneManagement
{
    static class NamespaceAnchor { }
}
