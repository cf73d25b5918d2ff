// Stand-in for Unity's RawImage (engine not available here)
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public override void SetNativeSize()
        {
            if (texture != null)
            {
                SetSize(texture.width, texture.height);
            }
        }
    }
}
