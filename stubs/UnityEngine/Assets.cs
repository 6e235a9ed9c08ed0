// Stand-in for the Unity engine's assets and plain rendering components (Sprite, Texture2D, Animation, Canvas,
// CanvasGroup). Nothing is drawn or played: they hold the state the game scripts set and read.
namespace UnityEngine
{
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => new Sprite();
    }

    public class Animation : Behaviour
    {
        public void Play(string animation) { }
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
