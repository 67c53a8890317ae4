/*
 * Turns device tilt into a steering value, currentInput, in the range -1 to 1. It uses the
 * gyroscope's gravity vector when present and otherwise a low-pass filtered accelerometer.
 * Instance creates the component lazily, Init detects the sensors and sets the filter factor, then
 * StartGyro launches the matching coroutine. The gyro coroutine hands over to the accelerometer
 * coroutine when gravity reads zero or unchanged too often. StopGyro stops all coroutines and
 * turns the gyroscope off.
 */
using System.Collections;
using UnityEngine;

public class GyroControl : MonoBehaviour {
	/// <summary>
	/// accelerometer values are filtered with simple time-based lowpass filter, so that high frequency noise is eliminated.
	/// you can select here how "smooth" it'll be (in seconds)
	/// </summary>
	private readonly float accelerometerUpdateInterval = 1f/60f;
	/// <summary>
	/// The low pass kernel width in seconds.
	/// </summary>
	private float lowPassKernelWidthInSeconds = 0.1f;
	/// <summary>
	/// Init replaces this value with (1/60) / 0.1 ≈ 0.167, so each frame the filtered value moves
	/// about one sixth of the way toward the new reading.
	/// </summary>
	private float lowPassFilterFactor = 1;

	private Gyroscope gyro; 
    private bool logState = true;
 
    /// <summary>
    /// the device supports gyroscope
    /// </summary>
    private bool deviceHasGyro;

 	private bool deviceHasAccel;

	/// <summary>
	/// The tilt at which input saturates. A rawX of 0.225 gives 0.5, and 0.45 or more gives 1.
	/// </summary>
	public float xLimit = 0.45f;
 	private Vector3 filteredAccelValue;

	public float currentInput;
	public float rawX;


	private static GyroControl instance = null;
	public static GyroControl Instance{
		get{
			if (instance == null)
			{
				Create();
			}
			
			return instance;
		}
	}
	
	private static void Create()
	{
		instance = CreationHelper.SpawnScriptInstance<GyroControl>(null);
		instance.Init();
		instance.StartGyro();
	}
    public void Init()
    {
		// The assignment inside the condition stores the support flag and tests it in one step.
		// deviceHasAccel is checked only when there is no gyroscope, so on gyro devices it stays
		// false until the gyro coroutine's fallback sets it.
		if (deviceHasGyro = SystemInfo.supportsGyroscope) {
			gyro = Input.gyro; 
			gyro.updateInterval = accelerometerUpdateInterval;
			gyro.enabled = true;
			lowPassFilterFactor = accelerometerUpdateInterval /
				lowPassKernelWidthInSeconds;
			if (logState) {
			}
		} else if (deviceHasAccel = SystemInfo.supportsAccelerometer) {
			lowPassFilterFactor = accelerometerUpdateInterval /
				lowPassKernelWidthInSeconds;
		}
    }
    public void StartGyro()
    {
		if (deviceHasGyro) {
			RestartCoroutine("GetGyroState");
		} else if (deviceHasAccel) {
			RestartCoroutine("GetAccelState");
		}
    }
 
    public void StopGyro()
    {
        StopAllCoroutines();
        if (deviceHasGyro)
            gyro.enabled = false;
    }
 
    private IEnumerator GetGyroState() {
        gyro.enabled = true;
		// Five frames are allowed where gravity is zero or equals the first reading. The counter
		// never resets, so those frames need not be consecutive.
		int counter = 5;
        yield return null;
        Vector3 initGravity = gyro.gravity;
        Vector3 currGravity = initGravity;
        while (true) {
            currGravity = gyro.gravity;
				
			// Vector3.Equals compares the components exactly, so any change at all counts as a
			// fresh reading.
			if(currGravity.Equals(Vector3.zero) || currGravity.Equals(initGravity)){
					counter --;

			}
			
			//Workaround for Htcs
			if(counter <= 0){
				// Once the counter runs out, the gyroscope is marked absent. If an accelerometer
				// exists the loop breaks, and if not it keeps reading gyro gravity every frame.
				deviceHasGyro = false;
				if(deviceHasAccel = SystemInfo.supportsAccelerometer){
					break;
				}
				
			}
			rawX = currGravity.x;
			currentInput = Mathf.Clamp(rawX, -xLimit, xLimit) / xLimit;
			
			yield return null;

		}
		lowPassFilterFactor = accelerometerUpdateInterval /
			lowPassKernelWidthInSeconds;
        // Control reaches here only through the break above, which passes input handling to the
        // accelerometer loop.
        RestartCoroutine("GetAccelState");
    }
 
    private IEnumerator GetAccelState()
    {
		// The filter starts from the current reading, so the output does not ramp up from zero on
		// the first frames.
		float filteredAccelValue = Input.acceleration.x ;
		yield return null;
		while(true){

			rawX = Input.acceleration.x;
			
			// With a factor of about 0.167, a sudden jump from 0 to 0.3 shows as 0.05 after one
			// frame.
			filteredAccelValue = Mathf.Lerp(filteredAccelValue, rawX, 
				lowPassFilterFactor);
			currentInput = Mathf.Clamp(filteredAccelValue, -xLimit, xLimit) / xLimit;
				
			yield return null;

		}
    }

    /// <summary>
    /// Stopping by name before starting keeps just one copy of the named coroutine running when
    /// StartGyro is called more than once.
    /// </summary>
    private void RestartCoroutine(string funcName)
    {
        StopCoroutine(funcName);
        StartCoroutine(funcName);
    }
}
