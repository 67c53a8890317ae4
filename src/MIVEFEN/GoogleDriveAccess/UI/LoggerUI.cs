/*
 * MonoBehaviour with only an empty constructor and no behaviour.
 */
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess.UI
{
    /// <summary>
    /// Temporary disabled
    /// </summary>
    public class LoggerUI : MonoBehaviour
    {
        public LoggerUI()
        {
        }
    }
}
