/*
 * Empty marker attribute; as a PropertyAttribute it tags serialized fields.
 */
using UnityEngine;

public class AdvertiserOptInAttribute : PropertyAttribute { }
