// Stand-in for the Spine runtime (Spine, Spine.Unity): the scripts import the namespaces and take nothing from
// them; a namespace exists in a referenced assembly only through a type in it. Nothing is drawn.
namespace Spine.Unity
{
    static class SkeletonAnimation
    {
    }
}
