// Stand-in for Unity's UIBehaviour (engine not available here)
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
