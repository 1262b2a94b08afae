/*
 * Drives the player screen in the usb flavour: which decoder and view a file opens in, volume kept
 * across restarts, the version panel, next and previous, rotation and the upside toggle, copying
 * out and sharing. Start writes three videos whose contents are their own names and one real JPEG,
 * builds the scene and shows the file tab. Open then sends the show-player message directly, with
 * the local file list and the index of the named file. The media field is set by Start and used to
 * build expected paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreFramework;
using HardwareInterface;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// The video files hold their own names as text, so a copy can be checked by reading its
    /// contents.
    /// </summary>
    const string Old = "2024_01_05_13_07_09.mp4", New = "2024_01_06_09_30_00.mp4", Photo = "2024_01_06_10_00_00.jpg", Newest = "2024_01_07_08_00_00.mp4";
    const string Player = "Canvas/Player/PlayerView", View = Player + "/";
    string media;

    string Start(string dataDir = null)
    {
        // Passing an earlier folder rebuilds the scene on the same data, which the volume test
        // uses as a restart.
        dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "program-tests", Path.GetRandomFileName());
        media = Path.Combine(dataDir, "main", "media");
        Directory.CreateDirectory(media);
        foreach (string name in new[] { Old, New, Newest }) File.WriteAllText(Path.Combine(media, name), name);
        // The photo is a real encoded 4-by-2 image so it can be decoded, unless a test overwrites
        // it.
        File.WriteAllBytes(Path.Combine(media, Photo), new Texture2D(4, 2, TextureFormat.RGBA32, false).EncodeToJPG());
        SceneBuilder.Build("usb", dataDir);
        Engine.Step();
        Commands.Run("click Canvas/SwitchBar/Tab1");
        return dataDir;
    }

    static void Open(string name)
    {
        List<RawFile> files = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService().GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_FILE);
        // FindIndex gives -1 for a name not in the list; the tests only open names that Start
        // wrote.
        Message.Send(new C2C_Show_Player { _Files = files, _StartIndex = files.FindIndex(f => f.getName() == name) });
        Engine.Step();
    }

    /// <summary>
    /// The cast throws if the current decoder is of another type, which fails the test at that
    /// point.
    /// </summary>
    static AVProMediaPlayerCtrl Decoder() { return (AVProMediaPlayerCtrl)MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder(); }
    static T Get<T>(string path) { return SceneBuilder.Find(path).GetComponent<T>(); }
    static bool Active(string path) { return SceneBuilder.Find(path).activeInHierarchy; }

    [Fact]
    public void TappedVideoPlaysInTheVideoPlayerAndAPhotoInThePhotoPlayer()
    {
        Start();
        // Clicking the row named for the file opens it; the decoder must get its full media path,
        // and the file screen must be hidden.
        Commands.Run("click " + Old);
        Assert.Equal(Path.Combine(media, Old), Decoder()._mediaPlayer.m_VideoPath);
        Assert.True(Active(Player) && Active("Canvas/Player/VideoPlayer") && !Active("Canvas/FileSystem"));
        Assert.Equal(Old, Get<Text>(View + "mTitle").text);

        // Overwriting the photo with text makes decoding fail; the title is still shown, the error
        // is logged and the photo player replaces the video player.
        File.WriteAllText(Path.Combine(media, Photo), "broken");
        Open(Photo);
        Assert.Equal(Photo, Get<Text>(View + "mTitle").text);
        Assert.Contains("Error: Photo cannot be decoded: " + Path.Combine(media, Photo), Engine.Logs);
        Assert.IsAssignableFrom<PhotoDecoder>(MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder());
        Assert.True(Active("Canvas/Player/PhotoPlayer") && !Active("Canvas/Player/VideoPlayer"));
    }

    [Fact]
    public void VolumeSliderSetsTheDecoderVolumeAndIsKeptAcrossARestart()
    {
        string dataDir = Start();
        Open(Old);
        Engine.Step();
        // The volume starts at full before any slider change.
        Assert.Equal(1f, Decoder()._mediaPlayer.Control.GetVolume());
        Commands.Run("set " + View + "_Slider 0.4");
        Assert.Equal(0.4f, Decoder()._mediaPlayer.Control.GetVolume(), 3);

        // Restart on the same folder; opening the photo first checks that the saved value survives
        // a non-video file before the video is opened.
        Start(dataDir);
        Open(Photo);
        Open(Old);
        Engine.Step();
        Assert.Equal(0.4f, Decoder()._mediaPlayer.Control.GetVolume(), 3);
        Assert.Equal(0.4f, Get<Slider>(View + "_Slider").value, 3);

        Open(Photo);
        Commands.Run("set " + View + "_Slider 0.6");
        // Moving the slider while a photo is shown still saves the value under sliderValue; the 1
        // is only the fallback when the key is absent.
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("sliderValue", 1f), 3);
    }

    [Fact]
    public void VersionPanelShowsTheVersionAndCloses()
    {
        Start();
        Open(Old);
        Commands.Run("click " + View + "vesionBtn");
        Assert.Equal("Version 1.0.0", Get<Text>(View + "vesionTex").text);
        Commands.Run("click " + View + "closeBtn");
        Assert.False(Active(View + "vesionObj"));
    }

    [Fact]
    public void NextAndPreviousStopThenPlayTheirClipAfterTheDelay()
    {
        Start();
        Open(New);
        // Next stops playback at once and disables the previous button while the switch is
        // pending.
        Commands.Run("click " + View + "mNextBtn");
        Assert.False(Decoder()._mediaPlayer.Control.IsPlaying());
        Assert.False(Get<Button>(View + "mPreBtn").interactable);
        // After half a second the next clip, the older video, is loaded and playing; the buttons
        // are enabled again by 0.85 s in total.
        Engine.RunFor(0.5f);
        Assert.Equal(Path.Combine(media, Old), Decoder()._mediaPlayer.m_VideoPath);
        Assert.True(Decoder()._mediaPlayer.Control.IsPlaying());
        Engine.RunFor(0.35f);
        Assert.True(Get<Button>(View + "mNextBtn").interactable);

        Commands.Run("click " + View + "mPreBtn");
        Engine.RunFor(0.5f);
        Assert.Equal(Path.Combine(media, New), Decoder()._mediaPlayer.m_VideoPath);
    }

    [Fact]
    public void TurningTheDeviceSwapsTheLayoutsAndBackReturnsToTheFiles()
    {
        Start();
        Open(Old);
        // Landscape shows the landscape layout, hides the tab bar and sets the canvas reference
        // size to wide; portrait reverses all three.
        Commands.Run("rotate LandscapeLeft");
        Engine.Step();
        Assert.True(Active(View + "_LandscapeTransform") && !Active(View + "_PortraitTransform") && !Active("Canvas/SwitchBar"));
        Assert.Equal("(1920, 1080)", Get<CanvasScaler>("Canvas").referenceResolution.ToString());
        Commands.Run("rotate Portrait");
        Engine.Step();
        Assert.True(Active(View + "_PortraitTransform") && !Active(View + "_LandscapeTransform") && Active("Canvas/SwitchBar"));
        Assert.Equal("(1080, 1920)", Get<CanvasScaler>("Canvas").referenceResolution.ToString());
        // The upside toggle gives board 0 a y scale of -1 with a y offset of 1, flipping it
        // vertically.
        Commands.Run("click " + View + "mUpsideToggle");
        Material board = PanoBoardRenderMaterialManager.Instance._PanoBoards[0].GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(new Vector2(-0.5f, -1), board.GetTextureScale("_MainTex"));
        Assert.Equal(new Vector2(0.5f, 1), board.GetTextureOffset("_MainTex"));

        Engine.RunFor(2.1f);
        // Back returns to the files, restores a y scale of 1 and leaves no current decoder.
        Commands.Run("back");
        Assert.True(Active("Canvas/FileSystem") && !Active(Player));
        Assert.Equal(new Vector2(-0.5f, 1), board.GetTextureScale("_MainTex"));
        Assert.Null(MonoSingleton<DecoderManager>.Instance.GetCurrentDecoder());
    }

    [Fact]
    public void CopyButtonCopiesTheCurrentFileIntoTheChosenFolderOrNothingWhenCancelled()
    {
        string folder = Path.Combine(Path.GetTempPath(), "program-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        Start();
        Open(Old);
        // The environment variable supplies the folder picker's answer; the finally clears it so
        // later clicks and tests get no folder.
        Environment.SetEnvironmentVariable("PI_SELECT_DIRECTORY", folder);
        try { Commands.Run("click Canvas/Player/VideoPlayer/ZMBtn"); }
        finally { Environment.SetEnvironmentVariable("PI_SELECT_DIRECTORY", null); }
        // The copy has the same contents as the source video; the player stays on that file but is
        // not playing half a second later.
        Assert.Equal(Old, File.ReadAllText(Path.Combine(folder, Old)));
        Assert.Equal(Path.Combine(media, Old), Decoder()._mediaPlayer.m_VideoPath);
        Engine.RunFor(0.5f);
        Assert.False(Decoder()._mediaPlayer.Control.IsPlaying());

        Open(Photo);
        // With no folder given, the copy logs an error and writes nothing.
        Commands.Run("click Canvas/Player/PhotoPlayer/ZMBtn");
        Assert.Contains("Error: dir null", Engine.Logs);
        Assert.False(File.Exists(Path.Combine(folder, Photo)));
    }

    [Fact]
    public void PanoShareGivesTheCurrentFileAndTheTourSharesItsRecording()
    {
        Start();
        Open(Old);
        Assert.False(Active(View + "ShareView") || Active(View + "_LandscapeTransform") || Active(View + "vesionObj"));
        Assert.True(Active("Canvas/SwitchBar"));
        Commands.Run("click " + View + "mShareBtn");
        Assert.True(Active(View + "ShareView"));
        // The pano share type shares the file being viewed, marked as pano.
        Commands.Run("click " + View + "ShareView/panoShareTypeBtn");
        Commands.Run("click PIShareManager/SharePanel/FACEBOOK");
        Assert.Equal(Path.Combine(media, Old), SharePlatforms.Records.Last().FilePath);
        Assert.True(SharePlatforms.Records.Last().IsPano);

        Commands.Run("click " + View + "mShareBtn");
        Commands.Run("click " + View + "ShareView/autoVideoTypeBtn");
        // Worked example: after 3 seconds of recording, the progress slider reads about 0.3
        // (checked to one decimal place).
        Commands.Run("click " + View + "ShareView/autoStartBtn");
        Engine.RunFor(3);
        Assert.Equal(0.3f, Get<Slider>(View + "ShareView/autoVideoProgressSlider").value, 1);
        Commands.Run("click " + View + "ShareView/autoStopBtn");
        Assert.True(Active(View + "ShareView/autoShareBtn"));
        // Redo restarts the tour; after 10.1 seconds it has ended, with the start button back and
        // stop hidden.
        Commands.Run("click " + View + "ShareView/autoRedoBtn");
        Engine.RunFor(10.1f);
        Assert.True(Active(View + "ShareView/autoStartBtn") && !Active(View + "ShareView/autoStopBtn"));
        Commands.Run("click " + View + "ShareView/autoShareBtn");
        Commands.Run("click PIShareManager/SharePanel/FACEBOOK");
        SharePlatforms.Shared tour = SharePlatforms.Records.Last();
        // The tour shares the recording at the view's auto-share path with the current file's
        // thumbnail, not as pano, and the recording begins with a frame 0 line.
        Assert.Equal(UIViewSingleton<VRView>.Instance.AutoSharePath(), tour.FilePath);
        Assert.Equal(Get<PIPlayerController>("Canvas/Player")._ActivePlayerController._CurFile.getThumbLocal(), tour.ThumbPath);
        Assert.NotNull(tour.ThumbPath);
        Assert.False(tour.IsPano);
        Assert.StartsWith("frame 0 ", File.ReadAllText(tour.FilePath));
    }

    [Fact]
    public void ModePickerShowsThePlayersModesAndChoosingOneSwitchesTheView()
    {
        Start();
        Open(Old);
        string picker = Commands.Run("show " + View + "mTopBar");
        // This player's picker offers SMT_ONED but not SMT_VR; choosing a mode sets the view's
        // current mesh mode.
        Assert.Contains("SMT_ONED", picker);
        Assert.DoesNotContain("SMT_VR", picker);
        Commands.Run("click " + View + "mTopBar/ViewModeView/SMT_ASTEROID");
        Assert.Equal(VRView.ENUM_SHOWMESH_MODE.SMT_ASTEROID, UIViewSingleton<VRView>.Instance._CurrentMeshMode);
    }
}
