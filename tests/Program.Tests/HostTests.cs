/*
 * Shared helpers for the other test classes, plus two host-level checks: every flavour builds and
 * runs cleanly, and the text command interface acts on the scene. NewDataDir gives each test its
 * own data folder. Listen and Answers register message listeners and return the lists they fill,
 * so a test calls them just before the action it wants to capture.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class HostTests
{
    public static string NewDataDir()
    {
        // A random name under a shared program-tests folder keeps tests apart while keeping their
        // files in one place.
        string dir = Path.Combine(Path.GetTempPath(), "program-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static List<T> Listen<T>() where T : CoreFramework.Message
    {
        // The listener stays registered and keeps filling the returned list; callers read the list
        // after their action.
        var got = new List<T>();
        CoreFramework.Message.AddListener<T>(m => got.Add(m));
        return got;
    }

    /// <summary>The response commands whose device answers reached their handler.</summary>
    public static List<HardwareInterface.ENUM_COMMAND_DEF> Answers()
    {
        var got = new List<HardwareInterface.ENUM_COMMAND_DEF>();
        CoreFramework.Message.AddListener<HardwareInterface.CmdBase>(m => got.Add(m._Cmd));
        return got;
    }

    [Theory]
    [InlineData("usb")]
    [InlineData("rz")]
    [InlineData("yj")]
    public void EachFlavourBuildsAndRunsFramesWithoutError(string flavour)
    {
        SceneBuilder.Build(flavour, NewDataDir());
        Engine.RunFor(1);
        // Any log line starting with Exception or Error fails the flavour.
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
        // Tab0 must be the selected tab after a clean start.
        Assert.Contains("Tab0 [on]", Commands.Run("show Canvas/SwitchBar"));
    }

    [Fact]
    public void CommandsActOnTheScene()
    {
        SceneBuilder.Build("usb", NewDataDir());
        Engine.Step();
        Commands.Run("click Canvas/SwitchBar/Tab1");
        string screen = Commands.Run("show Canvas");
        Assert.Contains("FileSystem", screen);
        // Switching to the file tab removes the home screen from the show output.
        Assert.DoesNotContain("Home", screen);
        Commands.Run("send USBService CheckIC now");
        Engine.RunFor(2);
        // The check message sent to the usb service leads, within two seconds, to an authorization
        // prompt in the confirm view manager.
        Assert.Contains("Checking the device authorization", Commands.Run("show PIConfirmMessageViewManager"));
        // Answers is registered only now, so the list holds just the answer produced by the report
        // that follows.
        var answers = Answers();
        Commands.Run("send USBService OnReciveReportData a.mp4,b.mp4");
        Assert.Equal(new[] { HardwareInterface.ENUM_COMMAND_DEF.RSP_GET_FILE_LIST }, answers);
        // A message to an unknown object is logged, not thrown; an unknown verb returns text
        // starting with error:.
        Commands.Run("send NoSuchObject Foo");
        Assert.Contains(Engine.Logs, l => l.Contains("no object NoSuchObject"));
        Assert.StartsWith("error:", Commands.Run("fly away"));
        Commands.Run("quit");
        Assert.True(Engine.QuitRequested);
    }
}
