using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// Serializable dictionary that defines how TSVFiles should be accessed.
    /// Defines default behavior when TSV file doesn't exist yet.
    /// </summary>
    [Serializable]
    public class TSVFileList : IEnumerable<KeyValuePair<string, TSVFile>>
    {
        public TSVFileList()
        {
            var t = new Dictionary<string, TSVFile>();
            t.Add("testfile", new TSVFile("testfile", "YOUR_SPREADSHEET_ID", "0"));
            tsvs = t;
        }

        public IEnumerator<KeyValuePair<string, TSVFile>> GetEnumerator()
        { return tsvs.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator()
        { return tsvs.GetEnumerator(); }

        [LitJson.JsonInclude] [SerializeField] private Dictionary<string, TSVFile> tsvs;

        public string editorTSVStorageOverride;
        public string externalTSVStorageOverride;
        public string spreadsheetId;

        [LitJson.JsonIgnore]
        public int Count
        { get { return tsvs.Count; } }
        
        /// <summary>
        /// Serialize self to string.
        /// </summary>
        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            LitJson.JsonMapper.ToJson(this, new LitJson.JsonWriter(sb) { PrettyPrint = true });

            return sb.ToString();
        }
        /// <summary>
        /// Deserializes data from string.
        /// </summary>
        public static TSVFileList FromJson(string json)
        {
            TSVFileList r = LitJson.JsonMapper.ToObject<TSVFileList>(json);
            r.RefreshKeys();
            return r;
        }

        /// <summary>
        /// Locks internal names to dictionary keys and refreshes TSVFiles.
        /// </summary>
        public void RefreshKeys()
        {
            foreach (var keyTSVPair in tsvs)
            {
                keyTSVPair.Value.internalName = keyTSVPair.Key;
            }
        }

        /// <summary>
        /// Indexated access by internal names, returns null if TSVFile is not found.
        /// Backend for direct access to the list.
        /// </summary>
        public TSVFile this[string tsvName]
        {
            get
            {
                if (tsvs.ContainsKey(tsvName))
                    return tsvs[tsvName];
                return null;
            }
        }
        
        /// <summary>
        /// Adds TSVFile to the list.
        /// </summary>
        public void Add(TSVFile tsvFile)
        { tsvs.Add(tsvFile.internalName, tsvFile); }

        /// <summary>
        /// Removes TSVFile to the list.
        /// </summary>
        public void Remove(TSVFile tsvFile)
        { tsvs.Remove(tsvFile.internalName); }
        
        /// <summary>
        /// Try get TSVFile with internal name.
        /// </summary>
        public bool TryGetValue(string name, out TSVFile file)
        { return tsvs.TryGetValue(name, out file); }

        private static string GetTag()
        { return "[TSVFileList] "; }
    }
}
