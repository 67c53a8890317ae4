/*
 * A component with no members. AddComponentMenu lists it under Utilities in the Add Component
 * menu.
 */
using UnityEngine;

[AddComponentMenu("Utilities/HUDFPS")]
public class HUDFPS : MonoBehaviour
{
}
