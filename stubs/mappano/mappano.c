/* Stand-in for the native mappano mesh library: decodes nothing; for a non-empty text it builds a flat grid per camera, for an empty one no mesh. */
#define N 8

static int camera;

int GenerateMeshByEncryptString(int cameraIndex, const char *encryptStr, int *vCount, int *tCount)
{
    int built = encryptStr != 0 && encryptStr[0] != 0;
    camera = cameraIndex;
    *vCount = built ? (N + 1) * (N + 1) : 0;
    *tCount = built ? N * N * 6 : 0;
    return built;
}

/* vertices: x,y,z; uvs: u,v; colors: r,g,b,a per vertex; triangles: three indices each. Camera i's grid sits at x = i. */
void CopyMeshData(float *vertices, float *uvs, float *colors, int *triangles)
{
    for (int y = 0; y <= N; y++)
        for (int x = 0; x <= N; x++)
        {
            int i = y * (N + 1) + x;
            vertices[i * 3] = camera + (float)x / N;
            vertices[i * 3 + 1] = (float)y / N;
            vertices[i * 3 + 2] = 0;
            uvs[i * 2] = (float)x / N;
            uvs[i * 2 + 1] = (float)y / N;
            for (int k = 0; k < 4; k++)
                colors[i * 4 + k] = 1;
        }
    for (int y = 0; y < N; y++)
        for (int x = 0; x < N; x++)
        {
            int i = y * (N + 1) + x, *t = triangles + (y * N + x) * 6;
            t[0] = i; t[1] = i + N + 1; t[2] = i + 1;
            t[3] = i + 1; t[4] = i + N + 1; t[5] = i + N + 2;
        }
}
