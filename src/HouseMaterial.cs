/*
 * Describes a house material that can be bought: its scroll item, unlock level, creation time,
 * textures with tiling, color, experience and price.
 */
using UnityEngine;

public class HouseMaterial 
{
	public GameObject refToScrollItem;
	public bool purchased;

	public int XML_ID;
	public string category;
	public int id;
	public string nameOfMat;
	public int unlockAfterLvl;
	public int numOfSecForCreation;
	public string nameOfMainTex;
	public string nameOfAOTex;
	/// <summary>
	/// Tiling starts at 1 on both axes, so a texture is neither repeated nor shrunk until data sets
	/// other values.
	/// </summary>
	public float mainTileX = 1.0f, mainTileY = 1.0f, aoTileX = 1.0f, aoTileY = 1.0f;
	public float specular;
	public string tumbSpriteName;
	public Color mainColor;
	public int exp;
	public int price;

	public HouseMaterial ()
	{
	}

	/// <summary>
	/// Copies all nineteen fields one by one; reference fields such as refToScrollItem then point
	/// at the same objects as in mat.
	/// </summary>
	public void SetValues(HouseMaterial mat)
	{
		refToScrollItem = mat.refToScrollItem;
		purchased = mat.purchased;
		XML_ID = mat.XML_ID;
		category = mat.category;
		id = mat.id;
		nameOfMat = mat.nameOfMat;
		unlockAfterLvl = mat.unlockAfterLvl;
		numOfSecForCreation = mat.numOfSecForCreation;
		nameOfMainTex = mat.nameOfMainTex;
		nameOfAOTex = mat.nameOfAOTex;
		mainTileX = mat.mainTileX;
		mainTileY = mat.mainTileY;
		aoTileX = mat.aoTileX;
		aoTileY = mat.aoTileY;
		specular = mat.specular;
		tumbSpriteName = mat.tumbSpriteName;
		mainColor = mat.mainColor;
		exp = mat.exp;
		price = mat.price;
	}
}
