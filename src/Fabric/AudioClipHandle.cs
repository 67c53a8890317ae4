using UnityEngine;

namespace Fabric
{
	/// <summary>
	/// Represents an AudioClip type object with the ability to reference count it.
	/// </summary>
	[System.Serializable]
	public class AudioClipHandle
	{	
		///<summary>
		/// Audio clip held by this handle.
		///</summary>
		AudioClip		_audioClip;
		
		///<summary>
		/// Number of references currently using this clip.
		///</summary>
		int				_refCount;				
	
		///<summary>
		/// Path to the resource represented by the audio clip.
		///</summary>
		[SerializeField]
		public string	_audioClipPath = string.Empty;
		
		/// <summary>
		/// Gets or sets the audio clip held by this handle.
		/// </summary>
		public AudioClip AudioClip
		{
			get { return _audioClip; }
			set { _audioClip = value; }
		}
		
		/// <summary>
		/// Gets the number of references towards this audio clip.
		/// </summary>
		public int RefCount
		{
			get { return _refCount; }
		}

		/// <summary>
		/// Decreases the reference towards this audio clip.  Once this reference count reaches 
		/// zero, the audio clip is unloaded or destroyed and released.
		/// </summary>		
		public void DecRef( bool unloadAudioClip = true )
		{
			--_refCount;

			if( 0 == _refCount )
			{
				if( unloadAudioClip == true )
				{
					Resources.UnloadAsset( _audioClip );
				}
				else
				{		
					Object.DestroyImmediate( _audioClip );
				}

				_audioClip = null;
			}
		}

		/// <summary>
		/// Increases the reference towards this audio clip, loading it from its resource path on first use.
		/// </summary>					
		public AudioClip IncRef( bool loadAudioClip = true )
		{
			if( 0 == _refCount )
			{
				if( loadAudioClip == true )
				{
					_audioClip = Resources.Load( _audioClipPath ) as AudioClip;
				}
			}

			++_refCount;

			return _audioClip;
		}
	}
}
