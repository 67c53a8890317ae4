/*
 * Holds a file-list response: its kind and the files in items, printed through ToPrintableString.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace MIVEFEN.GoogleDriveAccess
{
	public class DriveFileList
	{
		public string kind;
		public List<DriveFile> items;
	
		public override string ToString()
		{
			return items.ToPrintableString();
		}
	}
}
