/*
 * Turns one text command into actions on the running scene and returns the text to print, which is
 * empty when there is nothing to report. Run splits the line and dispatches on the first word.
 * Object arguments go through Find, which resolves them with SceneBuilder.Find and throws when
 * nothing matches, so the caller's catch turns that into an error line. Each command that changes
 * the scene then steps the engine one frame, so listeners and Update methods have run before the
 * next command arrives.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The start's commands, one a line: send, click, set, back, rotate, show, quit (wait is the start's loop).</summary>
    public static class Commands
    {
        /// <summary>Runs one command line and returns what it prints.</summary>
        public static string Run(string line)
        {
            // The line splits into at most four words, so the fourth keeps everything after the
            // method name: "send Obj Method a b" passes "a b" as the argument.
            string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // rest is the trimmed line after its first space, so click and show paths may contain
            // spaces; "click Canvas/SwitchBar/Tab1" gives rest "Canvas/SwitchBar/Tab1".
            string rest = words.Length > 1 ? line.Trim().Substring(line.Trim().IndexOf(' ') + 1) : "";
            switch (words[0])
            {
                case "send":
                    if (words.Length < 3) return "error: send <object> <method> [arg]";
                    Engine.SendMessage(words[1], words[2], words.Length > 3 ? words[3] : null);
                    return "";
                case "click":
                    return Click(Find(rest));
                case "set":
                    // The value is taken after the last space, so "set Settings/Slider 0.5" sets
                    // "0.5" on path "Settings/Slider"; the path may contain spaces but the value
                    // can't.
                    int sp = rest.LastIndexOf(' ');
                    if (sp < 0) return "error: set <path> <value>";
                    return Set(Find(rest.Substring(0, sp)), rest.Substring(sp + 1));
                case "back":
                    Input.PressBack();
                    // One frame is stepped so that code polling the key in Update, such as
                    // AppMain's back handling, sees the press.
                    Engine.Step();
                    return "";
                case "rotate":
                    DeviceOrientation o;
                    // The text must match a DeviceOrientation member name as spelled, e.g. "rotate
                    // LandscapeLeft".
                    if (!Enum.TryParse(rest, out o)) return "error: unknown orientation " + rest;
                    Input.deviceOrientation = o;
                    // The step lets AppMain.Update notice the changed orientation and broadcast
                    // it.
                    Engine.Step();
                    return "";
                case "show":
                    // With no argument every root is listed; otherwise only the named object's
                    // subtree is.
                    GameObject root = rest == "" ? null : Find(rest);
                    var sb = new StringBuilder();
                    foreach (GameObject go in root == null ? Engine.Roots.ToList() : new[] { root }.ToList()) Show(go, 0, sb);
                    return sb.ToString();
                case "quit":
                    Engine.QuitRequested = true;
                    return "";
                default:
                    return "error: unknown command " + words[0];
            }
        }

        static GameObject Find(string path)
        {
            GameObject go = SceneBuilder.Find(path);
            if (go == null) throw new ArgumentException("no object " + path);
            return go;
        }

        /// <summary>
        /// Tries a Button, then a Toggle, then the first MonoBehaviour with a public parameterless
        /// OnClick; only the first match is used.
        /// </summary>
        static string Click(GameObject go)
        {
            Button b = go.GetComponent<Button>();
            Toggle t = go.GetComponent<Toggle>();
            if (b != null) b.Press();
            else if (t != null) t.OnPointerClick(new PointerEventData());
            else
            {
                var m = go.GetComponents<MonoBehaviour>().Select(c => (c, c.GetType().GetMethod("OnClick", Type.EmptyTypes))).FirstOrDefault(x => x.Item2 != null);
                if (m.Item2 == null) return "error: nothing to click on " + go.name;
                m.Item2.Invoke(m.Item1, null);
            }
            Engine.Step();
            return "";
        }

        static string Set(GameObject go, string value)
        {
            Slider s = go.GetComponent<Slider>();
            InputField f = go.GetComponent<InputField>();
            // The parse uses the invariant culture, so "0.5" parses and "0,5" throws; the
            // exception reaches the caller's catch, and no frame is stepped.
            if (s != null) s.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (f != null) f.text = value;
            else return "error: nothing to set on " + go.name;
            Engine.Step();
            return "";
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            // Inactive objects are left out together with their whole subtree.
            if (!go.activeInHierarchy) return;
            // Each object gets one line: two spaces per depth, the name, then one note per
            // recognised component, e.g. "  Tab0 [on]".
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Text text && !string.IsNullOrEmpty(text.text)) sb.Append(" \"").Append(text.text).Append('"');
                if (c is Toggle t) sb.Append(t.isOn ? " [on]" : " [off]");
                if (c is Slider s) sb.Append(" =").Append(s.value.ToString(CultureInfo.InvariantCulture));
                if (c is InputField f && !string.IsNullOrEmpty(f.text)) sb.Append(" '").Append(f.text).Append('\'');
                if (c is CanvasScaler cs) sb.Append(" ref=").Append(cs.referenceResolution);
                // For a renderer, prints the shared material's shader, its main texture size or
                // "none", and the _MainTex scale and offset.
                if (c is Renderer r && r.sharedMaterial is Material m)
                    sb.Append(" shader=").Append(m.shader?.name).Append(" tex=").Append(m.mainTexture ? m.mainTexture.width + "x" + m.mainTexture.height : "none")
                      .Append(" scale=").Append(m.GetTextureScale("_MainTex")).Append(" offset=").Append(m.GetTextureOffset("_MainTex"));
                if (c is MeshFilter mf && mf.mesh) sb.Append(" mesh=").Append(mf.mesh.vertices.Length);
            }
            sb.AppendLine();
            // Children are printed depth-first, directly under their parent.
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, sb);
        }
    }
}
