/*
 * A singleton cache of avatar textures keyed by texture name, backed by PNG files in
 * persistentDataPath. GetAvatar checks the in-memory list first, then loads from disk. A loaded
 * texture goes back through AddAvatar, which lists any new name and writes it to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class AvatarsCache : MonoBehaviour
{
	private static AvatarsCache _Instance;

	[SerializeField]
	private List<Texture2D> _Avatars;

	public static AvatarsCache Instance
	{
		get
		{
			return AvatarsCache._Instance;
		}
	}

	private void Awake()
	{
		// Only the first instance becomes Instance; later ones are not reachable through it.
		if (AvatarsCache._Instance == null)
		{
			AvatarsCache._Instance = this;
		}
	}

	public void AddAvatar(Texture2D tex)
	{
		if (tex == null)
		{
			return;
		}
		// A name already in the list is skipped, so the first texture for a name wins and its file
		// is not rewritten.
		if (this._Avatars.Find((Texture2D a) => a.name == tex.name) == null)
		{
			this._Avatars.Add(tex);
			byte[] contents = tex.EncodeToPNG();
			// Any write failure is swallowed, and the texture then stays cached only in memory.
			try
			{
				File.WriteAllBytes(Application.persistentDataPath + "/" + tex.name, contents);
			}
			catch (Exception)
			{
			}
		}
	}

	public Texture2D GetAvatar(string userId)
	{
		Texture2D avatar = this._Avatars.FirstOrDefault((Texture2D a) => a.name == userId);
		if (avatar == null)
		{
			avatar = this.GetAvatarFromFile(userId);
		}
		return avatar;
	}

	private Texture2D GetAvatarFromFile(string texName)
	{
		string path = Application.persistentDataPath + "/" + texName;
		if (!File.Exists(path))
		{
			return null;
		}
		// LoadImage resizes this placeholder to the file's image size.
		Texture2D texture = new Texture2D(1, 1);
		byte[] data = File.ReadAllBytes(path);
		texture.LoadImage(data);
		texture.name = texName;
		// AddAvatar re-encodes the texture as PNG and writes it back to the same path.
		this.AddAvatar(texture);
		return texture;
	}
}
