/*
 * After the first frame ends, this tints the mesh's material a random hue and saturation at
 * brightness 0.3 to 1.
 */
using System.Collections;
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer _Mesh;

    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        _Mesh.material.color = Random.ColorHSV(0f, 1f, 0f, 1f, 0.3f, 1f);
    }
}
