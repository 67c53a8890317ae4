/*
 * Signing parameters that AuthManager reads from a JSON resource and copies into a JWT; keyPath is
 * the Resources path of the key file.
 */
using UnityEngine;
using MIVEFEN.LitJson;
using Object = UnityEngine.Object;

namespace MIVEFEN.GoogleDriveAccess
{
	public class JWTParams
	{
		public string user;
		public string scope;
		public string aud;
		public int expireSeconds;

		public string keyPath;

		public override string ToString()
		{
			return string.Format("[JWTParams: user={0}, scope={1}, aud={2}, expireSeconds={3}, keyPath={4}]", user, scope, aud, expireSeconds, keyPath);
		}
	}
}
