/*
 * Routes engine sound commands to the fixed V8 event through Engine, and Awake stores the latest
 * instance in the static field. StartEngine posts play, sets the given rpm and sets load 0.1,
 * while ResumeEngine only posts play.
 */
using UnityEngine;
using Fabric.SoundPack;

public class EngineSoundController : MonoBehaviour {
	private const string eventName = "V8";
	public static EngineSoundController instance;

	private void Awake(){
		instance = this;
	}

	public void SetVolume( float soundVolume ){
		Engine.SetVolume( eventName, soundVolume);
	}

	public void StartEngine( float RPM ){
		Engine.Start(eventName );
		Engine.SetRPM(eventName, RPM);
		Engine.SetLoad(eventName, 0.1f );
	}

	public void StopEngine(){
		Engine.Stop(eventName);
	}

	public void ResumeEngine(){
		Engine.Start(eventName);
	}

	public void SetRPM( float RPM){
		Engine.SetRPM(eventName, RPM);
	}

	public void SetLoad( float loadValue ){
		Engine.SetLoad(eventName, loadValue);
	}


}
