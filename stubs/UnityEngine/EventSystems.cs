// Stand-in for UnityEngine.EventSystems: the base of the UI components (the scripts only import the namespace).
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : Behaviour
    {
    }
}
