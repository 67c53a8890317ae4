using UnityEngine;
using UnityEngine.UI;

namespace MIVEFEN.GoogleDriveAccess.UI
{
    /// <summary>
    /// Visualized TSVData container.
    /// Utilizes TSVItemList as the parent.
    /// </summary>
    public class TSVFileItem : MonoBehaviour
    {
        private TSVFileItemList parent;

        public string internalName;
        public Text nameDisplay;
        public Text internalNameDisplay;
        public Text lastModifiedDateDisplay;
        public Image statusIndicator;
        
        public void Setup(TSVFileItemList parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Inits item with specified TSVFile data.
        /// </summary>
        public void Set(TSVFile file)
        {
            this.internalName = file.internalName;
            nameDisplay.text = file.displayName;
            internalNameDisplay.text = file.internalName;
            lastModifiedDateDisplay.text = !file.modifiedDate.HasValue ? "Never" : string.Format("{0:yyyy/MM/dd}\n{0:HH:mm:ss}", file.modifiedDate.Value);
        }

        /// <summary>
        /// Sets status indicator color.
        /// </summary>
        public void SetStatus(UpdateStatus status)
        {
            switch (status)
            {
                case UpdateStatus.Ready:
                    statusIndicator.color = Color.green;
                    break;
                case UpdateStatus.Working:
                    statusIndicator.color = Color.yellow;
                    break;
                case UpdateStatus.Error:
                    statusIndicator.color = Color.red;
                    break;
            }
        }

        /// <summary>
        /// Visually indicates that item has an ongoing refresh session.
        /// Attatched to the UI element
        /// </summary>
        public void RefreshAction()
        {
            SetStatus(UpdateStatus.Working);
            parent.TSVRefreshRequestFor(internalName);
        }

        /// <summary>
        /// Access state of the spreadsheet represented by this Item.
        /// </summary>
        public enum UpdateStatus
        {
            Ready,
            Working,
            Error
        }
    }
}
