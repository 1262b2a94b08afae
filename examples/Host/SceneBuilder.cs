/*
 * Recreates the app's scene in code for the usb, rz or yj flavour and lets commands find objects
 * in it. Build resets the engine and message bus, then creates the managers, the device service
 * and the UI hierarchy the flavour needs, and assigns the references the views depend on. A
 * reflection pass, Wire, then fills every remaining public UI field with a child named after the
 * field that holds a component of the field's type. Order matters: explicit assignments come
 * before wiring so they are kept, adjustments to wired fields come after it, and the hardware
 * manager starts only after EndLoad. Find resolves slash-separated paths, each segment with an
 * optional "#N" suffix, against the resulting tree.
 */
using System;
using System.Linq;
using System.Reflection;
using CoreFramework;
using HardwareInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Builds the scene of a flavour (usb, rz, yj) from the project's classes, as the Unity scene holds them.</summary>
    public static class SceneBuilder
    {
        public static void Build(string flavour, string dataDir)
        {
            Engine.Reset(dataDir);
            // Without this, listeners left over from a previous build would keep receiving
            // messages.
            Message.RemoveAllListeners();
            bool rz = flavour == "rz";
            Engine.BeginLoad();

            if (flavour != "usb" && flavour != "rz" && flavour != "yj") throw new ArgumentException("flavour must be usb, rz or yj");
            AppMain app = Add<AppMain>("AppMain");
            Add<HardwareInterfaceManager>("HardwareInterfaceManager");
            // usb and yj differ only in the service type and the extra YJServiceManager; both take
            // the non-rz UI branch below.
            Type service = rz ? typeof(HardwareInterface.RZ.RZService)
                : flavour == "yj" ? typeof(HardwareInterface.YJ.YJService) : typeof(HardwareInterface.USB.USBService);
            var svc = (RemoteDeviceServiceBase)new GameObject(service.Name).AddComponent(service);
            // Only rz loads the "RZ" page configuration; usb and yj share "USB".
            svc._MainSettingPageConfig = SettingPageConfig.Load(rz ? "RZ" : "USB");
            if (flavour == "yj") Add<YJServiceManager>("YJServiceManager");
            Add<DecoderManager>("DecoderManager");
            Add<TimerManager>("TimerManager");
            Add<Loom>("Loom");
            GameObject boards = Add<PanoBoardRenderMaterialManager>("PanoBoardRenderMaterialManager").gameObject;
            // Makes two boards with texture indices 0 and 1, each with a mesh filter and an unlit
            // renderer, which show then reports on.
            for (int i = 0; i < 2; i++)
            {
                GameObject board = Child(boards, "PanoBoard" + i);
                board.AddComponent<MeshUVHelper>();
                board.AddComponent<MeshFilter>();
                board.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/RGB"));
                board.AddComponent<PanoBoard>()._TextureIndex = i;
            }
            // Collects only the direct children's PanoBoard components, which are the two boards
            // just made.
            boards.GetComponent<PanoBoardRenderMaterialManager>()._PanoBoards = boards.GetComponentsInChildrenAll<PanoBoard>();

            GameObject canvas = new GameObject("Canvas");
            // A portrait reference resolution of 1080 by 1920.
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            GameObject home = Child(canvas, "Home");
            GameObject connect = Child(home, "ConnectView");
            GameObject capture = Child(home, "CaptureCenter");
            GameObject files = Child(canvas, "FileSystem");
            GameObject settings = Child(canvas, "Settings");
            if (rz)
            {
                connect.AddComponent<RZConnectionView>();
                capture.AddComponent<RZCaptureCenterView>();
                files.AddComponent<RZFileSystemController>();
                files.AddComponent<RZFileSystemView>();
                Child(files, "FileList").AddComponent<RZFileListView>();
                Child(files, "FileEdit").AddComponent<RZFileEditView>();
                Child(settings, "OptionView").AddComponent<RZWTPIItemOptionView>();
                GameObject page = Child(settings, "SettingPage");
                page.AddComponent<RZSettingScrollView>()._TableTitleName = "setting_camera";
                page.AddComponent<ScrollRect>().content = (RectTransform)Child(page, "Content").transform;
                GameObject item = Prefab<RZSettingScrollItemView>("SettingItem");
                // Set writes through reflection and does nothing if the view has no public field
                // of that name.
                Set(page.GetComponent<RZSettingScrollView>(), "_ItemPrefab", item);
                GameObject qualityItem = new GameObject("QualityItem");
                // The row is built by hand before wiring, so its mToggle is already set and Wire
                // leaves it alone.
                QualityRow(qualityItem);
                WireAll(qualityItem);
                Set(settings.GetComponentInChildren<RZWTPIItemOptionView>(true), "WTQualityItemPrefab", Engine.MakePrefab(qualityItem));
                Set(settings.GetComponentInChildren<RZWTPIItemOptionView>(true), "WTEVItemPrefab", Prefab<RZWTEVItem>("EVItem"));
                Set(settings.GetComponentInChildren<RZWTPIItemOptionView>(true), "WTAudioItemPrefab", Prefab<RZWTAudioItem>("AudioItem"));
            }
            else
            {
                connect.AddComponent<USBConnectionView>();
                Add<USBCaptureHelper>("USBCaptureHelper");
                USBWebCamera webcam = capture.AddComponent<USBWebCamera>();
                // The webcam draws onto both board renderers.
                webcam._Renderer = boards.GetComponentsInChildrenAll<Renderer>();
                webcam.autostart = true;
                Child(capture, "CaptureBtn").AddComponent<Button>().onClick.AddListener(webcam.CaptureRaw);
                capture.AddComponent<USBOneDeviceCamera>();
                files.AddComponent<USBFileSystemController>();
                files.AddComponent<USBFileSystemOneDeviceView>();
                Child(files, "FileList").AddComponent<USBFileListView>();
                Child(files, "FileEdit").AddComponent<USBFileEditView>();
                // Each item of the "setting_camera" table gets one settings child named by its
                // title, holding one quality row per option.
                foreach (SettingPageConfig.SettingItem quality in svc._MainSettingPageConfig.GetSubTableSettingPageConfig("setting_camera").GetItems())
                {
                    GameObject item = Child(settings, quality._Title);
                    ToggleGroup rows = item.AddComponent<ToggleGroup>();
                    for (int i = 0; i < quality._OptionTable._Items.Count; i++)
                    {
                        WTQualityItem row = QualityRow(Child(item, "Quality" + i));
                        row.mItem = quality;
                        row.mCmd = quality._EnumCmdReq;
                        row.mValue = i;
                        row.mOptionItem = quality._OptionTable._Items[i];
                        // All rows of an item share one ToggleGroup, so only one option per
                        // setting item is on.
                        row.mToggle.group = rows;
                    }
                }
            }

            GameObject player = Child(canvas, "Player");
            player.AddComponent<PIPlayerController>();
            GameObject playerView = Child(player, "PlayerView");
            SGPCPlayerView pv = playerView.AddComponent<SGPCPlayerView>();
            // Assigned before wiring, so Wire finds a live object in mAutoShareView and keeps this
            // child.
            pv.mAutoShareView = Child(playerView, "ShareView");
            pv.mAutoShareView.AddComponent<USBShareView>();
            GameObject video = Child(player, "VideoPlayer");
            video.AddComponent<PIVideoPlayerController>();
            video.AddComponent<SGPCVideoPlayerView>();
            GameObject photo = Child(player, "PhotoPlayer");
            photo.AddComponent<PIPhotoPlayerController>();
            photo.AddComponent<SGPCPhotoPlayerView>();

            GameObject bar = Child(canvas, "SwitchBar");
            ToggleGroup group = bar.AddComponent<ToggleGroup>();
            GameObject[] screens = { home, files, settings };
            app._Tabs = new Toggle[screens.Length];
            app._TabScreens = screens;
            // Tabs and screens line up by index; tab 0 is home, and it starts as the only tab on,
            // with only its screen active.
            for (int i = 0; i < screens.Length; i++)
            {
                app._Tabs[i] = Child(bar, "Tab" + i).AddComponent<Toggle>();
                app._Tabs[i].isOn = i == 0;
                app._Tabs[i].group = group;
                screens[i].SetActive(i == 0);
            }
            app._ConnectView = connect;
            app._CaptureCenter = capture;
            app._FileSystem = files;
            app._SwitchBar = bar;
            // These start hidden; AppMain's message handlers show the capture center later.
            capture.SetActive(false);
            playerView.SetActive(false);
            video.SetActive(false);
            photo.SetActive(false);

            Child(canvas, "VRView").AddComponent<VRView>();
            Child(canvas, "ViewModeView").AddComponent<ViewModeView>();
            PIConfirmMessageViewManager dialogs = Add<PIConfirmMessageViewManager>("PIConfirmMessageViewManager");
            dialogs._Prefab = Prefab<PIConfirmMessageView>("ConfirmMessageView");
            Set(svc, "_OverrideMessageViewPrefab", dialogs._Prefab);
            Child(canvas, "Toast").AddComponent<PIToastView>();
            Add<PIShareManager>("PIShareManager");

            // Wires a snapshot of all objects; objects that Wire creates are wired by its own
            // recursion, not by this loop.
            foreach (GameObject go in Engine.AllObjects().ToList()) WireAll(go);
            // These lines rely on the wiring pass above having filled the fields, so they must
            // follow it.
            pv._LandscapeTransform.gameObject.SetActive(false);
            pv.vesionObj.SetActive(false);
            // The file item prefab's component type depends on the flavour.
            files.GetComponentInChildren<PIFileListView>(true).mItemPrefab = rz ? Prefab<PIFileItemView>("FileItem") : Prefab<USBFileItemView>("FileItem");
            Engine.EndLoad();
            // Init and OnUILoadComplete run after EndLoad, so the service starts with the finished
            // UI in place.
            HardwareInterfaceManager.Instance.Init();
            HardwareInterfaceManager.Instance.OnUILoadComplete();
        }

        /// <summary>Finds an object by its path from a root ("Canvas/FileSystem"), or by name anywhere, active or not; "name#N" takes the N-th of same-named siblings.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // The first segment is matched among the roots and each later one among the direct
            // children of the previous match, e.g. "Canvas/SwitchBar/Tab1".
            GameObject go = Nth(Engine.Roots, parts[0]);
            for (int i = 1; go != null && i < parts.Length; i++) go = Nth(go.transform.Cast<Transform>().Select(t => t.gameObject), parts[i]);
            // A one-segment path that isn't a root falls back to a search of all objects, so
            // "Tab1" finds the tab anywhere; a longer path with any missing step gives null.
            return go ?? (parts.Length == 1 ? Nth(Engine.AllObjects(), path) : null);
        }

        static GameObject Nth(System.Collections.Generic.IEnumerable<GameObject> objects, string part)
        {
            int h = part.LastIndexOf('#'), n = 1;
            // "Quality#2" means the second sibling named "Quality"; without '#', or with a
            // non-number after it, the whole part is the name and the first match is taken.
            if (h < 0 || !int.TryParse(part.Substring(h + 1), out n)) { h = part.Length; n = 1; }
            // Returns null when fewer than n objects match.
            return objects.Where(g => g.name == part.Substring(0, h)).Skip(n - 1).FirstOrDefault();
        }

        static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // worldPositionStays false keeps the new child's local values as created.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A quality option row: its toggle is a USBToggle whose parent item is the row.</summary>
        static WTQualityItem QualityRow(GameObject row)
        {
            WTQualityItem quality = row.AddComponent<WTQualityItem>();
            USBToggle toggle = Child(row, "mToggle").AddComponent<USBToggle>();
            toggle._ParentItem = quality;
            // The toggle's graphic and mark are children of the toggle object, named "Background"
            // and "_Mark".
            toggle.targetGraphic = Child(toggle.gameObject, "Background").AddComponent<Image>();
            toggle._Mark = Child(toggle.gameObject, "_Mark");
            quality.mToggle = toggle;
            return quality;
        }

        static GameObject Prefab<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<T>();
            WireAll(go);
            // The wired object is handed to Engine.MakePrefab, whose result is what the prefab
            // fields receive.
            return Engine.MakePrefab(go);
        }

        static void Set(object target, string field, object value)
        {
            // Only public instance fields are found; a missing field is skipped without an error.
            FieldInfo f = target.GetType().GetField(field);
            if (f != null) f.SetValue(target, value);
        }

        static T[] GetComponentsInChildrenAll<T>(this GameObject go) where T : Component
        {
            // Looks at direct children only and drops those without T, so the array may be shorter
            // than the child count.
            return go.transform.Cast<Transform>().Select(t => t.gameObject.GetComponent<T>()).Where(c => c).ToArray();
        }

        static void WireAll(GameObject go)
        {
            foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>()) Wire(c);
        }

        /// <summary>
        /// Fields of these types always get a fresh child with a new component; other views are
        /// linked to an existing one when the scene has it.
        /// </summary>
        static readonly Type[] Widgets = { typeof(Button), typeof(Toggle), typeof(Text), typeof(Slider), typeof(Image), typeof(InputField), typeof(ToggleGroup), typeof(RectTransform), typeof(Transform), typeof(LocalizedText), typeof(ScrollRect) };

        /// <summary>Fills the UI fields a scene would wire: a child named after the field with a component of the field's type (views already in the scene are linked).</summary>
        static void Wire(MonoBehaviour c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Fields marked HideInInspector, and fields already holding a live Unity object,
                // are left as they are, so explicit assignments made earlier survive.
                if (f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) is UnityEngine.Object o && o) continue;
                Type t = f.FieldType;
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                {
                    // A list field only gets an empty list, and only when it is null.
                    if (f.GetValue(c) == null) f.SetValue(c, Activator.CreateInstance(t));
                    continue;
                }
                if (t == typeof(GameObject))
                {
                    // A GameObject field becomes a child named after the field; names containing
                    // "Prefab" are left for explicit assignment.
                    if (!f.Name.Contains("Prefab")) f.SetValue(c, Child(c.gameObject, f.Name));
                    continue;
                }
                if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
                if (Array.IndexOf(Widgets, t) < 0)
                {
                    // Other component types are filled only if they derive from UIView; the first
                    // one found in the scene is linked, and if none exists a new child is created
                    // below.
                    if (!typeof(UIView).IsAssignableFrom(t)) continue;
                    Component existing = Engine.AllObjects().Select(g => g.GetComponent(t)).FirstOrDefault(x => x != null);
                    if (existing != null) { f.SetValue(c, existing); continue; }
                }
                GameObject child = Child(c.gameObject, f.Name);
                // A field "mText" of type Text gets a child "mText" with a Text, while Transform
                // and RectTransform fields get the child's own transform.
                f.SetValue(c, t == typeof(Transform) || t == typeof(RectTransform) ? child.transform : child.AddComponent(t));
                // The new component's own fields are wired in turn, so nested views get their
                // widgets too.
                if (t != typeof(Transform) && t != typeof(RectTransform)) WireAll(child);
            }
        }
    }
}
