/*
 * Builds and signs a JSON Web Token with RS256. The claims come from the fields or from a
 * JWTParams, and the private key comes from password-protected certificate data set through
 * SetCertData. Get joins the Base64URL-encoded header, claim set and signature with dots.
 * SetCertData must be called before Get, because signing loads the certificate from that data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using MIVEFEN.LitJson;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
	public class JWT
	{
		public const string Header = "{\"alg\":\"RS256\",\"typ\":\"JWT\"}";
		/// <summary>
		/// Lifetime in seconds that is added to issueSeconds to form the exp claim.
		/// </summary>
		public const long DefaultExpirationSeconds = 3600;

		public string user;
		public string scope;
		public string aud;
		public long issueSeconds;
		public long expireSeconds = DefaultExpirationSeconds;

		private byte[] certData;

		public JWT()
		{
		}

		public JWT (string user, string scope, string aud, long startSeconds)
			: this(user, scope, aud, startSeconds, 3600)
		{
		}

		public JWT(string user, string scope, string aud, long startSeconds, long expireSeconds)
		{
			this.user = user;
			this.scope = scope;
			this.aud = aud;
			this.issueSeconds = startSeconds;
			this.expireSeconds = expireSeconds;
		}

		/// <summary>
		/// Leaves issueSeconds at 0, so the caller must set it before calling Get, as AuthManager
		/// does.
		/// </summary>
		public JWT(JWTParams jwtParams)
		{
			this.user = jwtParams.user;
			this.scope = jwtParams.scope;
			this.aud = jwtParams.aud;
			this.expireSeconds = jwtParams.expireSeconds;
		}

		public JWT SetUser(string user)
		{
			this.user = user;
			return this;
		}

		public JWT SetScope(string scope)
		{
			this.scope = scope;
			return this;
		}

		public void SetCertData (byte[] certData)
		{
			this.certData = certData;
		}

		/// <summary>
		/// Opens the data with a fixed password and marks the key as exportable, which GetKey needs
		/// in order to copy the private key.
		/// </summary>
		private X509Certificate2 LoadCertificate()
		{
			string password = "notasecret";
			return new X509Certificate2(this.certData, password, X509KeyStorageFlags.Exportable);
		}

		private RSACryptoServiceProvider GetKey(X509Certificate2 certificate)
		{    
			var rsa = (RSACryptoServiceProvider)certificate.PrivateKey;

			// It's always exportable
			byte[] privateKeyBlob = rsa.ExportCspBlob(true);

			// Importing the exported blob gives a new provider that holds the same private key.
			RSACryptoServiceProvider clonedRsa = new RSACryptoServiceProvider();
			clonedRsa.ImportCspBlob(privateKeyBlob);

			return clonedRsa;
		}

		private byte[] GetSignature(string base64Header, string base64Claim)
		{
			string base64Data = base64Header + "." + base64Claim;
			byte[] dataBytes = System.Text.Encoding.ASCII.GetBytes(base64Data);
			X509Certificate2 certificate = LoadCertificate();
			var key = GetKey(certificate);
			// Produces an RSA signature with SHA-256 over the ASCII bytes of "header.claim", as
			// RS256 requires.
			return key.SignData(dataBytes, "SHA256");
		}

		public string Get()
		{
			string base64Header = EncodeToBase64Url(Header);
			string base64Claim = EncodeToBase64Url(GetClaimJson());
			string base64Signature = EncodeToBase64Url(GetSignature(base64Header, base64Claim));


			// The result has the form header.claim.signature.
			return base64Header + "." + base64Claim + "." + base64Signature;
		}

		private string GetClaimJson()
		{
			// exp is iat plus the lifetime: issueSeconds of 1000 and expireSeconds of 3600 give an
			// exp of 4600.
			Dictionary<string, object> dict = new Dictionary<string, object>()
			{
				{ "iss", user },
				{ "scope", scope}, 
				{ "aud", aud },
				{ "exp", issueSeconds + expireSeconds },
				{ "iat", issueSeconds },
			};

			return JsonMapper.ToJson(dict);
		}

		/// <summary>
		/// Example: the bytes FB FF encode to "+/8=" and then become "-_8".
		/// </summary>
		private string EncodeToBase64Url(byte[] textBytes)
		{
			// First encode to normal Base64
			string b64 = Convert.ToBase64String(textBytes);
			// Then replace the unwanted chars and remove padding
			return b64.Replace("=", String.Empty).Replace('+', '-').Replace('/', '_');
		}

		private string EncodeToBase64Url(string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);

			return EncodeToBase64Url(b);
		}

		private string DecodeFromBase64Url(string base64EncodedData)
		{
			// Reads standard Base64 text and returns the decoded bytes as a UTF-8 string.
			byte[] data = Convert.FromBase64String(base64EncodedData);
			string returnValue = System.Text.Encoding.UTF8.GetString(data);
			return returnValue;
		}
	}
}
