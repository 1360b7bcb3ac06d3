// Stand-in for UnityEngine's renderers (Renderer, MeshRenderer, SpriteRenderer, LineRenderer): nothing is drawn; each keeps its own enabled flag and its materials.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool enabledFlag = true;
        private Material[] slots = new Material[0];

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The first read makes this renderer its own copy of the shared material (the default material where it has none).
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared != null && shared.instanceOwner == this) return shared;
                Material copy = shared != null ? new Material(shared) : new Material((Shader)null) { name = "Default-Material" };
                copy.name += " (Instance)";
                copy.instanceOwner = this;
                sharedMaterial = copy;
                return copy;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            positions[index] = position;
        }
    }
}
