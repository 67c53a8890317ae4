/*
 * Holds one spreadsheet's access data together with runtime download state. Public fields go into
 * the JSON config, except those marked JsonIgnore, which are left out. As a result, internalName,
 * status, progress, isCached and editorUnfolded exist only at runtime.
 */
using System;

namespace MIVEFEN.GoogleDriveAccess
{
    /// <summary>
    /// Defines TSV file's data.
    /// All parameters except internal ones will be automatically serialized and deserialized.
    /// </summary>
    public class TSVFile
    {
        public string displayName = " ";
        /// <summary>
        /// Null until TSVManager.SaveTSV stamps the current time; TSVFileItem then shows "Never".
        /// </summary>
        public DateTime? modifiedDate;

        /// <summary>
        /// Not stored in JSON; TSVFileList.RefreshKeys restores it from the dictionary key after
        /// loading.
        /// </summary>
        [LitJson.JsonIgnore]
        public string internalName = " ";
        public string id = " ";
        public string gid = " ";

        /// <summary>
        /// A value of -1 makes TSVData use its default descriptor row 2, so data starts on the
        /// third line.
        /// </summary>
        public int descriptorRow = -1;

        [LitJson.JsonIgnore]
        public FileUpdateStatus status;
        [LitJson.JsonIgnore]
        public float progress = 0f;
        [LitJson.JsonIgnore]
        public bool isCached = false;
        [LitJson.JsonIgnore]
        public bool editorUnfolded = false;

        public TSVFile()
        {}
        public TSVFile(string internalName, string id, string gid)
        {
            this.internalName = internalName;
            this.displayName = internalName; 
            this.id = id;
            this.gid = gid;
        }

        public override string ToString()
        { return string.Format("[TSVFile: displayName={0}, internalName={1}, id={2}, gid={3}, modifiedDate={4}]", displayName, internalName, id, gid, modifiedDate); }
    }
}
