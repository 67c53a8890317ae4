// The Drive tables screen of MIVEFEN.GoogleDriveAccess, built in code as the engine would load it from its scene
// file: Control (the auth button's label and status, the table-name field), LoggerUI, and TSVFileItemList with one
// TSVFileItem per table of tsvcfg (its name, internal name, last update and status light). No scene of the game
// loads it by name; the host opens it with `scene DriveTables`.
using MIVEFEN.GoogleDriveAccess.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class DriveScene
    {
        public const string Name = "DriveTables";

        public static void Build()
        {
            GameObject root = Host.Build.Root(Name);
            Control control = root.AddComponent<Control>();
            control.authButtonLabel = Host.Build.Add<Text>(root, "authButtonLabel");
            control.authStatusLabel = Host.Build.Add<Text>(root, "authStatusLabel");
            control.authBG = Host.Build.Add<Image>(root, "authBG");
            control.inputField = Host.Build.Add<InputField>(root, "inputField");
            root.AddComponent<LoggerUI>();

            TSVFileItemList list = Host.Build.Add<TSVFileItemList>(root, "TSVFileItemList");
            list.anchor = Host.Build.Add<RectTransform>(list.gameObject, "anchor");
            list.listPrefab = EngineHost.RegisterPrefab(Name + "/TSVFileItem", () =>
            {
                GameObject go = new GameObject("TSVFileItem");
                go.AddComponent<RectTransform>();
                TSVFileItem item = go.AddComponent<TSVFileItem>();
                item.nameDisplay = Host.Build.Add<Text>(go, "nameDisplay");
                item.internalNameDisplay = Host.Build.Add<Text>(go, "internalNameDisplay");
                item.lastModifiedDateDisplay = Host.Build.Add<Text>(go, "lastModifiedDateDisplay");
                item.statusIndicator = Host.Build.Add<Image>(go, "statusIndicator");
                return go;
            }).GetComponent<RectTransform>();
            Host.Build.Activate(root);
        }
    }
}
