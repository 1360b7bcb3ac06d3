// Stand-in for UnityEngine's render assets (Material, Shader, Texture, Texture2D, Sprite, Mesh): nothing is drawn, they keep their settings.
namespace UnityEngine
{
    /// <summary>
    /// Only settings are kept: a Texture2D holds just its size and no pixels, no Shader can be
    /// created, and the copy constructor carries only name, shader, color, mainTexture and
    /// mainTextureScale.
    /// </summary>
    public class Material : Object
    {
        internal Renderer instanceOwner;
        private Shader shader;

        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
        }
    }

    public sealed class Shader : Object
    {
        private Shader() { }
    }

    public class Texture : Object
    {
        internal int width, height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        private Texture2D texture;
        private Rect rect;
        private Vector2 pivot;

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }

    public sealed class Mesh : Object { }
}
