/*
 * A singleton that requests the Drive file list through the Requester using an AuthorizedRequest,
 * so the call first waits for a valid token.
 */
using System;
using MIVEFEN.LitJson;
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace MIVEFEN.GoogleDriveAccess
{
	public class DriveFileGetter : MonoSingleton<DriveFileGetter>
	{
		private const string GetFilesUrl = "";

		public void GetFileList (Action<string> OnComplete, Action<string> OnFailure)
		{
			
			// The callbacks are passed straight through, and no progress callback is given.
			MonoSingleton<Requester>.Instance.StartRequest<AuthorizedRequest>(string.Empty, OnComplete, OnFailure, null);
		}

		private void FileListCompleted (string response)
		{
		    // Parses the JSON response into a DriveFileList.
		    DriveFileList list = JsonMapper.ToObject<DriveFileList>(response);
		}

		private void FileListFailed (string error)
		{
		}
			
	}
}
