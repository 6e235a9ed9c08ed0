// Stand-in for UnityEngine.Assertions: the scripts import the namespace and take nothing from it; a namespace
// exists in a referenced assembly only through a type in it.
namespace UnityEngine.Assertions
{
    static class Assert
    {
    }
}
