/*
 * Singleton on the interface camera that sends several touches at once to Multitouchable colliders
 * on this object's layer. Each frame it makes three passes. First, it raycasts each touch and
 * calls OnTouchDown on a newly hit object, keeping its fingerId. Second, it releases any pressed
 * object that no current touch's ray hits by name. Third, for moved touches, it drags the object,
 * or releases it when the ray leaves the layer and canMoveOutside is false. Objects are told apart
 * by GameObject name, so two objects with one name act as one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiTouchManager : MonoBehaviour
{
	public static MultiTouchManager instance;
	
	[System.NonSerialized]
	public Camera interfaceCamera;
	
	[System.NonSerialized]
	public Vector3 leftTop;
	[System.NonSerialized]
	public Vector3 rightBottom;
	[System.NonSerialized]
	public Vector3 center;
	
	private Ray ray;
	private RaycastHit hit; 
	
	private ArrayList pressedObjectList = new ArrayList ();   
	
	void Awake ()
	{
		instance = this;
		interfaceCamera = GetComponent<Camera>();
		
		// World points at screen pixels (0,0) and (Screen.width, Screen.height), with their
		// midpoint in center.
		leftTop = interfaceCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		rightBottom = interfaceCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		center = new Vector3((rightBottom.x+leftTop.x) /2, (rightBottom.y+leftTop.y)/2, 0);
	}
	
	void OnDestroy ()
	{
		instance = null;
		Destroy (gameObject.GetComponent<Rigidbody> ());
		Destroy (gameObject.GetComponent<Collider> ());
		Destroy (gameObject);
		Destroy (this);
	}
	
	void Update ()
	{
		for (int i = 0; i < Input.touches.Length; i++)
		{
			ray = interfaceCamera.ScreenPointToRay (Input.touches[i].position);
			// Rays are 300 units long and hit only colliders on this object's own layer.
			if (Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer))
			{
				bool add = true;
				for (int j = 0; j < pressedObjectList.Count; j++)  
				{
					if (((MultiTouch)pressedObjectList[j]).touchObject.name == hit.transform.gameObject.name)
					{
						add = false;
					}
				}
				if (add) 
				{
					Multitouchable newObject = hit.collider.gameObject.GetComponent<Multitouchable>();
					if (newObject != null)
					{
						// Only objects carrying a Multitouchable are pressed and tracked.
						newObject.OnTouchDown(Input.touches[i].position);
						pressedObjectList.Add(new MultiTouch(Input.touches[i].fingerId, newObject));
					}
				}
			}
		}
		
		for (int i = 0; i < pressedObjectList.Count; i++)
		{
			string touchedName = ((MultiTouch)pressedObjectList[i]).touchObject.name;
			bool exist = false;
			for (int j = 0; j < Input.touches.Length; j++)
			{
				ray = interfaceCamera.ScreenPointToRay (Input.touches [j].position);
				if (Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer))
				{
					if (touchedName.Equals (hit.transform.gameObject.name))
					{
						exist = true;
						break;
					}
				}
			}
			if (!exist)
			{
				((MultiTouch)pressedObjectList[i]).touchObject.OnTouchUp();
				pressedObjectList.Remove(pressedObjectList[i]);
				// Stepping i back after a removal keeps the next entry from being skipped.
				i--;
			}
		}
		
		for (int i = 0; i < pressedObjectList.Count; i++)  
		{
			MultiTouch multiTouch = (MultiTouch)pressedObjectList[i];
			for (int j = 0; j < Input.touchCount; j++)
		    {
				// Touches are paired with pressed objects by fingerId. The break stops at the
				// first match, moved or not.
				if (Input.touches[j].fingerId == multiTouch.fingerId)
				{
			    	if (Input.touches[j].phase == TouchPhase.Moved) 
					{
						ray = interfaceCamera.ScreenPointToRay (Input.touches[j].position);
						// Any collider on the layer counts as still inside, not only the pressed
						// one.
						if (!Physics.Raycast (ray, out hit, 300, 1 << gameObject.layer)
						    && !multiTouch.touchObject.canMoveOutside) 
						{
							multiTouch.touchObject.OnTouchUp();
							pressedObjectList.Remove(multiTouch);
							i--;
						}
						else 
						{
							multiTouch.touchObject.OnTouchDrag(Input.touches[j].position);
						}
					}
					break;
			    }
			}
		} 
	}  
	
	/// <summary>
	/// Links a finger id to the object it pressed, so moves of that finger reach that object.
	/// </summary>
	class MultiTouch
	{
		public int fingerId;
		public Multitouchable touchObject;
		
		public MultiTouch(int id, Multitouchable obj)
		{
			fingerId = id;
			touchObject = obj;
		}
	}
}
