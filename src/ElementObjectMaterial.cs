/*
 * Holds shader, texture, color, specular and tiling values for an element material; defaults are
 * white, no specular, 1x1 tiling.
 */
using UnityEngine;using System.Collections;

public class ElementObjectMaterial 
{
	public string nameOfShader;
	public string nameOfMainTex;
	public Color color;
	public float specular;
	public float mainTileX, mainTileY;
	
	public ElementObjectMaterial() : base()
	{
		nameOfMainTex = string.Empty;
		color = Color.white;
		specular = 0.0f;
		mainTileX = 1.0f;
		mainTileY = 1.0f;
	}
}
