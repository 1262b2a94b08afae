using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Gives access to the native "mappano" library, which builds mesh geometry for one camera index.
/// </summary>
public class MeshUVHelper : MonoBehaviour
{
    public  const string dllName = "mappano";

    [DllImport(dllName, EntryPoint = "GenerateMeshByEncryptString")]
    static extern int GenerateMeshByEncryptString(int cameraIndex, string encryptStr, out int vCount, out int tCount);

    [DllImport(dllName, EntryPoint = "CopyMeshData")]
    static extern void CopyMeshData(System.IntPtr vertices, System.IntPtr uvs, System.IntPtr colors, System.IntPtr triangles);

    /// <summary>
    /// When true, PanoBoard picks the Alpha shader variants.
    /// </summary>
    public bool _IsResetMeshUV = true;
}
