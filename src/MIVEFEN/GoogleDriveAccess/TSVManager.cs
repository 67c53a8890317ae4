using System;
using System.IO;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// Manager responsible for Google Sheets and TSVs access.
    /// </summary>
    public class TSVManager : MonoSingleton<TSVManager>
    {
        /// <summary>
        /// Route to external TSV directory file path. If null or empty, defaults to `Application.persistentDataPath + "/MIVEFEN/GoogleDriveAccess/TSV/"`
        /// </summary>
        public static string ExternalTSVPath
        { get { return string.IsNullOrEmpty(TSVManager.externalTSVPath) ? DefaultExternalTSVPath : TSVManager.externalTSVPath; } private set { TSVManager.externalTSVPath = value; } }

        private static string DefaultEditorConfigPath = string.Empty;
        private static string ResourcesConfigPath = "tsvcfg";
        private static string DefaultEditorTSVPath = string.Empty;
        private static string DefaultExternalTSVPath = string.Empty;
        private static string TSVFileExtension = ".txt";
        private static string externalTSVPath;
        private static string ExternalConfigPath
        {
            get { return ExternalTSVPath + "tsvcfg.json"; }
        }

        [SerializeField] private TSVFileList files = new TSVFileList();

        #region Mono virtuals and init

        protected override void Init()
        {
            DefaultEditorConfigPath = Application.dataPath + "/MIVEFEN/GoogleDriveAccess/Resources/tsvcfg.json";
            DefaultEditorTSVPath = Application.dataPath + "/MIVEFEN/GoogleDriveAccess/Resources/TSV/";
            DefaultExternalTSVPath = Application.persistentDataPath + "/MIVEFEN/GoogleDriveAccess/TSV/";

            base.Init();
            Load();
            AuthManager.Instance.SetParent(transform);
            Requester.Instance.SetParent(transform);
        }

        #endregion

        #region File tools

        #region TSV files

        /// <summary>
        /// List with available spreadsheets and their access data.
        /// </summary>
        public TSVFileList Files { get { return files; } }

        /// <summary>
        /// Saves TSV from string and sets the current date as the modification date for the specified TSV.
        /// </summary>
        public void SaveTSV(string internalName, string tsvText)
        {
            bool isExternal = !FileHelper.IsEditor();
            FileHelper.WriteAllText(GetTSVPath(internalName, isExternal), tsvText);
            files[internalName].modifiedDate = System.DateTime.Now;
            Save();
        }
        /// <summary>
        /// Loads TSV from the file and returns a reader for it.
        /// 
        /// Behaviour:
        /// - In editor: editor TSV path
        /// - In build: external -> resources
        /// </summary>
        public TSVData LoadTSV(string internalName)
        {
            TSVFile data = files[internalName];

            if(data != null)
            {
                bool isExternal = !FileHelper.IsEditor() && FileHelper.DoesFileExist(GetTSVPath(internalName, true));
                bool isCritical = !isExternal && !FileHelper.IsEditor() && GetTSVPath(internalName, false).Contains("Resources/");

                string text;
                if (isCritical)
                {
                    string resPath = GetResourcesTSVPath(internalName);

                    TextAsset tsv = Resources.Load<TextAsset>(resPath);
                    if (tsv == null)
                    {
                        return null;
                    }

                    text = tsv.text;
                }
                else
                {
                    text = FileHelper.ReadAllText(GetTSVPath(internalName, isExternal));
                }

                return TSVData.GetDataFromTSVText(text, data.descriptorRow);
            }
            return null;
        }
        /// <summary>
        /// Send download request and start downloading the spreadsheet. Follow all defaults determined on TSVFile derived from the internal name.
        /// </summary>
        public void DownloadTSV(string internalName, Action onSuccess, Action<string> onFailure)
        {

            TSVFile file;
            if (Files.TryGetValue(internalName, out file))
            {
                file.status = FileUpdateStatus.Working;
                string id = !string.IsNullOrEmpty(file.id) ? file.id : files.spreadsheetId;
                Requester.Instance.StartRequest<AuthorizedRequest>(GetUrlForTSV(id, file.gid), data => OnDownloadSuccess(internalName, data, onSuccess), reason => OnDownloadFailure(internalName, reason, onFailure), progress => OnDownloadProgressChange(internalName, progress));
            }
            else if (onFailure != null)
                onFailure("No TSV named " + internalName);
        }

        /// <summary>
        /// Executing when current downloading progress changes.
        /// </summary>
        private void OnDownloadProgressChange(string internalName, float progress)
        {
            Files[internalName].progress = progress;
        }
        /// <summary>
        /// Executing when current downloading ended a with success.
        /// </summary>
        private void OnDownloadSuccess(string internalName, string data, Action finishAction)
        {

            SaveTSV(internalName, data);
            Files[internalName].status = FileUpdateStatus.Ready;
            if (finishAction != null)
                finishAction();
        }
        /// <summary>
        /// Executing when current downloading ended a with failure.
        /// </summary>
        private void OnDownloadFailure(string internalName, string reason, Action<string> finishAction)
        {
            Files[internalName].status = FileUpdateStatus.Error;
            if (finishAction != null)
                finishAction(reason);
        }

        #endregion

        #region Files

        /// <summary>
        /// Clears all cached data, except main config.
        /// </summary>
        public void ClearCache()
        {
            if (!FileHelper.IsEditor())
            {
                if (!ExternalTSVPath.Contains(Application.persistentDataPath))
                {
                    return;
                }
                FileHelper.ClearDirectory(ExternalTSVPath);
                Load();
            }
        }

        /// <summary>
        /// Saves tsvcfg file to its appropriate path.
        /// </summary>
        public void Save()
        {
            bool isExternal = !FileHelper.IsEditor();

            if (isExternal)
            {
                FileHelper.WriteAllText(ExternalConfigPath, files.ToJson());
            }
            else if (FileHelper.IsEditor())
            {
                // Get editor path of the settings file and assume this structure or write to desired: [path]/tsvcfg.json :
                // - TSV/
                // -- tsvcfg.json
                // -- TSV/
                // --- metrics.txt
                string path = (FindEditorConfigPath() ?? DefaultEditorConfigPath);
                FileHelper.WriteAllText(path, files.ToJson());
            }
        }

        /// <summary>
        /// Loads the tsvcfg file according to its state and platform rules:
        /// - editor: editor path
        /// - critical: persistent if exists else resources
        /// - external (release): persistent if exists else resources
        /// </summary>
        public void Load()
        {
            bool isExternal = !FileHelper.IsEditor() && FileHelper.DoesFileExist(ExternalConfigPath);
            string text = string.Empty;
            if(isExternal)
            {
                text = FileHelper.ReadAllText(ExternalConfigPath);
            }
            else
            {
                TextAsset res = Resources.Load<TextAsset>(ResourcesConfigPath);
                if (res == null)
                {
                    files = new TSVFileList();
                    Save();
                    FileHelper.RefreshIfEditor();
                    res = Resources.Load<TextAsset>(ResourcesConfigPath);

                    if (res == null)
                        return;
                }
                text = res.text;
            }
            files = TSVFileList.FromJson(text);
        }

        #endregion

        #region Finders

        #region Pathfinders

        /// <summary>
        /// Get editor path of the settings file. Returns null if file was not found or is not in the Resources directory
        /// </summary>
        public string FindEditorConfigPath()
        {
            TextAsset d = Resources.Load<TextAsset>(ResourcesConfigPath);
            return (d == null) ? null : FileHelper.GetEditorAssetPath(d);
        }
        /// <summary>
        /// Get editor TSV directory path
        /// </summary>
        public string FindEditorTSVPath()
        {
            if (string.IsNullOrEmpty(files.editorTSVStorageOverride))
            {
                string configPath = FindEditorConfigPath();
                if (configPath != null)
                {
                    configPath = configPath.Replace(ResourcesConfigPath + ".json", string.Empty) + "TSV/";
                }
                return configPath;
            }
            else
            {
                return files.editorTSVStorageOverride;
            }
        }

        /// <summary>
        /// Gets path for TSV files according to internal name, external (persistent) or internal (resources) access
        /// </summary>
        public string GetTSVPath(string name, bool external)
        {
            if (external)
            {
                return ExternalTSVPath + name + TSVFileExtension;
            }
            else
            {
                string editorPath = !FileHelper.IsEditor() ? null : FindEditorTSVPath();
                return (editorPath != null ? editorPath : DefaultEditorTSVPath) + name + TSVFileExtension;
            }
        }

        /// <summary>
        /// Get file path according to working platform and file location.
        /// </summary>
        private string GetResourcesTSVPath(string internalName)
        {
            string path = GetTSVPath(internalName, false);
            int resourcesLastPos = path.LastIndexOf("Resources/") + "Resources/".Length;
            int l = path.Length - resourcesLastPos;
            if (path.EndsWith(TSVFileExtension))
                l -= TSVFileExtension.Length;
            return path.Substring(resourcesLastPos, l);
        }

        #endregion

        #endregion

        #endregion

        #region URL prefab

        /// <summary>
        /// Get specified TSV file url
        /// </summary>
        private string GetUrlForTSV(string id, string gid)
        {
            return string.Empty;
        }

        #endregion
    }
}
