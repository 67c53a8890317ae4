/*
 * Drives a random, continuous bend of the curved-world shader by writing `CurvedWorldBend.Amount`.
 * `StartCurving` loads the weights and ranges from data row 0, then runs one `Curving` loop. That
 * loop waits, picks a horizontal and a vertical target with weighted odds, tweens toward them
 * through `Bending`, pauses, and repeats. `ResetBend` stops the loop and flattens the world.
 * `_BendingVector` is shared: `SetBend` writes it and `Bending` reads it.
 */
using UnityEngine;
using System.Collections;
using VacuumShaders.CurvedWorld;

public class CurveWorldManager : MonoBehaviour {

	public static CurveWorldManager Instance
	{
		get { return _Instance; }
	}

	private static CurveWorldManager _Instance;

	private enum BendType
	{
		RightLeft = 0,
		UpDown = 1
	}

	private Vector3 _BendingVector = Vector3.zero;

	float left_chance;
	float right_chance;
	float straight_chance;
	float up_chance;
	float down_chance; 
	float flat_chance; 
	float higher_flat_chance; 
	float module_change_chance; 
	float init_time_min;
	float init_time_max;
	float min_up_angle;
	float max_up_angle;
	float min_down_angle;
	float max_down_angle;
	float min_right_angle;
	float max_right_angle;
	float min_left_angle;
	float max_left_angle;
	float min_time_next;
	float max_time_next;

	private float _CurveSpeedFactor;

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		// The first instance to wake claims the static reference and survives scene loads; later
		// instances leave the reference unchanged.
		if (_Instance == null)
		{
			_Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start () {
	}

	void SetValues(int ID)
	{

		left_chance		= InGameTSVManager.instance.WorldLeftChance(ID);
		right_chance = InGameTSVManager.instance.WorldRightChance(ID);
		straight_chance	 = InGameTSVManager.instance.WorldStraightChance(ID);
		up_chance		 = InGameTSVManager.instance.WorldUpChance(ID);
		down_chance = InGameTSVManager.instance.WorldDownChance(ID);
		flat_chance = InGameTSVManager.instance.WorldFlatChance(ID);
		init_time_min	= InGameTSVManager.instance.WorldInitTimeRange(ID,0);
		init_time_max = InGameTSVManager.instance.WorldInitTimeRange(ID,1);
		min_up_angle = InGameTSVManager.instance.WorldUpAngleRange(ID,0);
		max_up_angle = InGameTSVManager.instance.WorldUpAngleRange(ID,1);
		min_down_angle = InGameTSVManager.instance.WorldDownAngleRange(ID,0);
		max_down_angle = InGameTSVManager.instance.WorldDownAngleRange(ID,1);
		min_right_angle = InGameTSVManager.instance.WorldRightAngleRange(ID,0);
		max_right_angle = InGameTSVManager.instance.WorldRightAngleRange(ID,1);
		min_left_angle = InGameTSVManager.instance.WorldLeftAngleRange(ID,0);
		max_left_angle = InGameTSVManager.instance.WorldLeftAngleRange(ID,1);
		min_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 0);
		max_time_next = InGameTSVManager.instance.WorldNextTimeRange(ID, 1);
		_CurveSpeedFactor	= InGameTSVManager.instance.BendMod(ID);
	}

	public void StartCurving()
	{
		// `StopAllCoroutines` runs before the new loop starts so repeated calls never leave two
		// loops fighting over the bend.
		SetValues(0);
		StopAllCoroutines();

		StartCoroutine(Curving());
	}

	public void SetPivotPoint(Transform trans)
	{
		CurvedWorldBend.Pivot = trans;
	}


	public void ResetBend()
	{
		StopAllCoroutines();
		CurvedWorldBend.Amount = Vector3.zero;
	}
	
	IEnumerator Curving()
	{
		// The first bend waits a random delay between the two init bounds; later bends use the
		// next-time range instead.
		yield return new WaitForSeconds(Random.Range(init_time_min, init_time_max));

		while (true)
		{
			// Argument order fixes the index that `SetBend` receives: 0 is right/up, 1 is
			// straight/flat, 2 is left/down.
			RandomBendDirection (BendType.RightLeft, right_chance, straight_chance, left_chance);

			RandomBendDirection(BendType.UpDown, up_chance, flat_chance, down_chance);

			// Yielding on the nested coroutine makes the pause below start only after the tween
			// has finished.
			yield return StartCoroutine(Bending());


			yield return new WaitForSeconds(Random.Range(min_time_next, max_time_next));
		}
	}

	void RandomBendDirection(BendType type, params float[] values)
	{		
		// Weighted pick: the random value is scaled to the weight total and matched to the first
		// bucket whose running sum exceeds it. For weights 2,1,1 the total is 4; a value of 0.6
		// gives 2.4, which passes 2 and falls under 3, so index 1 is chosen. If no bucket matches
		// (all weights zero, or the value is exactly 1), that axis keeps its previous target.
		float comparer = Random.value;
		float totalSum = 0;
		float currentSum = 0;
		
		//Adding them up
		foreach(float value in values)
		{
			totalSum += value;
		}

		comparer *=totalSum;
		
		for (int i =0 ; i < values.Length; i++)
		{			
			currentSum +=values[i];
			
			if (comparer < currentSum)
			{
				SetBend(type, i);
				break;
			}
		}
	}
	
	void SetBend(BendType type, int bendDirection)
	{
		float bend = 0;

		if (type == BendType.RightLeft)
		{
			if (bendDirection == 0)
			{
				//Right-Chance
				bend = Random.Range(min_right_angle, max_right_angle);
			}
			else if (bendDirection == 1)
			{
				//Straight
				bend = 0;
			}
			else if (bendDirection == 2)
			{
				//Left-Chance
				bend = Random.Range(min_left_angle, max_left_angle);
			}
			
			// Only x is written here, so the vertical target from the other call survives; z is
			// never set.
			_BendingVector.x = bend;


		}


		else if (type == BendType.UpDown)
		{
			
			if (bendDirection == 0)
			{
				//Up-Chance
				bend = Random.Range(min_up_angle, max_up_angle);
			}
			else if (bendDirection == 1)
			{
				//Flat
				bend = 0;
			}
			else if (bendDirection == 2)
			{
				//Down-Chance
				bend = Random.Range(min_down_angle, max_down_angle);
			}
			
			_BendingVector.y = bend;




		}
	}

	IEnumerator Bending()
	{
		// `duration` is in scaled units: `elapsed` grows by deltaTime times the speed factor, so a
		// factor of 4 finishes in 5 seconds. A factor of 0 never advances, and `Curving` then
		// waits forever.
		float duration = 20;
		float elapsed=0;
		// The tween starts from whatever bend is current, so new targets blend smoothly from the
		// last one rather than from zero.
		Vector3 start = CurvedWorldBend.Amount;
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime * _CurveSpeedFactor;
			CurvedWorldBend.Amount = Vector3.Lerp(start, _BendingVector, elapsed / duration);
			yield return null;
		}
		}

	}
