/*
 * Checks how frames, calibration meshes, decoders and web cameras reach the two pano boards. Each
 * test builds a usb scene and then calls the board manager and decoder manager directly. It reads
 * each board's shared material, texture scale and offset, or mesh. The show mode set on the
 * manager and the number of textures in a frame together choose the shader, and a device service
 * can substitute its own material.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Host;
using HardwareInterface;
using HardwareInterface.USB;
using UnityEngine;
using Xunit;
using Mode = PanoBoardRenderMaterialManager.ESHOWMODE;

public class RenderingTests
{
    static PanoBoardRenderMaterialManager Boards { get { return PanoBoardRenderMaterialManager.Instance; } }

    /// <summary>
    /// Material of board i; the tests compare these by reference as well as by value.
    /// </summary>
    static Material BoardMaterial(int i)
    {
        return Boards._PanoBoards[i].GetComponent<Renderer>().sharedMaterial;
    }

    /// <summary>
    /// An uncompressed RGBA texture without mipmaps, 4 by 2 unless sized.
    /// </summary>
    static Texture2D Tex(int w = 4, int h = 2)
    {
        return new Texture2D(w, h, TextureFormat.RGBA32, false);
    }

    static string UsbScene()
    {
        string dir = HostTests.NewDataDir();
        SceneBuilder.Build("usb", dir);
        Engine.Step();
        return dir;
    }

    [Fact]
    public void FramesPickTheShaderAndSliceOfEachBoardAndOverrideMaterialsWin()
    {
        UsbScene();
        Texture2D frame = Tex();
        Boards.SetShowMode(Mode.RAW);
        Boards.ShowFrame(frame);
        // Worked example: in RAW mode one texture is shared by both boards, each showing half of
        // it: x scale 0.5, with offset 0 for board 0 and 0.5 for board 1.
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("Unlit/AlphaRGB", BoardMaterial(i).shader.name);
            Assert.Same(frame, BoardMaterial(i).mainTexture);
            Assert.Equal(0.5f, BoardMaterial(i).GetTextureScale("_MainTex").x);
            Assert.Equal(0.5f * i, BoardMaterial(i).GetTextureOffset("_MainTex").x);
        }
        Assert.Contains("PanoBoard1 shader=Unlit/AlphaRGB tex=4x2 scale=(0.5, 1) offset=(0.5, 0)", Commands.Run("show PanoBoardRenderMaterialManager"));
        // Each board holds its own material instance, so changing one cannot change the other.
        Assert.NotSame(BoardMaterial(0), BoardMaterial(1));

        Texture2D[] yuv = { Tex(), Tex(), Tex() };
        // Three textures select the YUV shader, with the third texture bound as _MainTexV.
        Boards.ShowFrame(yuv);
        Assert.Equal("Unlit/AlphaYUV", BoardMaterial(1).shader.name);
        Assert.Same(yuv[2], BoardMaterial(1).GetTexture("_MainTexV"));

        Texture2D[] two = { Tex(), Tex() };
        // Two textures give each board its own whole texture: scale 1 and offset 0.
        Boards.ShowFrame(two);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("Unlit/SurfaceToTexture", BoardMaterial(i).shader.name);
            Assert.Same(two[i], BoardMaterial(i).mainTexture);
            Assert.Equal(1f, BoardMaterial(i).GetTextureScale("_MainTex").x);
            Assert.Equal(0f, BoardMaterial(i).GetTextureOffset("_MainTex").x);
        }
        // Returning to three textures restores the half-slice values for board 1.
        Boards.ShowFrame(yuv);
        Assert.Equal(new Vector2(0.5f, 1), BoardMaterial(1).GetTextureScale("_MainTex"));
        Assert.Equal(new Vector2(0.5f, 0), BoardMaterial(1).GetTextureOffset("_MainTex"));

        // PRERENDERTEXTURE mode uses the plain color shader instead.
        Boards.SetShowMode(Mode.PRERENDERTEXTURE);
        Boards.ShowFrame(frame);
        Assert.Equal("Unlit/Color", BoardMaterial(0).shader.name);

        RemoteDeviceServiceBase service = HardwareInterfaceManager.Instance.GetRemoteDeviceService();
        // The override arrays are matched by position: the AlphaRGB shader type is replaced by the
        // fisheye material, which the board receives as a separate copy still fed the frame
        // texture.
        service._OverrideMaterialTypes = new[] { MeshItemBase.ShaderType.AlphaRGB };
        service._OverrideMaterials = new[] { new Material(Shader.Find("Custom/Fisheye")) };
        Boards.SetShowMode(Mode.RAW);
        Boards.ShowFrame(frame);
        Assert.Equal("Custom/Fisheye", BoardMaterial(0).shader.name);
        Assert.NotSame(service._OverrideMaterials[0], BoardMaterial(0));
        Assert.Same(frame, BoardMaterial(0).mainTexture);
    }

    [Fact]
    public void ReSetUVGivesEachBoardTheNativeMeshAndKeepsItForNoText()
    {
        UsbScene();
        // Calibration text read from the device rebuilds each board's mesh and switches it to the
        // RGB shader.
        Commands.Run("send USBService OnReadSPI PIPIPIPI calibration");
        Assert.Contains("PanoBoard1 mesh=81 shader=Unlit/RGB ", Commands.Run("show PanoBoardRenderMaterialManager"));
        Mesh[] meshes = Boards._PanoBoards.Select(b => b.GetComponent<MeshFilter>().mesh).ToArray();
        for (int i = 0; i < 2; i++)
        {
            // Each mesh has 81 vertices and UVs and 384 triangle indices; the first vertex's x
            // equals the board index and the last UV is (1, 1).
            Assert.Equal(81, meshes[i].vertices.Length);
            Assert.Equal(81, meshes[i].uv.Length);
            Assert.Equal(1f, meshes[i].colors[80].a);
            Assert.Equal(384, meshes[i].triangles.Length);
            Assert.Equal(i, meshes[i].vertices[0].x);
            Assert.Equal(new Vector2(1, 1), meshes[i].uv[80]);
        }
        // Empty or null calibration text leaves the meshes untouched, and a single board reports
        // false for empty text.
        Boards.ReSetUV("");
        Boards.ReSetUV(null);
        Assert.False(Boards._PanoBoards[0].ReSetUV(""));
        Assert.Equal(meshes, Boards._PanoBoards.Select(b => b.GetComponent<MeshFilter>().mesh));
    }

    [Fact]
    public void LiveStreamAndFileDecodersDriveTheBoards()
    {
        string dir = UsbScene();
        USBService service = Object.FindObjectOfType<USBService>();
        // Starting the live stream installs the raw stream decoder, and stopping it clears the
        // current decoder.
        service.StartVideoStream();
        Assert.IsType<USBDeviceStreamRawDecoder>(DecoderManager.Instance.GetCurrentDecoder());
        service.StopVideoStream();
        Assert.Null(DecoderManager.Instance.GetCurrentDecoder());

        string path = Path.Combine(dir, "photo.jpg");
        File.WriteAllBytes(path, Tex(8, 4).EncodeToJPG());
        RawFile photo = new RawFile("photo.jpg");
        photo.setLocation(path);
        // The photo decoder switches the mode back to RAW even though PRERENDERTEXTURE was set,
        // leaves X flip off and shows the decoded 8-pixel-wide image.
        Boards.SetShowMode(Mode.PRERENDERTEXTURE);
        DecoderManager.Instance.StartPhotoDecoder(photo);
        Assert.IsType<USBPhotoDecoder>(DecoderManager.Instance.GetCurrentDecoder());
        Assert.Equal(Mode.RAW, Boards._ShowMode);
        Assert.False(Boards._XFlip);
        Texture shown = BoardMaterial(0).mainTexture;
        Assert.Equal(8, shown.width);

        RawFile video = new RawFile("clip.mp4");
        video.setLocation(Path.Combine(dir, "clip.mp4"));
        // The video decoder also uses RAW but turns X flip on and starts playing the file's path
        // at once.
        DecoderManager.Instance.StartVideoFileDecoder(video);
        var player = Assert.IsType<USBVideoFileDecoder>(DecoderManager.Instance.GetCurrentDecoder());
        Assert.Equal(Mode.RAW, Boards._ShowMode);
        Assert.True(Boards._XFlip);
        Assert.Equal(video.getLocation(), player._mediaPlayer.m_VideoPath);
        Assert.True(player._mediaPlayer.Control.IsPlaying());
        player.Pause();
        Assert.False(player._mediaPlayer.Control.IsPlaying());
        Engine.Step();
        // After a step the photo's texture has been destroyed, so Unity's truth test on it is
        // false, and board 1 shows the player texture mirrored: x scale -0.5 with offset 1.
        Assert.False(shown);
        Assert.Same(player._mediaPlayer.GetTexture(), BoardMaterial(1).mainTexture);
        Assert.Equal(new Vector2(-0.5f, 1), BoardMaterial(1).GetTextureScale("_MainTex"));
        Assert.Equal(new Vector2(1, 0), BoardMaterial(1).GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void WebCameraCaptureWritesOneJpegPerRenderer()
    {
        string dir = UsbScene();
        string media = Path.Combine(dir, "main", "media");
        Commands.Run("click Canvas/SwitchBar/Tab1");
        // Going back from the file tab opens the home screen, where the capture center runs both
        // cameras, each bound to its renderer's material.
        Commands.Run("click Canvas/FileSystem/_BackButton");
        USBWebCamera camera = SceneBuilder.Find("CaptureCenter").GetComponent<USBWebCamera>();
        WebCamTexture[] cams = camera._WebCamTexture.ToArray();
        for (int i = 0; i < 2; i++)
        {
            Assert.True(cams[i].isPlaying);
            Assert.Same(cams[i], camera._Renderer[i].sharedMaterial.mainTexture);
        }

        Commands.Run("click Canvas/Home/CaptureCenter/CaptureBtn");
        // The one-second pause gives the second capture a different timestamp, since the names
        // carry whole seconds.
        Thread.Sleep(1000);
        Commands.Run("click Canvas/Home/CaptureCenter/CaptureBtn");
        string[] files = Directory.GetFiles(media).OrderBy(f => f).ToArray();
        // Two captures times two cameras make four files; sorted by name, the parity of the index
        // matches the camera suffix 0 or 1.
        Assert.Equal(4, files.Length);
        for (int i = 0; i < 4; i++)
        {
            Assert.Matches(@"^\d{4}-\d\d-\d\d-\d\d-\d\d-\d\d_" + i % 2 + @"\.jpg$", Path.GetFileName(files[i]));
            Texture2D decoded = Tex();
            decoded.LoadImage(File.ReadAllBytes(files[i]));
            Assert.Equal(cams[i % 2].width, decoded.width);
            // Each JPEG has its camera's width and a blue value in the first pixel close to the
            // camera's, allowing for compression.
            Assert.Equal(cams[i % 2].GetPixels()[0].b, decoded.GetPixels()[0].b, 1);
        }
        Assert.NotEqual(File.ReadAllBytes(files[0]), File.ReadAllBytes(files[1]));

        // Stopping halts every camera and clears each slot.
        camera.StopCamera();
        Assert.All(cams, c => Assert.False(c.isPlaying));
        Assert.All(camera._WebCamTexture, Assert.Null);
    }
}
