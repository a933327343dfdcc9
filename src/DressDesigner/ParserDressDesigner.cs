/*
 * Fills the GlobalVariables designer lists from XML, saves and rebuilds designs, and turns the
 * worn dress into clothes orders. ParseXMLSDressDesigner has to run first, because XmlToPattern,
 * GetCurrentDesign and Pattern.StartPattern all look entries up in the lists it fills. A design is
 * stored as ids: SaveCurrentDesign writes each worn part and accessory through PatternToXml, and
 * GetCurrentDesign resolves those ids through XmlToPattern and builds a new Dress. Both paths keep
 * GlobalVariables.listSaveItem and SavedItems.xml matching each other. TextureScale resizes a
 * texture in place with bilinear blending.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using DressDesigner;

/// <summary>
/// The Dress Designer's part of Parser: its data (Resources/DressDesigner/DressDesigner.xml), the
/// saved designs (DressDesignerProject/Resources/SAVED_DESIGNS under dataPath, and PlayerPrefs
/// "Design_&lt;id&gt;" for the standard clothes' negative ids) and the orders made from them.
/// </summary>
public static partial class Parser
{
	/// <summary>
	/// LazyLoadMenuLoad builds its thumbnail paths on this same folder, so the two have to change
	/// together.
	/// </summary>
	static string PathOfSavedDesigns
	{
		get { return Path.Combine(Application.dataPath, "DressDesignerProject/Resources/SAVED_DESIGNS"); }
	}

	/// <summary>
	/// Fills the designer's lists (the *WithNative ones hold the same entries until ads are
	/// added), the saved designs, and the stores and clothes orders unless the shop has read them.
	/// </summary>
	public static void ParseXMLSDressDesigner()
	{
		// Stores and orders are parsed only while listOfStores is still null, so lists that are
		// already loaded are not replaced.
		if (GlobalVariables.listOfStores == null)
			ParseStoresAndOrders();
		// The dictionary is created only when it is missing, so shaders that are already in it are
		// kept.
		if (GlobalVariables.dicOfShaders == null)
			GlobalVariables.dicOfShaders = new Dictionary<string, Shader>();
		AddShader("Depth");

		// If the TextAsset is missing, the cast yields null and reading .text throws.
		XElement xml = XElement.Parse((Resources.Load("DressDesigner/DressDesigner") as TextAsset).text);
		GlobalVariables.listOfColors = xml.Element("Colors").Elements().Select(e => ParseColor(e)).ToList();
		// The WithNative list is a separate list holding the same MaterialColor objects. Adding to
		// one list leaves the other unchanged, but editing an entry shows in both.
		GlobalVariables.listOfColorsWithNative = new List<MaterialColor>(GlobalVariables.listOfColors);
		GlobalVariables.listOfColorsForAccessories = xml.Element("ColorsForAccessories").Elements().Select(e => ParseColor(e)).ToList();
		GlobalVariables.listOfColorsForAccessoriesWithNative = new List<MaterialColor>(GlobalVariables.listOfColorsForAccessories);

		GlobalVariables.listOfDetailMaps = new List<DressMaterial>();
		foreach (XElement e in xml.Element("DetailMaps").Elements())
		{
			DressMaterial m = new DressMaterial();
			// Explicit XAttribute casts read numbers through XmlConvert, which does not depend on
			// culture. A missing attribute makes the int, bool and float casts throw.
			m.id = (int)e.Attribute("id");
			m.name = (string)e.Attribute("name");
			m.unlocked = (bool)e.Attribute("unlocked");
			m.intensity = (float)e.Attribute("intensity");
			m.detailNormalMapTile = (float)e.Attribute("tile");
			m.smoothness = (float)e.Attribute("smoothness");
			m.specularColor = ParseRGBA((string)e.Attribute("specularColor"));
			GlobalVariables.listOfDetailMaps.Add(m);
		}
		GlobalVariables.listOfDetailMapsWithNative = new List<DressMaterial>(GlobalVariables.listOfDetailMaps);

		GlobalVariables.listOfPatterns = new List<Pattern>();
		foreach (XElement e in xml.Element("Patterns").Elements())
		{
			Pattern p = new Pattern();
			p.id = (int)e.Attribute("id");
			p.name = (string)e.Attribute("name");
			p.unlocked = (bool)e.Attribute("unlocked");
			p.numOfColors = (int)e.Attribute("numOfColors");
			p.nameOfChannelMap = (string)e.Attribute("channelMap");
			// Both fields start from the XML tile. currentTile is the one that changes and gets
			// saved, while startTile keeps the parsed value.
			p.startTile = p.currentTile = (int)e.Attribute("tile");
			p.aoIntensity = (float)e.Attribute("aoIntensity");
			// startColorId is a list index, not a colour id, so it has to be below the number of
			// parsed colours.
			p.color1 = p.color2 = p.color3 = GlobalVariables.listOfColors[GlobalVariables.startColorId];
			// Every Pattern creates its own DressMaterial, so SetValues fills this pattern's copy
			// rather than sharing the list entry.
			p.detailMap.SetValues(GlobalVariables.listOfDetailMaps[GlobalVariables.startDetailMaterial]);
			GlobalVariables.listOfPatterns.Add(p);
		}
		GlobalVariables.listOfPatternsWithNative = new List<Pattern>(GlobalVariables.listOfPatterns);

		// Sleeves are parsed before tops because the loop below looks sleeves up by id.
		GlobalVariables.listOfDressLeftSleeves = ParseParts<Sleeve>(xml, "DressLeftSleeves");
		GlobalVariables.listOfDressLeftSleevesWithNative = new List<Sleeve>(GlobalVariables.listOfDressLeftSleeves);
		GlobalVariables.listOfDressRightSleeves = ParseParts<Sleeve>(xml, "DressRightSleeves");
		GlobalVariables.listOfDressRightSleevesWithNative = new List<Sleeve>(GlobalVariables.listOfDressRightSleeves);
		GlobalVariables.listOfDressTops = ParseParts<DressTop>(xml, "DressTops");
		GlobalVariables.listOfDressTopsWithNative = new List<DressTop>(GlobalVariables.listOfDressTops);
		// A top lists the ids of the sleeves that fit it on each side.
		foreach (XElement e in xml.Element("DressTops").Elements())
		{
			// Find returns the first part with a matching id. If two top elements share an id, the
			// second one's sleeve lists overwrite the first's.
			DressTop top = GlobalVariables.listOfDressTops.Find(t => t.id == (int)e.Attribute("id"));
			// A leftSleeves value of "1,3" gives two lookups and two entries. An id with no sleeve
			// adds a null entry, and an empty attribute gives an empty list.
			top.listLeftSleeves = ParseIds((string)e.Attribute("leftSleeves")).Select(id => GlobalVariables.listOfDressLeftSleeves.Find(s => s.id == id)).ToList();
			top.listRightSleeves = ParseIds((string)e.Attribute("rightSleeves")).Select(id => GlobalVariables.listOfDressRightSleeves.Find(s => s.id == id)).ToList();
			// The WithNative lists are copies made after the lists are filled, so they start with
			// the same sleeves.
			top.listLeftSleevesWithNative = new List<Sleeve>(top.listLeftSleeves);
			top.listRightSleevesWithNative = new List<Sleeve>(top.listRightSleeves);
		}
		GlobalVariables.listOfDressBottoms = ParseParts<DressBottom>(xml, "DressBottoms");
		GlobalVariables.listOfDressBottomsWithNative = new List<DressBottom>(GlobalVariables.listOfDressBottoms);
		GlobalVariables.listOfDressBelts = ParseParts<Belt>(xml, "DressBelts");
		GlobalVariables.listOfDressBeltsWithNative = new List<Belt>(GlobalVariables.listOfDressBelts);
		GlobalVariables.listOfRibbons = ParseParts<Ribbon>(xml, "Ribbons");
		GlobalVariables.listOfRibbonsWithNative = new List<Ribbon>(GlobalVariables.listOfRibbons);
		GlobalVariables.listOfRhinestones = ParseParts<Rhinestone>(xml, "Rhinestones");
		GlobalVariables.listOfRhinestonesWithNative = new List<Rhinestone>(GlobalVariables.listOfRhinestones);

		// The list is rebuilt on every parse. When SavedItems.xml is absent, it stays empty.
		GlobalVariables.listSaveItem = new List<SaveItem>();
		string pathOfList = Path.Combine(PathOfSavedDesigns, "SavedItems.xml");
		if (File.Exists(pathOfList))
		{
			foreach (XElement e in XElement.Load(pathOfList).Elements())
			{
				SaveItem s = new SaveItem();
				// Only indexName is kept from each Item element, which matches what
				// UpadateSavedItems writes.
				s.indexName = (int)e.Attribute("indexName");
				GlobalVariables.listSaveItem.Add(s);
			}
		}
	}

	static MaterialColor ParseColor(XElement e)
	{
		MaterialColor c = new MaterialColor();
		c.id = (int)e.Attribute("id");
		c.name = (string)e.Attribute("name");
		c.unlocked = (bool)e.Attribute("unlocked");
		c.color = ParseRGBA((string)e.Attribute("color"));
		return c;
	}

	/// <summary>
	/// Expects four comma-separated floats. For example, "1,0.5,0,1" gives Color(1, 0.5, 0, 1).
	/// Fewer than four values throws, and any beyond four are ignored.
	/// </summary>
	static Color ParseRGBA(string s)
	{
		// The invariant culture keeps the decimal point fixed, so commas only separate values.
		float[] v = s.Split(',').Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
		return new Color(v[0], v[1], v[2], v[3]);
	}

	static List<int> ParseIds(string s)
	{
		// A null or empty string gives an empty list. "2,5" gives [2, 5], and int.Parse also
		// accepts spaces around each number.
		return string.IsNullOrEmpty(s) ? new List<int>() : s.Split(',').Select(i => int.Parse(i)).ToList();
	}

	/// <summary>
	/// A part's model is its mesh (Resources/DressDesigner/&lt;type&gt;/&lt;name&gt;) on an inactive
	/// holder; it starts with its own material and the start look, baked when it is first worn.
	/// </summary>
	static List<T> ParseParts<T>(XElement xml, string typeOfPart) where T : DressParts, new()
	{
		List<T> list = new List<T>();
		foreach (XElement e in xml.Element(typeOfPart).Elements())
		{
			// Creating T through the new() constraint lets one loop build every kind of part.
			T part = new T();
			part.id = (int)e.Attribute("id");
			part.name = (string)e.Attribute("name");
			part.unlocked = (bool)e.Attribute("unlocked");
			part.typeOfPart = typeOfPart;
			// Ribbons and rhinestones are the only parts marked as not dress parts.
			part.isDressPart = !(part is Ribbon || part is Rhinestone);
			// The holder GameObject is created in the scene during parsing and named after the
			// part.
			part.refToThumbModel = new GameObject(part.name);
			// A part named "Short" under DressTops loads the mesh at
			// "DressDesigner/DressTops/Short". If no mesh is found there, the result is null.
			part.refToThumbModel.AddComponent<MeshFilter>().sharedMesh = Resources.Load("DressDesigner/" + typeOfPart + "/" + part.name, typeof(Mesh)) as Mesh;
			part.refToThumbModel.SetActive(false);
			// Tops, belts and bottoms use StandardSpecularSetup. Sleeves, ribbons and rhinestones
			// use the CullOff variant.
			string nameOfMaterial = typeOfPart == "DressTops" || typeOfPart == "DressBelts" || typeOfPart == "DressBottoms" ? "StandardSpecularSetup" : "StandardSpecularSetupCullOff";
			// new Material copies the shared material, so a change to one part's material does not
			// affect the others.
			part.refToMaterial = new Material(GlobalVariables.materials[nameOfMaterial]);
			part.refToDressMat = Pattern.StartPattern(part is Rhinestone);
			list.Add(part);
		}
		return list;
	}

	static XElement PatternToXml(Pattern p)
	{
		// Colours and the detail material are written as ids, which XmlToPattern looks up again in
		// the parsed lists.
		XElement e = new XElement("Pattern");
		e.SetAttributeValue("id", p.id);
		e.SetAttributeValue("color1", p.color1.id);
		e.SetAttributeValue("color2", p.color2.id);
		e.SetAttributeValue("color3", p.color3.id);
		e.SetAttributeValue("detail", p.detailMap.id);
		e.SetAttributeValue("tile", p.currentTile);
		return e;
	}

	/// <summary>
	/// The saved look, regenerated in full when it is set on a part.
	/// </summary>
	static Pattern XmlToPattern(XElement e, bool forRhinestone)
	{
		// Rhinestone colours come from the accessory list, so the same colour id can mean a
		// different colour here.
		List<MaterialColor> colors = forRhinestone ? GlobalVariables.listOfColorsForAccessories : GlobalVariables.listOfColors;
		Pattern p = new Pattern();
		// The saved id has to exist in listOfPatterns, which gives the base values such as the
		// channel map and the AO intensity.
		p.SetValues(GlobalVariables.listOfPatterns.Find(x => x.id == (int)e.Attribute("id")));
		// Forced after SetValues, which would otherwise restore the base pattern's colour count.
		if (forRhinestone)
			p.numOfColors = 1;
		// A colour id not found in the list leaves that colour null.
		// SetDiffusePropertiesToProcedualMat then uses color1 in place of a null color2 or color3.
		p.color1 = colors.Find(c => c.id == (int)e.Attribute("color1"));
		p.color2 = colors.Find(c => c.id == (int)e.Attribute("color2"));
		p.color3 = colors.Find(c => c.id == (int)e.Attribute("color3"));
		// The detail values are copied into p's own DressMaterial, not shared with the list entry.
		p.detailMap.SetValues(GlobalVariables.listOfDetailMaps.Find(x => x.id == (int)e.Attribute("detail")));
		p.currentTile = (int)e.Attribute("tile");
		// Every restored look shares the one PatternRGBWin procedural material.
		p.diffuseProcMat = GlobalVariables.materials["PatternRGBWin"] as ProceduralMaterial;
		// Both flags are set so that the look is rebuilt once it is set on a part.
		p.generateDiffuse = true;
		p.generateNormal = true;
		return p;
	}

	/// <summary>
	/// Writes the dress on the model as design id and adds it to the saved designs.
	/// </summary>
	public static void SaveCurrentDesign(int id)
	{
		Dress dress = GlobalVariables.dress;
		XElement xml = new XElement("Design");
		xml.SetAttributeValue("id", id);
		// The part types are checked in a fixed order, and only the parts that are worn get
		// written.
		foreach (string type in new string[] { "DressTops", "DressBottoms", "DressBelts", "DressLeftSleeves", "DressRightSleeves" })
		{
			DressParts part = dress.GetPartOfDress(type);
			if (part != null)
			{
				XElement xmlPart = new XElement("Part", PatternToXml(part.refToDressMat));
				xmlPart.SetAttributeValue("type", type);
				xmlPart.SetAttributeValue("id", part.id);
				xml.Add(xmlPart);
			}
		}
		// This needs a ScriptsHolder object that has an AccessoriesMenager.
		Transform root = GameObject.Find("ScriptsHolder").GetComponent<AccessoriesMenager>().rootOfAccessories;
		foreach (Accessories acc in dress.lisOfAccessories)
		{
			// The position is stored relative to rootOfAccessories, and GetCurrentDesign converts
			// it back with TransformPoint. With an unrotated, unscaled root at (1,0,0), a world
			// point (2,1,0) is saved as "1,1,0".
			Vector3 position = root.InverseTransformPoint(acc.refToModel.transform.position);
			XElement xmlAcc = new XElement("Accessory", PatternToXml(acc.refToDressMat));
			xmlAcc.SetAttributeValue("type", acc.isRhinestone ? "Rhinestones" : "Ribbons");
			xmlAcc.SetAttributeValue("id", acc.id);
			// Invariant formatting keeps each value like "0.5", so the comma split on reading
			// gives exactly three numbers.
			xmlAcc.SetAttributeValue("position", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", position.x, position.y, position.z));
			xml.Add(xmlAcc);
		}

		// Negative ids go to PlayerPrefs, so id -3 uses the key "Design_-3". Zero and positive ids
		// go to the file Design_<id>.xml.
		if (id < 0)
		{
			PlayerPrefs.SetString("Design_" + id, xml.ToString());
		}
		else
		{
			Directory.CreateDirectory(PathOfSavedDesigns);
			xml.Save(Path.Combine(PathOfSavedDesigns, "Design_" + id + ".xml"));
		}
		// Saving an id that already exists overwrites that design without adding a second entry.
		if (!GlobalVariables.listSaveItem.Exists(s => s.indexName == id))
		{
			SaveItem item = new SaveItem();
			item.indexName = id;
			GlobalVariables.listSaveItem.Add(item);
		}
		// The list file is rewritten after every save.
		UpadateSavedItems();
	}

	public static void UpadateSavedItems()
	{
		// The whole file is rebuilt from listSaveItem, so removing an item from the list also
		// drops it from the file.
		XElement xml = new XElement("SavedItems");
		foreach (SaveItem s in GlobalVariables.listSaveItem)
		{
			XElement e = new XElement("Item");
			e.SetAttributeValue("indexName", s.indexName);
			xml.Add(e);
		}
		Directory.CreateDirectory(PathOfSavedDesigns);
		xml.Save(Path.Combine(PathOfSavedDesigns, "SavedItems.xml"));
	}

	/// <summary>
	/// Puts saved design s on the model as a new dress.
	/// </summary>
	public static void GetCurrentDesign(SaveItem s)
	{
		// The choice between PlayerPrefs and a file follows the same sign rule that
		// SaveCurrentDesign uses.
		XElement xml = XElement.Parse(s.indexName < 0 ? PlayerPrefs.GetString("Design_" + s.indexName) : File.ReadAllText(Path.Combine(PathOfSavedDesigns, "Design_" + s.indexName + ".xml")));
		Dress dress = new Dress();
		// The new dress is made global before any part is set on it.
		GlobalVariables.dress = dress;
		Dictionary<string, DressParts> parts = new Dictionary<string, DressParts>();
		foreach (XElement e in xml.Elements("Part"))
		{
			string type = (string)e.Attribute("type");
			int id = (int)e.Attribute("id");
			DressParts part = null;
			// An unknown type leaves part null.
			switch (type)
			{
				case "DressTops": part = GlobalVariables.listOfDressTops.Find(p => p.id == id); break;
				case "DressBottoms": part = GlobalVariables.listOfDressBottoms.Find(p => p.id == id); break;
				case "DressBelts": part = GlobalVariables.listOfDressBelts.Find(p => p.id == id); break;
				case "DressLeftSleeves": part = GlobalVariables.listOfDressLeftSleeves.Find(p => p.id == id); break;
				case "DressRightSleeves": part = GlobalVariables.listOfDressRightSleeves.Find(p => p.id == id); break;
			}
			// Each part gets a freshly built Pattern, so the saved look replaces the one the part
			// had before.
			part.SetRefToDressMaterial(XmlToPattern(e.Element("Pattern"), false));
			// The dictionary is keyed by type, so two Part elements of the same type make Add
			// throw.
			parts.Add(type, part);
		}
		// Bottom, top and belt are read with the indexer, so a design without one of them throws.
		// Sleeves are optional and pass null when absent.
		dress.SetDressBottom(parts["DressBottoms"] as DressBottom);
		dress.SetDressTop(parts["DressTops"] as DressTop);
		dress.SetLeftSleeve(parts.ContainsKey("DressLeftSleeves") ? parts["DressLeftSleeves"] as Sleeve : null);
		dress.SetRightSleeve(parts.ContainsKey("DressRightSleeves") ? parts["DressRightSleeves"] as Sleeve : null);
		dress.SetBelt(parts["DressBelts"] as Belt);

		AccessoriesMenager accessoriesMenager = GameObject.Find("ScriptsHolder").GetComponent<AccessoriesMenager>();
		foreach (XElement e in xml.Elements("Accessory"))
		{
			int id = (int)e.Attribute("id");
			bool isRhinestone = (string)e.Attribute("type") == "Rhinestones";
			Accessories acc = new Accessories();
			// The cast to DressParts gives both branches of the conditional a common type.
			acc.SetValuesForInstantiate(isRhinestone ? (DressParts)GlobalVariables.listOfRhinestones.Find(p => p.id == id) : GlobalVariables.listOfRibbons.Find(p => p.id == id));
			acc.refToDressMat = XmlToPattern(e.Element("Pattern"), isRhinestone);
			float[] v = ((string)e.Attribute("position")).Split(',').Select(f => float.Parse(f, CultureInfo.InvariantCulture)).ToArray();
			// The stored relative point is turned back into a world point before placing, as
			// SaveCurrentDesign expects.
			accessoriesMenager.PlaceAccessories(acc, accessoriesMenager.rootOfAccessories.TransformPoint(new Vector3(v[0], v[1], v[2])));
		}
		// Called last, after both sleeves are set on the dress.
		GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>().DisableLeftRightSleeveButtons();
	}

	/// <summary>
	/// Makes order the dress on the model: one DressPartDesign per worn part, whose diffuse is
	/// Resources/Orders/Dresses/&lt;XML_ID&gt;_Dresses_&lt;typeOfDress&gt;.png (written when
	/// exportTextures is set).
	/// </summary>
	public static void SaveCurrentDressOrderParts(ClothesOrder order, bool exportTextures)
	{
		order.category = "Dresses";
		order.typeOfOrder = "Dresses";
		// An existing name is kept. Otherwise, with XML_ID 7, the name becomes "Dress_7" and the
		// thumbnail "Order_7".
		order.nameOfOrder = order.nameOfOrder ?? "Dress_" + order.XML_ID;
		order.nameOfThumb = "Order_" + order.XML_ID;
		order.desingOfParts = new List<DressPartDesign>();
		// The two arrays run in parallel, so index 3 pairs DressLeftSleeves with SleeveLeft.
		string[] types = { "DressTops", "DressBottoms", "DressBelts", "DressLeftSleeves", "DressRightSleeves" };
		string[] typesOfDress = { "DressTop", "DressBottom", "DressBelt", "SleeveLeft", "SleeveRight" };
		string folder = Path.Combine(GetDataPath(true), "Orders/Dresses");
		for (int i = 0; i < types.Length; i++)
		{
			DressParts part = GlobalVariables.dress.GetPartOfDress(types[i]);
			if (part != null)
			{
				DressPartDesign design = new DressPartDesign();
				design.typeOfDress = typesOfDress[i];
				design.nameOfModel = part.name;
				// With XML_ID 7, a top's diffuse gets the name "7_Dresses_DressTop".
				design.nameOfDiffuseTex = order.XML_ID + "_" + order.category + "_" + typesOfDress[i];
				// The specular value is taken from the detail material's smoothness.
				design.specular = part.refToDressMat.detailMap.smoothness;
				order.desingOfParts.Add(design);
				if (exportTextures)
				{
					Texture2D diffuse = part.refToMaterial.mainTexture as Texture2D;
					// When mainTexture is missing or is not a Texture2D, the export uses a solid
					// 4x4 texture in color1.
					if (diffuse == null)
					{
						diffuse = new Texture2D(4, 4);
						// The 16 pixels fill the whole 4x4 texture.
						diffuse.SetPixels(Enumerable.Repeat(part.refToDressMat.color1.color, 16).ToArray());
					}
					Directory.CreateDirectory(folder);
					File.WriteAllBytes(Path.Combine(folder, design.nameOfDiffuseTex + ".png"), diffuse.EncodeToPNG());
				}
			}
		}
	}

	/// <summary>
	/// Writes every shop order and standard cloth to the clothes orders file and lists the shop
	/// orders by store again.
	/// </summary>
	public static void SaveClothOrders()
	{
		XElement xml = new XElement("ClothOrders");
		// Orders are written category by category, and the standard clothes follow them.
		foreach (List<ClothesOrder> orders in GlobalVariables.dicOfClothOredersByCategories.Values)
			foreach (ClothesOrder order in orders)
				xml.Add(ClothOrderToXml(order));
		foreach (ClothesOrder order in GlobalVariables.listOfStandardClothes)
			xml.Add(ClothOrderToXml(order));
		xml.Save(Path.Combine(GetDataPath(true), clothOrdersFile + ".xml"));
		// The store dictionary is rebuilt from category orders only, so standard clothes never
		// appear in it. An order whose idOfStore matches no store is also left out, and two stores
		// with the same name make ToDictionary throw.
		GlobalVariables.dicOfClothOredersByStores = GlobalVariables.listOfStores.ToDictionary(s => s.nameOfStore,
			s => GlobalVariables.dicOfClothOredersByCategories.Values.SelectMany(l => l).Where(o => o.idOfStore == s.id).ToList());
	}

	public static GameObject RaycastFunction(Vector3 position, int layerMask, Camera camera)
	{
		RaycastHit hit;
		// position is a screen point. The ray has no length limit and only hits colliders on
		// layerMask layers.
		if (Physics.Raycast(camera.ScreenPointToRay(position), out hit, Mathf.Infinity, layerMask))
			return hit.collider.gameObject;
		// Returns null when nothing is hit.
		return null;
	}

	public static Vector4 ColorToVec4(Color c)
	{
		// The colour maps component-wise as r to x, g to y, b to z and a to w, and Vec4ToColor
		// reverses it.
		return new Vector4(c.r, c.g, c.b, c.a);
	}

	public static Color Vec4ToColor(Vector4 v)
	{
		return new Color(v.x, v.y, v.z, v.w);
	}
}

public static class TextureScale
{
	/// <summary>
	/// Resizes tex in place to width x height, each new pixel blending the four nearest old ones.
	/// </summary>
	public static void Bilinear(Texture2D tex, int width, int height)
	{
		// The old colours are copied out first because the resized texture is written entirely
		// from newColors.
		Color[] oldColors = tex.GetPixels();
		int oldWidth = tex.width, oldHeight = tex.height;
		Color[] newColors = new Color[width * height];
		// The ratio makes the first and last new pixels land on the first and last old ones. For
		// an old width of 4 and a new width of 7, ratioX is 3/6 = 0.5, so x = 3 maps to 1.5 and
		// blends old columns 1 and 2 half and half. A new width of 1 gives a ratio of 0, which
		// keeps only the first column.
		float ratioX = width > 1 ? (oldWidth - 1f) / (width - 1) : 0f;
		float ratioY = height > 1 ? (oldHeight - 1f) / (height - 1) : 0f;
		for (int y = 0; y < height; y++)
		{
			int y0 = (int)(y * ratioY);
			// The clamp keeps the last row from reading past the end. In the width example above,
			// x = 6 maps to 3.0 with both x0 and x1 set to 3.
			int y1 = Mathf.Min(y0 + 1, oldHeight - 1);
			float fy = y * ratioY - y0;
			for (int x = 0; x < width; x++)
			{
				int x0 = (int)(x * ratioX);
				int x1 = Mathf.Min(x0 + 1, oldWidth - 1);
				float fx = x * ratioX - x0;
				// Pixels are laid out row by row from index 0, so row y starts at y * width. The
				// horizontal blend is done on two rows, then fy blends those results.
				Color bottom = Color.Lerp(oldColors[y0 * oldWidth + x0], oldColors[y0 * oldWidth + x1], fx);
				Color top = Color.Lerp(oldColors[y1 * oldWidth + x0], oldColors[y1 * oldWidth + x1], fx);
				newColors[y * width + x] = Color.Lerp(bottom, top, fy);
			}
		}
		tex.Resize(width, height);
		tex.SetPixels(newColors);
		// Apply pushes the new pixels to the GPU copy of the texture.
		tex.Apply();
	}
}

