/*
 * Downloads TSV files from TSVManager one at a time through a queue, with a cooldown between
 * downloads. QueueFile adds a file and starts it at once when nothing is downloading and no
 * cooldown is running. Otherwise Update, called with the elapsed time, starts the head of the
 * queue while isDownloadingQueue is set. A finished file or a failed one moves to finishedFiles
 * with its result. A rate-limit failure keeps the file queued and waits ten seconds before
 * retrying it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
	public class AutoDownloader
	{
		public class FinishedFile
		{
			public string name;
			public string result;

			public FinishedFile (string name, string result)
			{
				this.name = name;
				this.result = result;
			}

			public override string ToString ()
			{
				return string.Format ("[FinishedFile: name={0}, result={1}]", name, result);
			}
		}


		public List<FinishedFile> finishedFiles = new List<FinishedFile>();
		public List<TSVFile> downloadQueue = new List<TSVFile>();
		private TSVFile currentFile;

		private bool isDownloadingQueue = false;
		private bool isDownloadingFile = false;
		/// <summary>
		/// Cooldown in seconds. It counts as active while it is zero or above, so the starting
		/// value of 0 blocks downloads until Update first lowers it below zero.
		/// </summary>
		private float nextFileDelay = 0f;

		public int QueuedFileCount { get { return downloadQueue.Count; } }
		public float DownloadCooldownTime { get { return nextFileDelay; } }

		/// <summary>
		/// Start or continue downloading queued files
		/// </summary>
		public void Resume ()
		{
			// Only sets the flag; the next Update call starts the download.
			if (!isDownloadingQueue)
			{
				isDownloadingQueue = true;
			}
		}
			
		public bool IsActive ()
		{
			return isDownloadingQueue;
		}
		
		public bool HasFilesToDownload ()
		{
			return downloadQueue.Count > 0;
		}
		
		public bool ContainsFile (string id) 
		{
			return downloadQueue.FindIndex (f => f.internalName == id) != -1;
		}
		
		public int GetQueuePosition (string id)
		{
			return downloadQueue.FindIndex (f => f.internalName == id);
		}

		public void CancelFile (string id)
		{
			// Looks the id up in TSVManager's Files; only a non-null entry is passed on.
			TSVFile file = MonoSingleton<TSVManager>.Instance.Files[id];
			if (file != null) 
			{
				CancelFile (file);
			}
		}

		public void QueueFile (string id)
		{
			TSVFile file = MonoSingleton<TSVManager>.Instance.Files[id];
			if (file != null)
			{
				QueueFile (file);
			}
		}

		private void QueueFile (TSVFile file)
		{
			if (!downloadQueue.Contains(file))
			{
				downloadQueue.Add(file);

				// Otherwise the file waits in the queue until Update picks it from the front.
				if (!isDownloadingFile && !IsDelayActive())
				{
					StartFileDownload(file);
				}
			}
		}

		private void StartFileDownload (TSVFile file)
		{
			isDownloadingQueue = true;
			isDownloadingFile = true;
			// The file stays in the queue while it downloads; the completion callbacks remove it
			// by id.
			currentFile = file;
			MonoSingleton<TSVManager>.Instance.DownloadTSV (file.internalName,
			                                               () => FileDownloadSuccess (file.internalName),
			                                               (reason) => FileDownloadFailure (file.internalName, reason));
		}

		private void FileDownloadSuccess (string id)
		{
			isDownloadingFile = false;
			int fIndex = downloadQueue.FindIndex (f => f.internalName == id);
			// Not found means the file was cancelled while downloading; then no cooldown is set,
			// and the queue keeps going only if files remain.
			if (fIndex != -1)
			{
				// A one-second cooldown before the next file; at 60 frames a second this is about
				// 60 Update calls.
				nextFileDelay = 1f;
				MoveFileToFinished (id, "Success");
				if (!HasFilesToDownload ())
				{
					isDownloadingQueue = false;
				}
			}
			else
			{
				isDownloadingQueue = HasFilesToDownload ();
			}
		}

		private void FileDownloadFailure (string id, string reason)
		{
			isDownloadingFile = false;

			// A rate-limit reply keeps the file at the front and sets a ten-second cooldown, after
			// which Update retries it.
			if (reason.Contains ("429 unknown"))
			{
				nextFileDelay = 10f;
			}
			else
			{
				// Any other failure stops the queue and records the error; the remaining files
				// wait until Resume or another QueueFile call.
				isDownloadingQueue = false;
				MoveFileToFinished (id, "Error - " + reason);
			}
		}

		private void CancelFile (TSVFile file)
		{
			// Removing a file does not stop a download that is already running for it.
			if (downloadQueue.Contains(file))
			{
				downloadQueue.Remove(file);
			}
		}

		public void Update (float deltaTime)
		{
			// Starts the front file only when no download and no cooldown are running; an empty
			// queue ends the queue state instead.
			if (isDownloadingQueue && !IsDelayActive() && !isDownloadingFile)
			{
				if (HasFilesToDownload ())
				{
					StartFileDownload (downloadQueue[0]);
				}
				else
				{
					isDownloadingQueue = false;
				}
			}

			// The cooldown is lowered after the start check, so a download begins on the call
			// after the cooldown drops below zero.
			if (IsDelayActive())
			{
				nextFileDelay -= deltaTime;
			}
		}

		public bool IsDelayActive ()
		{
			return nextFileDelay >= 0f;
		}

		public void QueueAll ()
		{
			// QueueFile skips files that are already queued, so calling this twice adds no
			// duplicates.
			foreach (KeyValuePair<string, TSVFile> file in MonoSingleton<TSVManager>.Instance.Files)
			{
				QueueFile (file.Value);
			}
		}

		public void StopDownloadingAll ()
		{
			// Iterates over a copy because CancelFile removes items from downloadQueue.
			foreach (TSVFile file in new List<TSVFile> (downloadQueue))
			{
				CancelFile (file);
			}
		}

		private void MoveFileToFinished (string id, string result)
		{
			// Removes every entry with this id, then records a single result.
			downloadQueue.RemoveAll (f => f.internalName == id);
			finishedFiles.Add (new FinishedFile (id, result));
		}

		public string GetDebugInfo ()
		{
			string s = string.Empty;
			s += "Current file: " + currentFile;
			s += "\nTime until next dl: " + nextFileDelay;
			s += "\nIs queue downloading: " + isDownloadingQueue;
			s += "\nIs file downloading: " + isDownloadingFile;
			s += "\nQueue: " + downloadQueue.ToPrintableString (f => f.internalName + ",\n");
			s += "\n\nFinished files: " + finishedFiles.ToPrintableString (f => f + ",\n");

			return s;
		}

		private string GetTag ()
		{
			return "[AutoDownloader] ";
		}
	}
}
