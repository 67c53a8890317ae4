/*
 * Holds the fields of one Drive file entry, as filled from JSON into DriveFileList.items.
 */
using System;
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace MIVEFEN.GoogleDriveAccess
{
	public class DriveFile
	{
		public string id;
		public string kind;
		public string title;
		public string mimeType;

		public DateTime modifiedDate;

		public bool IsFolder
		{
			// A file counts as a folder when its MIME type is the Drive folder type.
			get { return mimeType == "application/vnd.google-apps.folder"; }
		}

		public override string ToString()
		{
			return string.Format("[File: kind={0}, title={1}]", kind, title);
		}
	}
}
