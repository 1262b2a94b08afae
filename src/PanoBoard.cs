/*
 * Shows one camera's part of a panorama texture on a mesh. It overrides the base class's UV scale
 * and offset, the shader choice and the texture binding. In single-device modes the texture holds
 * _SumTexture side-by-side strips, and _TextureIndex selects one of them. In two-device mode each
 * board gets a whole texture of its own. ReSetUV rebuilds the mesh through MeshUVHelper, and that
 * component's _IsResetMeshUV flag switches the shader to its alpha variant.
 */
using HardwareInterface;
using UnityEngine;

[RequireComponent(typeof(MeshUVHelper))]
public class PanoBoard : MeshItemBase
{
	public bool _IsTwoDevice = false;
	/// <summary>
	/// This value serves both as the strip index and as the camera index passed to
	/// MeshUVHelper.SetMeshUV.
	/// </summary>
	public int _TextureIndex = 0;
	/// <summary>
	/// The strip count divides the UV width; a value of 0 would give an infinite scale.
	/// </summary>
	public int _SumTexture = 2;
	public Rect _TexUV = new Rect(0, 0, 1, 1);
	

	private MeshUVHelper _MeshUVHelper
	{
		get
		{
			return this.GetComponent<MeshUVHelper>();
		}
	}
	public bool ReSetUV(string text)
	{
		MeshFilter meshfilter = this.GetComponent<MeshFilter>();
		return _MeshUVHelper.SetMeshUV(_TextureIndex, text, ref meshfilter);
	}

	protected override Vector2 GetTexScale()
	{
		if (_IsTwoDevice)
		{
			return new Vector2(1, 1);
		}
		else
		{
			// Example: with _SumTexture 2 and _TexUV (0,0,1,1), the scale is (0.5, 1), which is
			// half the texture width.
			return new Vector2(_TexUV.width / _SumTexture, _TexUV.height);
		}
	}

	protected override Vector2 GetTexOffset()
	{
		if (_IsTwoDevice)
		{
			return Vector2.zero;
		}
		else
		{
			// Example: with _TextureIndex 1, _SumTexture 2 and _TexUV.x 0, x = 1 × 0.5 + 0 = 0.5,
			// which selects the right half.
			var x = _TextureIndex * (1f / _SumTexture) + _TexUV.x / _SumTexture;
			return new Vector2(x, _TexUV.y);
		}
	}
	protected override void SetMaterialParamGroup(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode, Texture[] texArr)
	{
		if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_RGBA)
		{

		}
		else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_YUV)
		{
			// The flag must be set before SetMaterialParam, because that method reads the scale
			// and offset, and both depend on _IsTwoDevice.
			_IsTwoDevice = false;
			// YUV mode expects texArr to hold at least three planes, in the order Y, U, V.
			SetMaterialParam(texArr[0], "_MainTex");
			SetMaterialParam(texArr[1], "_MainTexU");
			SetMaterialParam(texArr[2], "_MainTexV");
		}
		else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB)
		{
			_IsTwoDevice = false;
			SetMaterialParam(texArr[0], "_MainTex");
		}
		else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB_TWODEVICE)
		{
			_IsTwoDevice = true;
			// Each board binds the texture at its own index; any index other than 0 or 1 binds
			// nothing.
			if (_TextureIndex == 0)
			{
				SetMaterialParam(texArr[0], "_MainTex");
			}
			else if (_TextureIndex == 1)
			{
				SetMaterialParam(texArr[1], "_MainTex");
			}
		}
	}

	protected override ShaderType GetShaderType(PanoBoardRenderMaterialManager.EPANOTEXTUREMODE texMode)
	{
		ShaderType shadertype = ShaderType.Color;
		if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_RGBA)
		{
			shadertype = ShaderType.Color;
		}
		else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB)
		{
			// When _IsResetMeshUV is true, the Alpha variant of each shader is chosen.
			if (!_MeshUVHelper._IsResetMeshUV)
			{
				shadertype = ShaderType.RGB;
			}
			else
			{
				shadertype = ShaderType.AlphaRGB;
			}
		}
		else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EPM_YUV)
		{
			if (!_MeshUVHelper._IsResetMeshUV)
			{
				shadertype = ShaderType.YUV;
			}
			else
			{
				shadertype = ShaderType.AlphaYUV;
			}
		}
		else if (texMode == PanoBoardRenderMaterialManager.EPANOTEXTUREMODE.EMP_RGB_TWODEVICE)
		{
			if (!_MeshUVHelper._IsResetMeshUV)
			{
				// Both branches give SurfaceToTexture, so the flag has no effect in this mode.
				shadertype = ShaderType.SurfaceToTexture;
			}
			else
			{
				shadertype = ShaderType.SurfaceToTexture;
			}
		}
		// A mode not matched above falls back to Color.
		return shadertype;
	}
}
