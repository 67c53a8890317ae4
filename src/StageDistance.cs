/*
 * Shows the player's progress along the stage as a bar scaled on x, with markers for time gates
 * and a shaking crash label. In story mode Awake registers it with StageController, which calls
 * SetMidPoints, Show and SetProgress during a race. The object stays inactive until Show. Each
 * physics step it passes the bar's scale to the multiplayer line when one is ready.
 */
using UnityEngine;
using System.Collections;



public class StageDistance : MonoBehaviour
{
	[SerializeField] public Transform _Progress;
	
	[SerializeField] public Transform _Left;
	[SerializeField] public Transform _Right;
	
	[SerializeField] public GameObject _MidPoint;

	[SerializeField] private GameObject CrashText;
	[SerializeField] protected SpriteRenderer avatar;
	
	private float finishDistance;
    private Vector3 startPos;
    
	void Awake()
	{
	    if (Global.isStoryMode) {
			StageController.RegisterDistanceController (this);	
		}
		gameObject.SetActive (false);
	}

    void OnEnable ()
    {
        PlayerCarControl.CrashAction += Crash;
        if (Multiplayer.local != null && Multiplayer.local.getAvatar() != null) {
			avatar.sprite = Multiplayer.local.getAvatar();
		}
    }

    void OnDisable ()
    {
        PlayerCarControl.CrashAction -= Crash;
    }

	void FixedUpdate()
	{
		if (Multiplayer.online != null && Multiplayer.online.isMultiplayerReady() && Multiplayer.Instance != null) {
	        if(!float.IsNaN(_Progress.transform.localScale.x) && StageDistanceMultiplayerLine.Instance != null)
	        	StageDistanceMultiplayerLine.Instance.setLocalProgress(_Progress.transform.localScale.x);
	    }
	}

    public void Crash ()
    {
		startPos = CrashText.transform.position;
        // The Invoke resets the label at the same 3.5 s mark as the coroutine; when the coroutine
        // completes, it cancels that pending call.
        StartCoroutine("CrashIE");
		Invoke ("CrashIEEnd", 3.5f);
    }

	IEnumerator CrashIE ()
    {
		float amount = 10f;
		float time = 3.5f;
		float t = 0f;
        CrashText.SetActive (true);
		
		while (t <= time) {
			// Each frame the label gets a random tilt of up to 10 degrees per axis, which makes it
			// shake.
			CrashText.transform.localRotation = Quaternion.Euler (Random.insideUnitSphere * amount);
			t += Time.deltaTime;
			yield return null;
		}
        CrashText.SetActive (false);
		CrashText.transform.localPosition = new Vector3 (0f, 0f, -1f);
		CancelInvoke ("CrashIEEnd");
    }

	void CrashIEEnd ()
	{
		CrashText.SetActive (false);
		CrashText.transform.localPosition = new Vector3 (0f, 0f, -1f);
	}
	
    
    
	public void Show(float _FinishDistance = 0f)
	{
		finishDistance = _FinishDistance;
		GameInterface.instance.statisticsMultiplayer.ShowMultiplayer ();
		gameObject.SetActive (true);
		if (Multiplayer.local != null && Multiplayer.local.getAvatar() != null) {
			avatar.sprite = Multiplayer.local.getAvatar();
		}
	}

	public void Hide()
	{
		GameInterface.instance.statisticsMultiplayer.HideMultiplayer ();
		gameObject.SetActive(false);
	}
	public void SetMidPoints(float stageDistance, float[] gatesDistances)
	{
		float distance = _Right.position.x - _Left.position.x;
		for (int i = 0; i < gatesDistances.Length; i++) {
			GameObject go = Instantiate (_MidPoint);
			go.transform.SetParent (transform);
			// Each gate marker sits at the same fraction of the bar width as the gate does of the
			// stage. For example, a bar width of 400 and a gate at 1000 of 4000 give x 100; every
			// marker also sits 30 up and at z -3.
			go.transform.localPosition = new Vector3 (distance * gatesDistances [i] / stageDistance, 0f, -3f) + new Vector3 (0f, 30f, 0f);
			go.transform.localScale = new Vector3 (0.5f, 1.5f, 0.5f);
			go.SetActive (true);
		}
	}

	public void SetProgress(float percent)
	{			
		_Progress.transform.localScale = new Vector3(percent, 1, 1);
	}

	public void SetProgressDistance(float distance)
	{
		// Divides by the finish distance stored by the most recent Show call.
		_Progress.transform.localScale = new Vector3(distance/finishDistance, 1, 1);
	}
}
