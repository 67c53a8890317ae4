using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.UI
{
    /// <summary>
    /// Manages items from TSVFileItem and their refresh requests and responses.
    /// </summary>
    public class TSVFileItemList : MonoBehaviour
    {
        public RectTransform listPrefab;
        public RectTransform anchor;

        private TSVFileList fileList;
        private Dictionary<string, TSVFileItem> items = new Dictionary<string, TSVFileItem>();

        private void Start()
        {
            Populate();
        }

        /// <summary>
        /// Create items.
        /// Single parameter version. Required for UnityEvent.
        /// </summary>
        public void Populate()
        { Populate(TSVManager.Instance.Files); }

        /// <summary>
        /// Create items.
        /// </summary>
        public void Populate(TSVFileList fileList)
        {
            this.fileList = fileList;

            foreach (var keyItemPair in items)
            {
                if (keyItemPair.Value != null)
                    Destroy(keyItemPair.Value.gameObject);
            }
            items.Clear();

            foreach (var keyTSVFilePair in fileList)
            {
                RectTransform newItem = Instantiate(listPrefab);
                newItem.SetParent(anchor, false);
                TSVFileItem newTSVFileItem = newItem.GetComponent<TSVFileItem>();
                newTSVFileItem.Set(keyTSVFilePair.Value);
                newTSVFileItem.Setup(this);
                items.Add(keyTSVFilePair.Key, newTSVFileItem);
            }
        }

        /// <summary>
        /// Refresh existing items.
        /// </summary>
        public void Refresh()
        {
            foreach (var keyElemPair in items)
            {
                keyElemPair.Value.Set(fileList[keyElemPair.Key]);
            }
        }

        /// <summary>
        /// Refresh specified item.
        /// </summary>
        public void RefreshItem(string internalName)
        {
            items[internalName].Set(fileList[internalName]);
        }

        /// <summary>
        /// Download TSV with passed internal name.
        /// </summary>
        public void TSVRefreshRequestFor(string internalName)
        {
            TSVManager.Instance.DownloadTSV(internalName, ()=> OnSuccess(internalName), (string reason) => OnFailure(internalName));
        }

        /// <summary>
        /// Called when requests succeeds.
        /// </summary>
        private void OnSuccess(string internalName)
        {
            items[internalName].SetStatus(TSVFileItem.UpdateStatus.Ready);
            RefreshItem(internalName);
        }

        /// <summary>
        /// Called when request fails.
        /// </summary>
        private void OnFailure(string internalName)
        {
            items[internalName].SetStatus(TSVFileItem.UpdateStatus.Error);
        }

        /// <summary>
        /// Clears all tsv cache.
        /// </summary>
        public void ClearCache()
        {
            TSVManager.Instance.ClearCache();
            Populate();
        }
    }
}
