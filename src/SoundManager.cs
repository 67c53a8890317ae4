/*
 * Plays the game's music and sound effects from one object that persists across scenes. Start adds
 * one AudioSource per sound and then applies the music and sound volumes saved under the same
 * PlayerPrefs keys that Slider writes. Each source's volume is its category volume times its own
 * inspector multiplier. Play methods mostly just trigger a source; the gameplay, overtake and
 * sharp-turn methods rotate through clip arrays.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake; the last SoundManager to wake becomes the instance that Slider calls.
	/// </summary>
	public static SoundManager instance;

	public AudioClip menuMusic;
	public AudioClip buttonSound;
	public AudioClip hornSound;
	public AudioClip collisionSound;
	public AudioClip crashSound;
	public AudioClip doubleHornSound;
	public AudioClip policeSound;
	public AudioClip coinSound;
	public AudioClip coin2Sound;
    public AudioClip wheelSpinSound;
    public AudioClip crashLandingSound;

	public AudioClip[] gamePlayMusicAudioClips;
	public AudioClip[] overtakeSounds;
	public AudioClip[] sharpTurnSounds;

	public bool changeValues = false;

	/// <summary>
	/// Multipliers range from 0 to 2, e.g. sound volume 0.5 with horn 1.4 gives the horn source
	/// 0.7.
	/// </summary>
	[Range(0, 2)]
	public float menuVolume;
	[Range(0, 2)]
	public float buttonVolume;
	[Range(0, 2)]
	public float hornVolume;
	[Range(0, 2)]
	public float collisionVolume;
	[Range(0, 2)]
	public float crashVolume;
	[Range(0, 2)]
	public float doubleHornVolume;
	[Range(0, 2)]
	public float coinVolume;
	[Range(0, 2)]
	public float gamePlayVolume;
	[Range(0, 2)]
	public float overtakeVolume;
	[Range(0, 2)]
	public float sharpTurnVolume;
	[Range(0, 2)]
	public float coin2Volume;
	[Range(0, 2)]
	public float wheelSpinVolume;
	[Range(0, 2)]
	public float crashLandingVolume;


	private AudioSource menuMusicSource;
	private AudioSource buttonSoundSource;
	private AudioSource hornAudioSource;
	private AudioSource collisionAudioSource;
	private AudioSource crashAudioSource;
	private AudioSource doubleHornAudioSource;
    private AudioSource overtakeAudioSource;
    private AudioSource sharpTurnAudioSource;
	private AudioSource coinAudioSource;
	private AudioSource gameMusicSource;
	private AudioSource coin2AudioSource;
    private AudioSource wheelSpinSource;
    private AudioSource crashLandingSource;

	private float musicVolume;
	private float soundVolume;

	/// <summary>
	/// The gameplay counter gets a random start in Start and is read before incrementing. The
	/// overtake and sharp-turn counters start at −1 and are incremented first, so their first call
	/// plays element 0.
	/// </summary>
	private int gamePlayMusicIndex = -1;
	private int overtakeSoundIndex = -1;
	private int sharpTurnSoundIndex = -1;

    const string eventName = "V8";

    void Awake() {

        instance = this;
        // Keeps the manager, and all AudioSources added to it, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start () {

		musicVolume = PlayerPrefs.GetFloat("musicValue", .5f);
		soundVolume = PlayerPrefs.GetFloat("soundValue", .5f);

		// SoundManager Audiosources Setup

		// Menu music
		menuMusicSource = gameObject.AddComponent<AudioSource>();
		// Each sound gets its own AudioSource on this object, so sounds can overlap and keep
		// separate clips and volumes.
		menuMusicSource.clip = menuMusic;
		menuMusicSource.loop = true;

		// Button sounds
		buttonSoundSource = gameObject.AddComponent<AudioSource>();
		buttonSoundSource.clip = buttonSound;
		buttonSoundSource.loop = false;

		// For long holding of the button
		hornAudioSource = gameObject.AddComponent<AudioSource>();
		hornAudioSource.clip = hornSound;
		hornAudioSource.loop = true;

		// For collisions
		collisionAudioSource = gameObject.AddComponent<AudioSource>();
		collisionAudioSource.clip = collisionSound;
		collisionAudioSource.loop = false;

		// For collisions
		crashAudioSource = gameObject.AddComponent<AudioSource>();
		crashAudioSource.clip = crashSound;
		crashAudioSource.loop = false;

		doubleHornAudioSource = gameObject.AddComponent<AudioSource>();
		doubleHornAudioSource.clip = doubleHornSound;
		doubleHornAudioSource.loop = false;

		// For overtaking the opponent
		overtakeAudioSource = gameObject.AddComponent<AudioSource>();
		// overtakeSounds, sharpTurnSounds and gamePlayMusicAudioClips each need at least one
		// element, or Start throws at these index-0 reads.
		overtakeAudioSource.clip = overtakeSounds[0];
		overtakeAudioSource.loop = false;

		// sharp turn sound effecte
		sharpTurnAudioSource = gameObject.AddComponent<AudioSource>();
		sharpTurnAudioSource.clip = sharpTurnSounds[0];
		sharpTurnAudioSource.loop = false;

		coinAudioSource =  gameObject.AddComponent<AudioSource>();
		coinAudioSource.clip = coinSound;
		coinAudioSource.loop = false;

		coin2AudioSource =  gameObject.AddComponent<AudioSource>();
		coin2AudioSource.clip = coin2Sound;
		coin2AudioSource.loop = false;

		// Background randomized playlist
		gamePlayMusicIndex = Random.Range(0, gamePlayMusicAudioClips.Length);
		gameMusicSource = gameObject.AddComponent<AudioSource>();
		gameMusicSource.clip = gamePlayMusicAudioClips[0];
		gameMusicSource.loop = true;

        // Wheel spinning sound effecte
        wheelSpinSource = gameObject.AddComponent<AudioSource>();
        wheelSpinSource.clip = wheelSpinSound;
        wheelSpinSource.loop = false;

        // Crash Landing sound effecte
        crashLandingSource = gameObject.AddComponent<AudioSource>();
        crashLandingSource.clip = crashLandingSound;
        crashLandingSource.loop = false;

        // Applied only after all sources exist, because both setters write to them; calling a
        // setter or Play method before Start runs finds them unassigned.
        SetMusicVolume(PlayerPrefs.GetFloat("musicValue", 0.5f));
        SetSoundVolume(PlayerPrefs.GetFloat("soundValue", 0.5f));
    }

	public void SetSoundVolume (float volume) {

		soundVolume = volume;

		// Only sound-effect sources scale with soundVolume; the two music sources are set in
		// SetMusicVolume.
		buttonSoundSource.volume = soundVolume * buttonVolume;
		hornAudioSource.volume = soundVolume * hornVolume;
		collisionAudioSource.volume = soundVolume * collisionVolume;
		crashAudioSource.volume = soundVolume * crashVolume;
		doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
		overtakeAudioSource.volume = soundVolume * overtakeVolume;
		sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
		coinAudioSource.volume = soundVolume * coinVolume;
		coin2AudioSource.volume = soundVolume * coin2Volume;

        wheelSpinSource.volume = soundVolume * wheelSpinVolume;
        crashLandingSource.volume = soundVolume * crashLandingVolume;
    }

	public void SetMusicVolume (float volume) {

		musicVolume = volume;

		menuMusicSource.volume = musicVolume * menuVolume;
		gameMusicSource.volume = musicVolume * gamePlayVolume;
	}
	
	// Update is called once per frame
	void Update () {

		// With changeValues ticked, volumes are recomputed every frame, so inspector edits to the
		// multipliers are heard at once.
		if (changeValues) {

			menuMusicSource.volume = musicVolume * menuVolume;
			buttonSoundSource.volume = soundVolume * buttonVolume;
			hornAudioSource.volume = soundVolume * hornVolume;
			collisionAudioSource.volume = soundVolume * collisionVolume;
			crashAudioSource.volume = soundVolume * crashVolume;
			doubleHornAudioSource.volume = soundVolume * doubleHornVolume;
			overtakeAudioSource.volume = soundVolume * overtakeVolume;
			sharpTurnAudioSource.volume = soundVolume * sharpTurnVolume;
			coinAudioSource.volume = soundVolume * coinVolume;
			gameMusicSource.volume = musicVolume * gamePlayVolume;
			coin2AudioSource.volume = soundVolume * coin2Volume;
            wheelSpinSource.volume = soundVolume * wheelSpinVolume;
            crashLandingSource.volume = soundVolume * crashLandingVolume;
        }
	}

	// Methods for all the SoundManager sounds
	public void PlayMenuMusic () {
		if (!menuMusicSource.isPlaying)
			menuMusicSource.Play();
	}
	public void StopMenuMusic () {
		menuMusicSource.Stop();
	}

	public void PlayGamePlayMusic () {

		// Starts only while menu music is silent, so StopMenuMusic must come first. Each call
		// advances and wraps, e.g. with 3 clips and a start of 2 it plays 2, then 0, then 1.
		if (!menuMusicSource.isPlaying) {

			gameMusicSource.clip = gamePlayMusicAudioClips[gamePlayMusicIndex++ % gamePlayMusicAudioClips.Length];
			gameMusicSource.Play ();
		}
	}

	public void StopGamePlayMusic () {
		gameMusicSource.Stop();
	}

	public void PlayButtonSound () {
		buttonSoundSource.Play();
	}

	public void PlayCollisionSound () {
		collisionAudioSource.Play();
	}

    public void PlayCrashLandingSound() {
        crashLandingSource.Play();
    }

	public void PlayHornSound () {
        // The horn plays only in daily_race mode. When KIllSwitch.dailyUpdate is set, it also
        // requires the daily mission's car to be the last entry in CarsData; otherwise any playing
        // horn is stopped.
        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            hornAudioSource.Stop();
            return;
        }
        if (KIllSwitch.dailyUpdate && GameController.instance.dailyQuestMissionInfo.carIndex != CarsData.instance.cars.Length - 1)
        {
            hornAudioSource.Stop();
            return;
        }


        // Swaps the looping horn source to policeSound and rewinds it; it plays at hornVolume.
        hornAudioSource.clip = policeSound;
        hornAudioSource.time = 0;
        hornAudioSource.Play();
        
	}

	public void StopHornSound () {
		hornAudioSource.Stop();
	}

	public void PlayCrashSound () {
		crashAudioSource.Play();
	}

	public void PlayDoubleHornSound () {
		doubleHornAudioSource.Play();

	}

	public void PlayOvertakeSound () {

		// e.g. with three clips, successive calls play 0, 1, 2, 0.
		overtakeAudioSource.clip = overtakeSounds[++overtakeSoundIndex % overtakeSounds.Length];
		overtakeAudioSource.Play();
	}

	public void PlaySharpTurnSound () {

		// Skipped while a sharp-turn clip is still playing, so rapid calls don't restart it.
		if (!sharpTurnAudioSource.isPlaying) {

			sharpTurnAudioSource.clip = sharpTurnSounds[++sharpTurnSoundIndex % sharpTurnSounds.Length];
			sharpTurnAudioSource.Play();
		}
	}

	public void PlayCoinSound () {
		coinAudioSource.Play();
	}
	
	public void PlayCoin2Sound () {
		coin2AudioSource.Play();
	}

	public float GetCoinSoundLength () {

		// Returns the coinSound length in seconds, not coin2Sound's.
		return coinSound.length;
	}

    public void PlayWheelSpinSound()
    {
        wheelSpinSource.Play();
    }
     public void PlayBrakeSound()
    {
        // Needs at least two sharp-turn clips. It shares the sharp-turn source, interrupting any
        // clip there, and PlaySharpTurnSound is skipped while it plays.
        sharpTurnAudioSource.clip = sharpTurnSounds[1];
        sharpTurnAudioSource.Play();
    }

}
