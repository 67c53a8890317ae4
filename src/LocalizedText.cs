/*
 * One serialized string entry: lookup id, text and size multiplier.
 */
using UnityEngine;

[System.Serializable]
public class LocalizedText
{
	public string id;
	public string text;
    public float size_mod = 1f;
}
