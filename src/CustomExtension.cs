/*
 * Sets a Toggle's value without firing one chosen listener.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace CustomExtension
{
    public static class ToggleExtension
    {
        /// <summary>Sets isOn without running the given listener.</summary>
        public static void ChangeValuewithoutNotify(this Toggle toggle, bool value, UnityAction<bool> listener)
        {
            toggle.onValueChanged.RemoveListener(listener);
            toggle.isOn = value;
            // The listener is registered afterwards even if it wasn't before, and the toggle's
            // other listeners still fire.
            toggle.onValueChanged.AddListener(listener);
        }
    }
}
