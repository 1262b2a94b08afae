/*
 * Checks the settings screens of both flavours, the screen-lock tip and the capture center's
 * upside toggle. Each test builds a scene with Start, often opens the settings tab, and works rows
 * and pickers through commands, button presses or direct pointer clicks. Stored values are read
 * back through PISettingDeviceParser. Device answers are captured with HostTests.Answers
 * registered just before the action under test, so a test can tell a setting that is sent apart
 * from one kept only by the app. Calling Start again on the same folder serves as a restart.
 */
using System.Collections.Generic;
using System.Linq;
using CoreFramework;
using Host;
using HardwareInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using CMD = HardwareInterface.ENUM_COMMAND_DEF;

public class SettingsTests
{
    static HardwareInterfaceManager Him { get { return HardwareInterfaceManager.Instance; } }

    static void Start(string flavour, string dir)
    {
        SceneBuilder.Build(flavour, dir);
        Engine.Step();
    }

    static List<T> Active<T>() where T : Component
    {
        // Only active objects count, and the c => c filter uses Unity's truth test to drop objects
        // without the component.
        return Engine.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c).ToList();
    }

    static void Tap(UnityEngine.UI.Toggle t)
    {
        // The click goes straight to the toggle's pointer handler, and the step then lets
        // listeners run.
        t.OnPointerClick(new PointerEventData());
        Engine.Step();
    }

    static void Open(string title)
    {
        // Presses the button of the first visible row with that title; First throws if none
        // matches.
        Active<RZSettingScrollItemView>().First(r => r._TitleText.text == title)._ClickBtn.Press();
        Engine.Step();
    }

    static RZWTPIItemOptionView Picker { get { return RZWTPIItemOptionView.Instance; } }

    static string Title(SettingPageConfig.SettingItem item) { return LocalizationConfig.Instance.GetStringByName(item._Title); }

    [Fact]
    public void J14_SettingsRowsOpenThePickerAndTheChosenQualityIsStoredAndSent()
    {
        Start("rz", HostTests.NewDataDir());
        Commands.Run("click Canvas/SwitchBar/Tab2");
        Engine.Step();
        Assert.Equal(new[] { "Photo Resolution", "Video Resolution", "EV", "Record Audio" }, Active<RZSettingScrollItemView>().Select(r => r._TitleText.text));

        // The device value 2 is set before the picker opens, so the picker must check its third
        // entry.
        Him.GetConnectDevice().SetValueByCmd(CMD.REQ_SET_RECORDER_QUALITY, "2");
        Commands.Run("click Canvas/Settings/SettingPage/Content/SettingItem(Clone)#2/_ClickBtn");
        Assert.Equal("Video Resolution", Picker.mTitle.text);
        List<WTQualityItem> rows = Active<WTQualityItem>();
        Assert.Equal(new[] { "3840x1920", "2880x1440", "1920x960" }, rows.Select(r => r.mTitle.text));
        Assert.Equal(new[] { false, false, true }, rows.Select(r => r.mToggle.isOn));

        var answers = HostTests.Answers();
        // Choosing the second entry moves the check, stores 1 and produces exactly one quality
        // answer.
        Commands.Run("click Canvas/Settings/OptionView/mItemRoot/QualityItem(Clone)#2/mToggle");
        Assert.Equal(new[] { false, true, false }, rows.Select(r => r.mToggle.isOn));
        Assert.Equal(1, PISettingDeviceParser.GetIntValueByCmd(CMD.REQ_SET_RECORDER_QUALITY));
        Assert.Equal(new[] { CMD.RSP_SET_RECORDER_QUALITY }, answers);

        // Closing hides the picker; reopening shows the stored choice, and back also closes it.
        Picker.mCloseBtn.Press();
        Assert.False(Picker.gameObject.activeSelf);
        Open("Video Resolution");
        Assert.Equal(new[] { false, true, false }, Active<WTQualityItem>().Select(r => r.mToggle.isOn));
        Commands.Run("back");
        Assert.False(Picker.gameObject.activeSelf);
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void J14_EvAndRecordAudioAreTheAppsOwnSettingsKeptAcrossRuns()
    {
        string dir = HostTests.NewDataDir();
        Start("rz", dir);
        Commands.Run("click Canvas/SwitchBar/Tab2");
        Engine.Step();
        // Registered before any change, so the later empty check covers every EV and audio tap.
        var answers = HostTests.Answers();
        Open("EV");
        List<RZWTEVItem> ev = Active<RZWTEVItem>();
        Assert.Equal(new[] { "-2.0", "-1.0", "0", "+1.0", "+2.0" }, ev.Select(r => r.mTitle.text));
        // With nothing stored, the first EV entry is checked.
        Assert.True(ev[0].mToggle.isOn);
        Tap(ev[3].mToggle);
        Assert.True(ev[3].ChooseImage.activeSelf);
        Picker.mCloseBtn.Press();

        Open("Record Audio");
        List<RZWTAudioItem> audio = Active<RZWTAudioItem>();
        Assert.Equal(new[] { "On", "Off" }, audio.Select(r => r.mTitle.text));
        Tap(audio[1].mToggle);
        // EV and record audio are not sent to the device: no answer arrives.
        Assert.Empty(answers);

        // After a restart on the same folder, the +1.0 entry (index 3) and Off (index 1) are still
        // checked.
        Start("rz", dir);
        Commands.Run("click Canvas/SwitchBar/Tab2");
        Engine.Step();
        Open("EV");
        Assert.Equal(3, Active<RZWTEVItem>().FindIndex(r => r.mToggle.isOn));
        Picker.mCloseBtn.Press();
        Open("Record Audio");
        Assert.Equal(1, Active<RZWTAudioItem>().FindIndex(r => r.mToggle.isOn));
    }

    [Fact]
    public void J15_UsbQualityToggleStoresAndSendsUnlessTheItemHasNoCommand()
    {
        Start("usb", HostTests.NewDataDir());
        Commands.Run("click Canvas/SwitchBar/Tab2");
        Engine.Step();
        const string Photo = "Canvas/Settings/setting_photo_resolution/", Video = "Canvas/Settings/setting_video_resolution/";
        Assert.Equal("3840x1920", SceneBuilder.Find(Photo + "Quality0").GetComponent<WTQualityItem>().mTitle.text);
        // The second photo quality is on by default.
        Assert.Contains("Quality1\n  mToggle [on]", Commands.Run("show " + Photo + "Quality1"));
        var answers = HostTests.Answers();
        Commands.Run("click " + Photo + "Quality0/mToggle");
        Commands.Run("click " + Video + "Quality1/mToggle");
        Assert.Equal(0, PISettingDeviceParser.GetIntValueByCmd(CMD.REQ_SET_PHOTO_QUALITY));
        Assert.Equal(1, PISettingDeviceParser.GetIntValueByCmd(CMD.REQ_SET_RECORDER_QUALITY));
        // Each toggle stores its index and sends its own command, in click order, and the response
        // handler logs what it stored.
        Assert.Equal(new[] { CMD.RSP_SET_PHOTO_QUALITY, CMD.RSP_SET_RECORDER_QUALITY }, answers);
        Assert.Contains("ProcessRsp RSP_SET_PHOTO_QUALITY stored REQ_SET_PHOTO_QUALITY = 0", Engine.Logs);

        WTQualityItem row = SceneBuilder.Find(Photo + "Quality1").GetComponent<WTQualityItem>();
        // The row gets an item whose command is RSP_UNUSED: its toggle and mark still turn on and
        // the other photo toggle turns off, but the stored photo value stays 0 and no third answer
        // arrives; the video row is untouched.
        row.mItem = new SettingPageConfig.SettingItem { _Title = "setting_photo_resolution", _EnumCmdReq = CMD.RSP_UNUSED };
        Commands.Run("click " + Photo + "Quality1/mToggle");
        Assert.True(row.mToggle.isOn);
        Assert.True(row.mToggle._Mark.activeSelf);
        Assert.False(SceneBuilder.Find(Photo + "Quality0/mToggle").GetComponent<USBToggle>().isOn);
        Assert.True(SceneBuilder.Find(Video + "Quality1/mToggle").GetComponent<USBToggle>().isOn);
        Assert.Equal(0, PISettingDeviceParser.GetIntValueByCmd(CMD.REQ_SET_PHOTO_QUALITY));
        Assert.Equal(2, answers.Count);
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("Exception"));
    }

    static PIConfirmMessageView Tip()
    {
        string text = LocalizationConfig.Instance.GetStringByName("main_screen_lock");
        // The active confirm view showing the screen-lock text, or null when it is not shown.
        return Active<PIConfirmMessageView>().FirstOrDefault(v => v.mText.text == text);
    }

    [Theory]
    [InlineData("usb")]
    [InlineData("rz")]
    public void J24_ScreenLockTipStaysAwayOnlyWhileNeverShowIsTicked(string flavour)
    {
        string dir = HostTests.NewDataDir();
        Start(flavour, dir);
        PIConfirmMessageView tip = Tip();
        Assert.Equal("Never show again", tip.mToggleText.text);
        // Ticking never show hides the tip on the next start with the same folder.
        Tap(tip.mToggle);
        Start(flavour, dir);
        Assert.Null(Tip());

        dir = HostTests.NewDataDir();
        Start(flavour, dir);
        // In a fresh folder, ticking and then unticking leaves the tip showing after a restart.
        Tap(Tip().mToggle);
        Tap(Tip().mToggle);
        Start(flavour, dir);
        Assert.NotNull(Tip());
    }

    [Fact]
    public void J25_CaptureCenterSetsModesShowsTheCachedUpsideWithoutFiringAndTurnsGravityOff()
    {
        Start("rz", HostTests.NewDataDir());
        UIStateCacheService cache = Him.GetUIStateCacheService();
        // Cached values and the boards' upside flag are set before the capture center opens, so
        // the test can see which of them it reads and which it resets.
        cache.SetCamDirDown(true);
        cache.SetUseGravity(true);
        PanoBoardRenderMaterialManager boards = PanoBoardRenderMaterialManager.Instance;
        boards.SetUpsideDown(true);
        var upside = HostTests.Listen<C2C_CamDirUpDown>();

        Simple_Msg.Send<V2V_Show_CaptureCenter>();
        Engine.Step();
        RZCaptureCenterView view = Active<RZCaptureCenterView>().Single();
        // The toggle shows the cached upside without sending C2C_CamDirUpDown, while the boards'
        // upside flag is cleared and gravity is turned off.
        Assert.True(view.mUpsideToggle.isOn);
        Assert.Empty(upside);
        Assert.False(boards._UpsideDown);
        Assert.False(cache.GetUseGravity());
        ViewModeView modes = UIViewSingleton<ViewModeView>.Instance;
        // The mode picker is moved under the capture center and shows four modes.
        Assert.Same(view.transform, modes.transform.parent);
        Assert.Equal(new[] { "SMT_SPHERE_IN", "SMT_SPHERE_OUT", "SMT_ASTEROID", "SMT_ONE_EYE_PANO" },
            modes.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name));

        // A real tap clears the cached upside and sends one message with false; tapping again sets
        // the boards upside.
        Tap(view.mUpsideToggle);
        Assert.False(cache.GetCamDirDown());
        Assert.False(Assert.Single(upside)._b);
        Tap(view.mUpsideToggle);
        Assert.True(boards._UpsideDown);
        // After a detach and re-attach, the toggle and the cache are both on again.
        Commands.Run("send RZService OnRZDisconnect Detached");
        Commands.Run("send RZService OnRZReceiver attached");
        Assert.True(view.mUpsideToggle.isOn && cache.GetCamDirDown());
    }
}
