// Stand-in for UnityEngine.Sprite, Texture, Texture2D and Material (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get; set; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
    }
}
