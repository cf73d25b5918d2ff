// Stand-in for Unity's Image (engine not available here)
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool fillCenter { get; set; } = true;

        public float preferredWidth { get { return sprite == null ? 0f : sprite.rect.width; } }
        public float preferredHeight { get { return sprite == null ? 0f : sprite.rect.height; } }

        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                SetSize(sprite.rect.width, sprite.rect.height);
            }
        }
    }
}
