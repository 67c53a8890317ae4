/*
 * Drives the gates along a distance-based track. Init stores the finish distance and the sorted
 * gate distances with parallel bonus values, and resets the counters. OnDistanceTravelled is then
 * called with the distance covered. It spawns each gate once the car is within 500 of it, ends the
 * game at the finish, and adds a gate's time bonus when the car passes it. Gates come from
 * GameController's free pool and in-use queue, so they are recycled in FIFO order.
 */
using UnityEngine;

public class TimeGateController : MonoBehaviour
{
	bool finishGateSpawned;
	
	public float _FinishDistance;
	private int timeGateIndex;
	private int timeGateToSpawnIndex;
	/// <summary>
	/// Must be sorted ascending, and _TimeGateBonuses must be at least as long, because both are
	/// read with the same index.
	/// </summary>
	private float[] _TimeGatesDistances;
	private float[] _TimeGateBonuses;

	public void Init(float finishDistance, float[] timeGatesDistances, float[] timeGateBonuses)
	{
		finishGateSpawned = false;
		_FinishDistance = finishDistance;
		_TimeGatesDistances = timeGatesDistances;
		_TimeGateBonuses = timeGateBonuses;
		timeGateIndex = 0;
		timeGateToSpawnIndex = 0;
	}

	public void OnDistanceTravelled(float distance)
	{
		//Spawn finish on dist = _FinishDistance - 500...
		if (!finishGateSpawned)
		{
			// Example: with a finish at 3000, the finish gate spawns on the first call where
			// distance reaches 2500.
			if (distance + 500 >= _FinishDistance)
			{
				SpawnGate(_FinishDistance, GameController.instance.TimeGate, true);
				finishGateSpawned = true;
			}
		}
		else
		{
			//Test if we reached the final gate
			if (distance >= _FinishDistance)
			{
				// Once the finish gate exists, every call with distance at or past the finish
				// calls FinishGame.
				GameController.instance.FinishGame();
			}
		}

		//Spawn time gates when we are less than 500m away...
		if (timeGateToSpawnIndex < _TimeGatesDistances.Length && distance + 500 > _TimeGatesDistances[timeGateToSpawnIndex])
		{
			// At most one time gate spawns per call, so gates closer together than the distance
			// covered in one step spawn on later calls.
			SpawnGate(_TimeGatesDistances[timeGateToSpawnIndex], GameController.instance.TimeGate, false);
			timeGateToSpawnIndex++;
		}

		//Testing if we cross any time gate...
		if (timeGateIndex < _TimeGatesDistances.Length && distance >= _TimeGatesDistances[timeGateIndex])
		{
			//Insert on pool to be deleted later...
			GameController.instance.timeGatesPool.Enqueue(GameController.instance.timeGatesPoolInUse.Dequeue());

			// Dequeueing the oldest in-use gate assumes gates are crossed in the order they were
			// spawned. The shown bonus is truncated, so 7.8 displays as "7".
			GameController.instance.gameTime += _TimeGateBonuses[timeGateIndex];

			GameInterface.instance.ShowFloatingTextTimer(((int)(_TimeGateBonuses[timeGateIndex])).ToString());

			timeGateIndex++;
		}
	}

	private void SpawnGate(float distance, GameObject gatePrefab, bool finish)
	{
		var carStartPosition = new Vector3(GameController.instance.StartPlayerCarPosition, 0, 0);

		// Gates sit on the x axis at the car's start x plus the distance scaled by Global.meter.
		var position = carStartPosition + (Vector3.right * distance * Global.meter);

		GameObject gate;
		if (GameController.instance.timeGatesPool.Count == 0)
		{
			gate = Instantiate(gatePrefab, position, Quaternion.identity);
			GameController.instance.timeGatesPoolInUse.Enqueue(gate);
		}
		else
		{
			gate = GameController.instance.timeGatesPool.Dequeue();
			gate.transform.position = position;
			GameController.instance.timeGatesPoolInUse.Enqueue(gate);
		}

		if (finish)
		{ 
			// The finish gate is turned 180 degrees about Y and its child "Plane" is switched on.
			// Time gates reset the rotation, because pooled gates may have been used as a finish
			// gate before.
			gate.transform.eulerAngles = new Vector3(0, 180, 0);
			gate.transform.Find("Plane").gameObject.SetActive(true);
		}
		else
			gate.transform.eulerAngles = new Vector3(0, 0, 0);
	}
}
