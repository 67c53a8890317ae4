using UnityEngine;
using System.Collections;

public class StageDistanceMultiplayerLine : MonoBehaviour {

	public static StageDistanceMultiplayerLine Instance;
	public GameObject pin;
	Vector3 startPos;
	Vector3 newPos;

	public TextMesh distance;
	public TextMesh playerName;
	public SpriteRenderer avatar;
	public GameObject death;
	public GameObject crash;

	public float maxDistance;

	bool moving;
	float progress;
	float localProgres;
	float onlineProgres;
	float offset;
	public MeshRenderer LeftLine;
	public MeshRenderer RightLine;
	
	Vector3 lastPos = Vector3.zero;
	Vector3 velocity = Vector3.zero;

	float offsetUp = 0.04f;

	public void Crash ()
	{
		StartCoroutine("CrashIE");
	}

	public void Death ()
	{
		death.SetActive(true);
	}

	IEnumerator CrashIE ()
	{
		float amount = 5f;
		float time = 3.5f;
		float t = 0;
		
		crash.SetActive(true);
		while (t <= time) {
			crash.transform.localRotation = Quaternion.Euler (new Vector3(0f, 90f, Random.insideUnitSphere.x * amount));
			t += Time.deltaTime;
			yield return null;
		}

		crash.SetActive(false);
		crash.transform.position = startPos;
	}

	void Update() {
#if UNITY_EDITOR
		if (Input.GetKeyDown("c")) {
			Crash();
		}
#endif
	}
	// Use this for initialization
	void Start ()
	{
		if (Multiplayer.online == null || (!Global.isStoryMode && !KIllSwitch.dailyUpdate) || (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate) || !KIllSwitch.multiplayerAvailable()) {
			Destroy (this);
			return;
		}
		startPos = gameObject.transform.position;
        pin.transform.localPosition = new Vector3(0f, 0f, Multiplayer.PinSettings.leftEdge);
        StartCoroutine ("PinaMove");
	}

    void OnEnable ()
    {
		Instance = this;
		if (Multiplayer.online == null || (!Global.isStoryMode || Global.playModeType == Global.PlayModeType.daily_race) && !KIllSwitch.dailyUpdate) {
			return;
		}
		avatar.sprite = Multiplayer.online.getAvatar();
		playerName.text = Multiplayer.online.getName();
    }

    void OnDisable ()
    {
		Instance = null;
    }
    

	public void SetMaxDistance(float max)
	{
		maxDistance = max;
	}

	public void SetProgress(float value)
	{
		progress = value;
		newPos = Vector3.LerpUnclamped(startPos, startPos + new Vector3(maxDistance, 0f, 0f), value);
	}

	public void setLocalProgress (float p){
		localProgres = p;
		Multiplayer.local.progress = p;
	}
	
	public void setOnlineProgress (float p){
		
		if (Multiplayer.tutorialOn) {
			return;
		}

		Multiplayer.online.progress = p;
		onlineProgres = p;
	}

	public void SetDistanceFromPlayer()
	{
	}

	public void setTime (float time)
	{

	}



	void LateUpdate()
	{
		
		if (GameController.instance.isPaused || Multiplayer.pause) {
			if (Multiplayer.multiplayerAsynchronous == false) {
				moving = false;
				return;
			}
		}


		if (float.IsNaN(Multiplayer.Distance) || float.IsNaN(maxDistance)) {
			return;
		}

		float newXPos = GameController.instance.playerObj.transform.position.x - Multiplayer.Distance;

		if (float.IsNaN(newXPos)) {
			return;
		}
		
		newPos = new Vector3(newXPos, 0f, 0f);

		if(float.IsNaN(newPos.x) || float.IsNaN(newPos.y) || float.IsNaN(newPos.z)) {
			return;
		}

		transform.position = Vector3.SmoothDamp (transform.position, newPos, ref velocity, 0.1f);
		
		moving = (transform.position != lastPos);
		lastPos = transform.position;
		distance.text = Multiplayer.Distance.ToString("0") + "m";

		offset = offset - offsetUp;
		LeftLine.materials[0].SetTextureOffset ("_MainTex", new Vector2(offset, 0));
		RightLine.materials[0].SetTextureOffset ("_MainTex", new Vector2(offset, 0));
	}

    IEnumerator PinaMove ()
    {
        Vector3 newPos = new Vector3(pin.transform.localPosition.x, pin.transform.localPosition.y, Multiplayer.PinSettings.getNewZ());
	    float speed = Multiplayer.PinSettings.getSpeed();
        yield return new WaitForSeconds(Multiplayer.PinSettings.getTime());
        
        while (pin.transform.localPosition.z != newPos.z) {
			if ((GameController.instance.isPaused || Multiplayer.pause) && !Multiplayer.multiplayerAsynchronous || !moving) {
				yield return null;
            } else {
                pin.transform.localPosition = Vector3.MoveTowards(pin.transform.localPosition, newPos, speed * Time.deltaTime);
                yield return null;
            }
        }
        StartCoroutine ("PinaMove");
    }
}
