// Stand-in for Unity's Texture (engine not available here)
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int w;
        protected int h;

        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }
}
