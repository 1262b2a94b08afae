/*
 * Drives the file tab of a built scene through UI commands and checks the list, the hand-off to
 * the player, deletion, sharing and edit mode. Each test calls Open first. Open fills a fresh data
 * folder's media directory, builds the scene for a flavour and switches to the file tab. The data
 * and media fields it sets are then used to check the disk. Row paths join the list view path, a
 * day group name and a file name, so the asserts read the on-screen tree directly. Clicks go
 * through Commands.Run, and confirm dialogs are answered through their buttons, each followed by a
 * step.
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

public class FileScreenTests
{
    /// <summary>
    /// Path prefix of the list view; each child under it is one day group holding one row per file.
    /// </summary>
    const string Rows = "Canvas/FileSystem/FileList/mFileListView/";
    /// <summary>
    /// Prefix of the edit bar whose _DeleteBtn, _SelectBtn, _ShareBtn and _CancelBtn the tests
    /// click.
    /// </summary>
    const string Edit = "Canvas/FileSystem/FileEdit/";
    /// <summary>
    /// Rows of the two dated videos; each lies under its day's group, so a wrong grouping makes
    /// Find return null.
    /// </summary>
    const string Day5 = Rows + "2024-01-05/2024_01_05_13_07_09.mp4";
    const string Day6 = Rows + "2024-01-06/2024_01_06_08_30_00_75.mp4";
    /// <summary>
    /// Set by Open: the data folder given to the scene and its main/media folder, read later to
    /// check files on disk and thumbnail paths.
    /// </summary>
    string data, media;

    /// <summary>Two days, three files, and a name no service parses; then the file tab.</summary>
    void Open(string flavour)
    {
        // A new random folder per call keeps runs and flavours from seeing each other's files.
        data = HostTests.NewDataDir();
        media = Path.Combine(data, "main", "media");
        Directory.CreateDirectory(media);
        // 3 << 20 is 3,145,728 bytes, the size the row description is later compared against.
        File.WriteAllBytes(Path.Combine(media, "2024_01_05_13_07_09.mp4"), new byte[3 << 20]);
        File.WriteAllBytes(Path.Combine(media, "2024_01_06_08_30_00_75.mp4"), new byte[1 << 20]);
        // The photo exists on disk in both flavours, but the usb list leaves it out while the rz
        // player list includes it.
        File.WriteAllBytes(Path.Combine(media, "2024_01_06_09_05_00.jpg"), new byte[2000]);
        File.WriteAllBytes(Path.Combine(media, "clip.mp4"), new byte[1000]);
        SceneBuilder.Build(flavour, data);
        // Tab1 is the file tab; the step lets the list build before any test reads it.
        Commands.Run("click Canvas/SwitchBar/Tab1");
        Engine.Step();
    }

    static string Text(string path) { return SceneBuilder.Find(path).GetComponent<Text>().text; }
    /// <summary>
    /// Returns false rather than throwing when the object is missing, so asserts can check that a
    /// row or button is gone.
    /// </summary>
    static bool Active(string path) { GameObject go = SceneBuilder.Find(path); return go != null && go.activeInHierarchy; }
    static PIFileListView List() { return SceneBuilder.Find(Rows.TrimEnd('/')).GetComponent<PIFileListView>(); }
    /// <summary>
    /// Commands.Run returns an empty string on success, so any reply text, such as an error, fails
    /// the test at the click.
    /// </summary>
    static void Click(string path) { Assert.Equal("", Commands.Run("click " + path)); }

    static string L(string key) { return Singleton<LocalizationConfig>.Instance.GetStringByName(key); }
    /// <summary>
    /// Edit mode counts as on only when the delete button is visible and the edit toggle is
    /// checked; a test expecting it off passes if either is off.
    /// </summary>
    static bool EditMode { get { return Active(Edit + "_DeleteBtn") && SceneBuilder.Find("Canvas/FileSystem/mToggleFileEdit").GetComponent<Toggle>().isOn; } }

    static void Press(string dialogText, bool ok)
    {
        // Single throws unless exactly one active confirm view shows this text, so a missing or
        // doubled dialog fails here; the v && check uses Unity's object truth test to skip objects
        // without the component.
        PIConfirmMessageView dialog = Engine.AllObjects().Select(g => g.GetComponent<PIConfirmMessageView>())
            .Single(v => v && v.gameObject.activeInHierarchy && v.mText.text == dialogText);
        (ok ? dialog.mOK : dialog.mCancel).Press();
        Engine.Step();
    }

    static string[] Days()
    {
        // Child names of the list view in scene order, which is the day order the tests assert.
        return SceneBuilder.Find(Rows.TrimEnd('/')).transform.Cast<Transform>().Select(t => t.gameObject.name).ToArray();
    }

    [Fact]
    public void UsbListsVideosByDayNewestFirst()
    {
        Open("usb");
        // Newest day first, then the group holding clip.mp4, whose name has no date fields and
        // which sorts last.
        Assert.Equal(new[] { "2024-01-06", "2024-01-05", "0001-01-01" }, Days());
        Assert.Equal("08:31", Text(Day6 + "/mFileTime"));
        // Compared with getFileSizeInByte2M's text for 3,145,728 bytes, so the test follows that
        // helper's format.
        Assert.Equal(HardwareInterfaceManager.getFileSizeInByte2M(3 << 20), Text(Day5 + "/mDesc"));
        Assert.True(Active(Rows + "0001-01-01/clip.mp4"));
        // Null, not merely inactive: the usb list never creates a row for the photo.
        Assert.Null(SceneBuilder.Find(Rows + "2024-01-06/2024_01_06_09_05_00.jpg"));
        RawFile file = MonoSingleton<HardwareInterfaceManager>.Instance.GetLocalDeviceService()
            .GetFiles(RawFile.LocationFlags.Local, RawFile.FileType.TYPE_VIDEO)[0];
        // The thumbnail lives in main/thumb, and its name drops the video name's last underscore
        // field and uses .jpg.
        Assert.Equal(Path.Combine(data, "main", "thumb", "2024_01_06_08_30_00.jpg"), file.getThumbLocal());
    }

    [Fact]
    public void TapOutsideEditModeOpensThePlayerAtTheTappedFile()
    {
        // Both flavours get the same tap; only the list handed to the player differs.
        foreach (string flavour in new[] { "usb", "rz" })
        {
            Open(flavour);
            C2C_Show_Player shown = null;
            Message.AddListener<C2C_Show_Player>(m => shown = m);
            Click(Day5);
            // Worked example: in usb the player list is the three videos, newest first, so tapping
            // the older dated video gives start index 1; rz also lists the photo first, which
            // shifts the same tap to index 2.
            Assert.Equal(flavour == "usb"
                    ? new[] { "2024_01_06_08_30_00_75.mp4", "2024_01_05_13_07_09.mp4", "clip.mp4" }
                    : new[] { "2024_01_06_09_05_00.jpg", "2024_01_06_08_30_00_75.mp4", "2024_01_05_13_07_09.mp4", "clip.mp4" },
                shown._Files.Select(f => f.getName()));
            Assert.Equal(flavour == "usb" ? 1 : 2, shown._StartIndex);
            Assert.Equal(RawFile.LocationFlags.Local, shown._Loc);
        }
    }

    [Fact]
    public void DeleteWithConfirmRemovesFilesAndRowsThenToasts()
    {
        Open("usb");
        // A thumbnail is created for the older video so the test can check that deleting the video
        // also removes it.
        string thumb = Path.Combine(data, "main", "thumb", "2024_01_05_13_07_09.jpg");
        Directory.CreateDirectory(Path.GetDirectoryName(thumb));
        File.WriteAllText(thumb, "");
        Click("Canvas/FileSystem/mToggleFileEdit");
        // In edit mode a tap selects a row instead of opening the player; the two selected rows
        // come from different day groups.
        Click(Day5);
        Click(Rows + "0001-01-01/clip.mp4");
        Click(Edit + "_DeleteBtn");
        Press(L("file_warning_delete"), true);
        // Only the newer video and the photo stay; the photo was never listed, so it could not be
        // selected.
        Assert.Equal(new[] { "2024_01_06_08_30_00_75.mp4", "2024_01_06_09_05_00.jpg" },
            Directory.GetFiles(media).Select(Path.GetFileName).OrderBy(n => n));
        Assert.False(File.Exists(thumb));
        // Both groups that held deleted files are removed once empty, leaving the newer day alone.
        Assert.Equal(new[] { "2024-01-06" }, Days());
        Assert.Equal(L("file_warning_delete_complete"), UIViewSingleton<PIToastView>.Instance.mText.text);
        // A finished delete leaves edit mode.
        Assert.False(EditMode);
    }

    [Fact]
    public void DeleteAsksForASelectionAndCancelKeepsDeleteMode()
    {
        Open("usb");
        Click("Canvas/FileSystem/mToggleFileEdit");
        // Deleting with nothing selected hides the delete button and asks for a selection instead
        // of confirming.
        Click(Edit + "_DeleteBtn");
        Assert.False(Active(Edit + "_DeleteBtn"));
        Press(L("file_warning_delete_select_file"), true);
        // Acknowledging that prompt keeps edit mode on so the user can still pick files.
        Assert.True(EditMode);
        Click(Day5);
        Click(Edit + "_DeleteBtn");
        // Cancelling the confirm keeps edit mode, every file on disk and every row.
        Press(L("file_warning_delete"), false);
        Assert.True(EditMode);
        Assert.Equal(4, Directory.GetFiles(media).Length);
        Assert.True(Active(Day5));
    }

    [Fact]
    public void SelectAllThenShareOpensThePanelWithTheFirstFile()
    {
        Open("usb");
        Click("Canvas/FileSystem/mToggleFileEdit");
        Assert.True(Active(Edit + "_DeleteBtn"));
        // Select-all checks every row's toggle; the older video's toggle is checked as the sample.
        Click(Edit + "_SelectBtn");
        Assert.True(SceneBuilder.Find(Day5 + "/mSelectToggle").GetComponent<Toggle>().isOn);
        // Sharing leaves edit mode: the edit bar hides and the edit toggle turns off.
        Click(Edit + "_ShareBtn");
        Assert.False(Active(Edit + "_DeleteBtn"));
        Assert.False(SceneBuilder.Find("Canvas/FileSystem/mToggleFileEdit").GetComponent<Toggle>().isOn);
        Assert.True(MonoSingleton<PIShareManager>.Instance.IsShow());
        Assert.Equal(new[] { "WEIXIN", "WEIXIN_CIRCLE", "FACEBOOK" },
            SceneBuilder.Find("PIShareManager/SharePanel").transform.Cast<Transform>().Select(t => t.gameObject.name));
        Click("PIShareManager/SharePanel/FACEBOOK");
        Assert.False(MonoSingleton<PIShareManager>.Instance.IsShow());
        // Exactly one share record is expected, for the first file in list order (the newest
        // video), marked as pano.
        SharePlatforms.Shared shared = Assert.Single(SharePlatforms.Records);
        Assert.Equal("FACEBOOK", shared.Platform);
        Assert.Equal(Path.Combine(media, "2024_01_06_08_30_00_75.mp4"), shared.FilePath);
        Assert.True(shared.IsPano);
    }

    [Fact]
    public void CancelLeavesEditModeAndTapsOpenThePlayerAgain()
    {
        Open("usb");
        Click("Canvas/FileSystem/mToggleFileEdit");
        Click(Day5);
        Assert.True(SceneBuilder.Find(Day5 + "/mSelectToggle").GetComponent<Toggle>().isOn);
        // Cancel hides the edit bar and the row toggles and shows the tab bar again.
        Click(Edit + "_CancelBtn");
        Assert.False(Active(Edit + "_CancelBtn"));
        Assert.False(Active(Day5 + "/mSelectToggle"));
        Assert.True(Active("Canvas/SwitchBar"));
        C2C_Show_Player shown = null;
        Message.AddListener<C2C_Show_Player>(m => shown = m);
        // After cancelling, a tap on the same row opens the player again instead of selecting it.
        Click(Day5);
        Assert.NotNull(shown);
    }
}
