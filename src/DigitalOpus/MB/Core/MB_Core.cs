/*
 * Declares the combine and bake option enums, two progress callback signatures and the
 * TextureBlender contract. The contract's hooks are keyed by shader name, material and shader
 * property name.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public enum MB_ObjsToCombineTypes
    {
        prefabOnly,
        sceneObjOnly,
        dontCare
    }

    public enum MB_OutputOptions
    {
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer,
    }

    public delegate void ProgressUpdateDelegate(string msg, float progress);
    /// <summary>
    /// Same arguments as ProgressUpdateDelegate, but it returns a bool to whoever invokes it.
    /// </summary>
    public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);

    /// <summary>
    /// An implementer supplies a shader-name match test, hooks before tinting and for each blended
    /// pixel, material comparison and copying of non-texture values, and a color for a material and
    /// ShaderTextureProperty.
    /// </summary>
    public interface TextureBlender
    {
        bool DoesShaderNameMatch(string shaderName);
        void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);
        Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);
        bool NonTexturePropertiesAreEqual(Material a, Material b);        
        void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);
        Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);        
    }
}
