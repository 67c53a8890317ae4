using UnityEngine;

public class SetXPos : MonoBehaviour {

    [SerializeField]
    Transform posToChange;
    // Update is called once per frame
    void Update()
    {
        // Copies only X from this object; the target keeps its own Y and Z.
        Vector3 newPos = posToChange.position;
        newPos.x = transform.position.x;
        posToChange.position = newPos;
    }
}
