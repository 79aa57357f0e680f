// A small working replacement for the parts of the blend-mode add-on that BlendModeEffect uses,
// written from its calls alone: the three enums and BlendMaterials.GetMaterial.
using System.Collections.Generic;
using UnityEngine;

namespace BlendModes
{
    public enum BlendMode { Normal }

    public enum RenderMode { BuiltIn, Grab }

    public enum ObjectType { UIDefault, UIDefaultFont, SpriteDefault, MeshDefault, ParticleDefault, Unknown }

    public static class BlendMaterials
    {
        static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

        // One material for each object type, render mode and blend mode, made on first use with a
        // shader named after the three; none for an unknown object.
        public static Material GetMaterial(ObjectType objectType, RenderMode renderMode, BlendMode blendMode)
        {
            if (objectType == ObjectType.Unknown) return null;
            string name = "BlendModes/" + objectType + "/" + renderMode + "/" + blendMode;
            if (!materials.TryGetValue(name, out Material material))
                materials[name] = material = new Material(Shader.Find(name));
            return material;
        }
    }
}
