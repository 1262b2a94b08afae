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

    /// <summary>
    /// Puts the mesh the native library builds for the camera from the text into a new Mesh on the
    /// filter; returns false, leaving the filter as it was, when the library builds none.
    /// </summary>
    public bool SetMeshUV(int cameraIndex, string encryptStr, ref MeshFilter meshFilter)
    {
        int vCount, tCount;
        if (GenerateMeshByEncryptString(cameraIndex, encryptStr, out vCount, out tCount) == 0)
        {
            return false;
        }
        Vector3[] vertices = new Vector3[vCount];
        Vector2[] uvs = new Vector2[vCount];
        Color[] colors = new Color[vCount];
        int[] triangles = new int[tCount];
        unsafe
        {
            fixed (Vector3* v = vertices) fixed (Vector2* uv = uvs) fixed (Color* c = colors) fixed (int* t = triangles)
            {
                CopyMeshData((System.IntPtr)v, (System.IntPtr)uv, (System.IntPtr)c, (System.IntPtr)t);
            }
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.colors = colors;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;
        return true;
    }
}
