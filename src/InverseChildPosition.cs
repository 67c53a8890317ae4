using UnityEngine;

public class InverseChildPosition : MonoBehaviour
{
    [SerializeField] Transform targetChild;
    Vector3 lastPos;

	// Use this for initialization
	void Start ()
    {
        lastPos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
        targetChild.position = targetChild.position + lastPos - transform.position;
        lastPos = transform.position;
	}
}
