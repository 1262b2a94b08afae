/*
 * Applies panorama materials and textures to the mesh on this GameObject. SetMaterialByType gets a
 * material from GetOrCreateMaterial, stores it in _CurMaterial, assigns it to the Renderer, and
 * then lets the virtual SetMaterialParamGroup bind textures. SetMaterialParam places each texture
 * using the virtual GetTexScale and GetTexOffset. The material comes from the device service's
 * override list when its shader type matches, or else from a per-shader cache. Subclasses choose
 * the shader type and the UV layout by overriding the virtual methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshItemBase : MonoBehaviour
{
    public enum ENUM_PANO_TYPE
    {
        SCREENMESH = 0,
        LEFT,
        RIGHT,
        FULL
    }

    public ENUM_PANO_TYPE _PanoType;

    /// <summary>
    /// Calls GetComponent on every access; the Renderer is not cached.
    /// </summary>
    private Renderer _Renderer
    {
        get
        {
            return gameObject.GetComponent<Renderer>();
        }
    }

    /// <summary>
    /// Written only by SetMaterialByType and read back through GetMaterial, so SetMaterialParam
    /// logs an error, and SetMaterialMatrix does nothing, until a material has been chosen.
    /// </summary>
    public Material _CurMaterial;

    /// <summary>
    /// Normalized UV rectangle; the default (0,0,1,1) gives scale (1,1) and offset (0,0), which is
    /// the whole texture.
    /// </summary>
    public Rect _TexRect = new Rect(0, 0, 1, 1);

    /// <summary>
    /// Keyed by Shader and kept per component; override materials from the device service are never
    /// stored here.
    /// </summary>
    public Dictionary<Shader, Material> ListMaterials = new Dictionary<Shader, Material>();

    protected virtual Vector2 GetTexScale()
    {
        return new Vector2(_TexRect.width, _TexRect.height);
    }

    protected virtual Vector2 GetTexOffset()
    {
        return new Vector2(_TexRect.x, _TexRect.y);
    }

    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetMaterialByType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, params Texture[] texArr)
    {
        Material mat = GetOrCreateMaterial(texMode);
        // A null material leaves the previous material on the renderer, and no textures are bound.
        if (mat != null)
        {
            _CurMaterial = mat;
            // The material is stored and assigned before SetMaterialParamGroup runs, because
            // texture binding goes through GetMaterial, which reads _CurMaterial.
            _Renderer.material = _CurMaterial;
            SetMaterialParamGroup(texMode, texArr);
        }
    }

    protected virtual void SetMaterialParamGroup(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, Texture[] texArr)
    {

    }

    public void SetMaterialMatrix(Matrix4x4 matrix, string matrixname)
    {
        Material mat = GetMaterial();
        if (mat != null && mat.HasProperty(matrixname))
        {
            mat.SetMatrix(matrixname, matrix);
        }
    }

    public void SetMaterialParam(Texture tex = null, string texname = "_MainTex")
    {
        Material mat = GetMaterial();
        if (mat == null)
        {
            Debug.LogError("Material is Null !");
            return;
        }

        mat.SetTexture(texname, tex);
        // Scale and offset come from the virtual getters, so a subclass's layout applies to every
        // texture slot bound here.
        mat.SetTextureScale(texname, GetTexScale());
        mat.SetTextureOffset(texname, GetTexOffset());
    }

    private void DestroyTexture(Texture mTexture)
    {
        // The Unity bool check skips null and already destroyed textures, and the texture returned
        // by DecoderBase.GetDefaultTex is never destroyed here.
        if (mTexture)
        {
            bool bDefaultTex = mTexture.Equals(DecoderBase.GetDefaultTex());
            if (bDefaultTex)
            {
                return;
            }
            Destroy(mTexture);
        }
    }

    public Material GetOrCreateMaterial(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        Material mat = null;
        var shadertype = GetShaderType(texMode);
        // _OverrideMaterialTypes and _OverrideMaterials are read as parallel arrays. The first
        // index whose type matches picks the material at that index, and a new copy is returned on
        // every call without touching ListMaterials.
        for (int i = 0; i < MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._OverrideMaterialTypes.Length; i++)
        {
            var type = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._OverrideMaterialTypes[i];
            if (type == shadertype)
            {
                var m = MonoSingleton<HardwareInterface.HardwareInterfaceManager>.Instance.GetRemoteDeviceService()._OverrideMaterials[i];
                return new Material(m);
            }
        }
        {
            Shader shader = GetShader(shadertype);
            // A material built from a shader is created once and then reused, so repeated requests
            // for the same shader type on this component share one Material.
            if (!ListMaterials.ContainsKey(shader))
            {
                mat = new Material(shader);
                ListMaterials[shader] = mat;
            }
            else
            {
                mat = ListMaterials[shader];
            }
        }
      
        return mat;
    }


    public enum ShaderType
    {
        Color,
        RGB,
        NotCullRGB,
        AlphaRGB,
        YUV,
        AlphaYUV,
        SurfaceToTexture
    }


    protected virtual ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
    {
        // The base class always uses Color; PanoBoard maps texture modes to other types.
        return ShaderType.Color;
    }

    protected static Shader GetShader(ShaderType shaderType)
    {
        // The enum name becomes the shader path; for example, AlphaYUV looks up "Unlit/AlphaYUV".
        return Shader.Find("Unlit/" + shaderType.ToString());
    }

    protected Material GetMaterial()
    {
        return _CurMaterial;
    }
}
