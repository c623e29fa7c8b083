// Stand-ins for the outside packages the game imports, each with only the members it calls.
using UnityEngine;

namespace SimpleFileBrowser
{
    // Stand-in for the SimpleFileBrowser asset's file dialog. A dialog once shown stays open until the host answers it:
    // with the path the user typed (the success callback) or with a cancel (the cancel callback).
    public static class FileBrowser
    {
        public class Filter
        {
            public Filter(string name, params string[] extensions) { }
        }

        public delegate void OnSuccess(string path);
        public delegate void OnCancel();

        private static OnSuccess _onSuccess;
        private static OnCancel _onCancel;

        public static bool IsOpen { get; private set; }

        public static bool SetFilters(bool showAllFilesFilter, params Filter[] filters) => true;
        public static bool SetDefaultFilter(string defaultFilter) => true;
        public static bool AddQuickLink(string name, string path, Sprite icon = null) => true;

        public static bool ShowSaveDialog(OnSuccess onSuccess, OnCancel onCancel, bool folderMode = false, string initialPath = null,
            string title = "Save", string saveButtonText = "Save") => Show(onSuccess, onCancel);

        public static bool ShowLoadDialog(OnSuccess onSuccess, OnCancel onCancel, bool folderMode = false, string initialPath = null,
            string title = "Load", string loadButtonText = "Select") => Show(onSuccess, onCancel);

        private static bool Show(OnSuccess onSuccess, OnCancel onCancel)
        {
            if (IsOpen) return false;
            IsOpen = true;
            _onSuccess = onSuccess;
            _onCancel = onCancel;
            return true;
        }

        /// <summary>Host: the user picked this path.</summary>
        public static void Answer(string path)
        {
            if (!IsOpen) return;
            IsOpen = false;
            _onSuccess?.Invoke(path);
        }

        /// <summary>Host: the user cancelled the dialog.</summary>
        public static void Cancel()
        {
            if (!IsOpen) return;
            IsOpen = false;
            _onCancel?.Invoke();
        }
    }
}

namespace Valve.VR
{
    // Stand-in for SteamVR's headset fade: there is no headset here.
    public class SteamVR_Fade : MonoBehaviour
    {
        public static void View(Color newColor, float duration) { }
    }
}

namespace BitStrap
{
    // The BitStrap package: the game imports its namespace and uses nothing from it.
    internal static class Unused { }
}

// Stand-in for the serial Arduino button box of the blasting scene (a device): the host sets its buttons.
public class ArduinoController : MonoBehaviour
{
    public bool button3;
    public bool button4;
}
