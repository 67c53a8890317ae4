/*
 * Animates a sweep on the sprite's material: _Fill rises from 0 to 1 at _Speed per second, then
 * _MinX rises to 1 and both reset, so one cycle lasts 2/_Speed seconds.
 */
using UnityEngine;

public class EkgSpike : MonoBehaviour {

	[SerializeField]
	private float _Speed = 1f;

	private float fillRatio;
	private float minX;
	private Material material;

	void Start () {
		material = GetComponent<SpriteRenderer>().material;
	}
	
	void Update () {

		fillRatio += Time.deltaTime * _Speed;

		if(fillRatio >= 1){

			minX += Time.deltaTime * _Speed;
		
			if( minX >= 1){
				minX = 0;
				fillRatio = 0;
			}
		}

		material.SetFloat("_Fill", fillRatio );
		material.SetFloat("_MinX", minX );

	}
}
