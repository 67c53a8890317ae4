using UnityEngine;

public class TextMeshBounds : MonoBehaviour
{
	//We need a reference to the gameObject
    public TextMesh text;
	
	void Update ()
	{
		 //This example uses scale to adjust it's rectangles. You can use other methods if you know how and want to.
		Vector3 newScale = transform.localScale;
		newScale.x = GetWidth(text);
		transform.localScale = newScale;
	}
	
	public static float GetWidth(TextMesh mesh) {
	  float width = 0.00f;
	  foreach(char symbol in mesh.text) {
		CharacterInfo info;
		if( mesh.font.GetCharacterInfo(symbol, out info, mesh.fontSize, mesh.fontStyle) ) {
		  width += info.advance;
		}
	  }
	  return width*mesh.characterSize*0.01f;
	}
}
