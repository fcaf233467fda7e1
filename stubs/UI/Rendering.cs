// Plain stand-in for the engine that lets the scripts run, written for this project.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>
        /// Unity's Sprite has no public constructor and is made with Sprite.Create; this stub
        /// builds one from a name.
        /// </summary>
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name + " (Instance)"; color = source.color; }

        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material _material;
        [System.NonSerialized] bool _ownsMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get
            {
                if (!_ownsMaterial && _material != null) { _material = new Material(_material); _ownsMaterial = true; }
                return _material;
            }
            set { _material = value; _ownsMaterial = false; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
