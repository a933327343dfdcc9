/*
 * Static store shared across scenes. It holds catalogue lists and lookup dictionaries for house
 * elements, wall and floor materials, clothes orders, stores, dress parts, accessories and
 * colours. It also holds physics layer masks, shop prices and pack sizes, starting values, and
 * per-part camera settings for the dress designer. Collections without an initializer stay null
 * until other code assigns them. Fields with initializers are set once, in the order written,
 * before the class is first used.
 */
using System.Collections.Generic;
using UnityEngine;
using DressDesigner;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public static class GlobalVariables
{
	public static int stepForNativeAds = 3;

	/// <summary>
	/// Sixteen language codes in a fixed order.
	/// </summary>
	public static string[] allLanguages = new string[]
	{
		"fr",
		"de",
		"it",
		"ko",
		"pt",
		"es",
		"sw",
		"uk",
		"usa",
		"ar", 
		"rs",
		"zh",
		"ja",
		"pl",
		"tr",
		"sr"
	};

	public static string[] translationsNotToSave = new string[]{"_question", "_message"};


	public static float multiplierForScrennSpace;

	public static bool clickedOnGUI;

	//***************** InventoryItem *****************
	public static bool dragingScrollElement;

	//*********** Human *****************
	public static int idForInitialize;

	//******** For house ******************
	public static House house;
	/// <summary>
	/// Running counter for floor cell ids. RoomInspector gives each floor cell the current value
	/// and then increments it, so ids and Cell_ names continue across rooms.
	/// </summary>
	public static int idOfFloorCellsTmp = 0;
	public static Dictionary<string, GameObject> dicOfParticles;

	//*********** For Search ************
	public static int showNextLockedElements = 3;

	//*********** Dress Parts Normal Maps ************
	public static Dictionary<string, string> 				dressPartsNormalMaps;


	/// <summary>
	/// Keeps house elements two ways: as a list per string key, and per key as a dictionary from
	/// int id to element.
	/// </summary>
	public static Dictionary<string, List<ElementObject>> 			dicOfListOfHouseElements;
	public static Dictionary<string, Dictionary<int, ElementObject>>  dicOfDicOfHouseElements;

	//******* Build custom light menu *******
	public static List<string> namesOfAllCategories;

	//*********** Wall Materials ************
	public static Dictionary<int, HouseMaterial> 	dicOfWallMaterials;
	/// <summary>
	/// Wall and floor materials are each held both as an int-keyed dictionary and as a list.
	/// </summary>
	public static List<HouseMaterial> 				listOfWallMaterials;

	//*********** Floor Materials ************
	public static Dictionary<int, HouseMaterial> 	dicOfFloorMaterials;
	public static List<HouseMaterial> 				listOfFloorMaterials;

	//************** Other layers *******************
	public static List<string> namesOfOrderCategoryNames;
	/// <summary>
	/// Clothes orders are grouped by category name here and by store below, with
	/// listOfStandardClothes as a flat list.
	/// </summary>
	public static Dictionary<string, List<ClothesOrder>> dicOfClothOredersByCategories;
	public static List<Store> listOfStores;
	public static Dictionary<string, List<ClothesOrder>> dicOfClothOredersByStores;
	public static List<ClothesOrder> listOfStandardClothes;

	/// <summary>
	/// Each value is a one-bit mask for a named layer, for use as a raycast layer mask. For
	/// example, a layer at index 8 gives 1 &lt;&lt; 8 = 256, and masks can be combined with | to
	/// test several layers at once.
	/// </summary>
	public static int layerElement = 1 << LayerMask.NameToLayer ("element");
	public static int layerHumanBtn = 1 << LayerMask.NameToLayer ("humanBtn");
	public static int layerHolder = 1 << LayerMask.NameToLayer ("holder");
	public static int layerWallElement = 1 << LayerMask.NameToLayer ("wallElement");
	public static int layerFloor = 1 << LayerMask.NameToLayer ("floor");
	public static int layerFloorCell = 1 << LayerMask.NameToLayer ("floorCell");
	public static int layerWall = 1 << LayerMask.NameToLayer ("wall");
	public static int layerMove = 1 << LayerMask.NameToLayer ("move");
	public static int layerEmptyRack = 1 << LayerMask.NameToLayer ("eptyRack");
	public static int layerLockedRoom = 1 << LayerMask.NameToLayer ("lockedRoom");
	public static int layerEditElementsBtns = 1 << LayerMask.NameToLayer ("editElementBtns");
	public static int layerBuildings = 1 << LayerMask.NameToLayer ("buildings");
	public static int layerRoof = 1 << LayerMask.NameToLayer ("roof");
	public static int layerUnlockRoom = 1 << LayerMask.NameToLayer ("unlockRoom");
	public static int layerClothes = 1 << LayerMask.NameToLayer ("clothes");
	public static int layerCash = 1 << LayerMask.NameToLayer ("cash");
	public static int layerBox = 1 << LayerMask.NameToLayer ("box");
	public static int layerHuman = 1 << LayerMask.NameToLayer ("human");

	public static List<int> listOfGridLayers;

	//************** ShopManager *******************
	public static int startMoney = 1000;
	/// <summary>
	/// Starting balances are 1000 money and 10 gems.
	/// </summary>
	public static int startGems = 10;
	public static List<Level> listOfLevels;

	//Currencies for IAP
	public static int[] moneyAmounts = new int[]{300, 1000, 4000, 10000};
	public static int[] moneyCost = new int[]{1, 3, 10, 20};
	/// <summary>
	/// Six gem packs; gemsCost and packageNamesIOS also have six entries each, so index 2 lines up
	/// 65 with $9.99 and large.
	/// </summary>
	public static int[] gemsAmounts = new int[]{10, 30, 65, 140, 400, 1000};
	/// <summary>
	/// Prices are display text with a currency sign, unlike the integer moneyCost.
	/// </summary>
	public static string[] gemsCost = new string[]{"$1.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99"};
	public static string[] packageNamesIOS = new string[]{"small", "medium", "large", "mega", "giga", "tera"};

	/// <summary>
	/// Six product id strings, each ending in one of the six size words in packageNamesIOS.
	/// </summary>
	public static string smallCoinPackPrice ="butiquesmall";
	public static string mediumCoinPackPrice = "butiquemedium";
	public static string largeCoinPackPrice = "butiquelarge";
	public static string megaCoinPackPrice = "butiquemega";
	public static string gigaCoinPackPrice = "butiquegiga";
	public static string teraCoinPackPrice = "butiquetera";


	/// <summary>
	/// Unlocking a slot and upgrading storage both cost 2 gems.
	/// </summary>
	public static int numOfGemsToUnlockSlot = 2;
	public static int numOfGemsToUpgradeStorage = 2;

	//******* Quests *************
	public static int numOfQuests = 2;
	public static int numOfQuestsInQuests = 4;

	//******** Shader ***********
	public static Dictionary<string, Shader> dicOfShaders;

	//******** Screen Shot ***********
	public static int stepForFBNative = 3;
	//Dress Designer
	#region Dress Designer
	public static Dress dress;
	public static int id;
	public static Accessories currentAccessories;
	public static float maxScale = 6;
	public static string typeOfDressPart;
	public static string typeOfAccessories;
	public static string partToRefresh;
	public static string partToRefreshLast;
	public static bool stopedRotateing;


	//******* For Testing **********
	public static bool unlockAll;
	/// <summary>
	/// Testing counts for free dress items all start at 0.
	/// </summary>
	public static int numOfFreeDressTops = 0;
	public static int numOfFreeDressBottoms = 0;
	public static int numOfFreeDressBelts = 0;
	public static int numOfFreeDressLeftSleeves = 0;
	public static int numOfFreeDressRightSleeves = 0;
	public static int numOfFreeDressMaterials = 0;
	public static int numOfFreeDressColors = 0;
	public static int numOfFreeRhinestoneColors = 0;
	public static int numOfFreeDressPatterns = 0;
	public static int numOfFreeDressRibbons = 0;
	public static int numOfFreeDressRhinestones = 0;

	//********* Materials ***********
	public static List<MaterialColor> 				listOfColors;
	/// <summary>
	/// Colours, patterns and detail maps each come as a plain list, a string-keyed dictionary and a
	/// WithNative list, and the accessory colours repeat the same split.
	/// </summary>
	public static Dictionary<string, MaterialColor> dicOfColors;
	public static List<MaterialColor> 				listOfColorsWithNative;
	public static List<MaterialColor> 				listOfColorsForAccessories;
	public static Dictionary<string, MaterialColor> dicOfColorsForAccessories;
	public static List<MaterialColor> 				listOfColorsForAccessoriesWithNative;
	public static List<Pattern>    					listOfPatterns;
	public static Dictionary<string, Pattern>    	dicOfPatterns;
	public static List<Pattern>    					listOfPatternsWithNative;
	/// <summary>
	/// Six tile values, 1 through 6.
	/// </summary>
	public static int[] 							valuesForTile = new int[]{1, 2, 3, 4, 5, 6};
	public static List<DressMaterial>				listOfDetailMaps;
	public static Dictionary<string, DressMaterial>    dicOfDetailMaps;
	public static List<DressMaterial>					listOfDetailMapsWithNative;
	//********** DressTpp ***************
	public static List<DressTop>           			listOfDressTops;
	public static Dictionary<string, DressTop>     	dicOfDressTops;
	/// <summary>
	/// Dress tops also have a name-to-int-id lookup besides the name-to-object dictionary.
	/// </summary>
	public static Dictionary<string, int>			dicOfDressTopsNameToId;
	//********** Belt ***************
	public static List<Belt>     					listOfDressBelts;
	public static Dictionary<string, Belt>     		dicOfDressBelts;
	//********** DressBottom ***************
	public static List<DressBottom>              	listOfDressBottoms;
	public static Dictionary<string, DressBottom>  	dicOfDressBottoms;
	//********** Sleeves ***************
	public static List<Sleeve>   					listOfDressLeftSleeves;
	public static Dictionary<string, Sleeve>     	dicOfDressLeftSleeves;
	public static List<Sleeve>   					listOfDressRightSleeves;
	public static Dictionary<string, Sleeve>     	dicOfDressRightSleeves;

	//********** WithNativeAd ***************
	public static List<DressTop>           			listOfDressTopsWithNative;
	/// <summary>
	/// Each dress part type has a WithNative list alongside its plain list.
	/// </summary>
	public static List<Belt>     					listOfDressBeltsWithNative;
	public static List<DressBottom>              	listOfDressBottomsWithNative;
	public static List<Sleeve>   					listOfDressLeftSleevesWithNative;
	public static List<Sleeve>   					listOfDressRightSleevesWithNative;

	//********** For DressTop Accessories ***************
	public static List<Ribbon>     					listOfRibbons;
	public static Dictionary<string, Ribbon>     	dicOfRibbons;

	public static List<Rhinestone>     				listOfRhinestones;
	public static Dictionary<string, Rhinestone>    dicOfRhinestones;

	public static List<Ribbon>     					listOfRibbonsWithNative;
	public static List<Rhinestone>     				listOfRhinestonesWithNative;

	//********** To save dress ***************
	public static List<SaveItem> listSaveItem;

	/// <summary>
	/// Camera positions per dress part: startPosition sits 1 unit back on z, while the part
	/// positions move closer and shift up or down, for example bottoms at y -0.27.
	/// </summary>
	public static Vector3 startPosition = new Vector3(0.0f, 0.0f, -1.0f);
	public static Vector3 dressTopPosition = new Vector3(0.0f, 0.07f, -0.6f);
	public static Vector3 dressBottomPosition = new Vector3(0.0f, -0.27f, -0.65f);
	public static Vector3 dressBeltPosition = new Vector3(0.0f, -0.08f, -0.4f);
	public static Vector3 dressSleevePosition = new Vector3(0.0f, -0.04f, -0.5f);

	/// <summary>
	/// Must stay below the position fields it reads, because static initializers run in textual
	/// order; placed above them, it would capture zero vectors.
	/// </summary>
	public static Dictionary<string, Vector3> cameraPositions = new Dictionary<string, Vector3>()
	{
		{"StartPosition", startPosition},
		{"DressBottoms", dressBottomPosition},
		{"DressBelts", dressBeltPosition},
		{"DressTops", dressTopPosition},
		{"DressRightSleeves", dressSleevePosition},
		{"DressLeftSleeves", dressSleevePosition}
	};

	public static Dictionary<string, Material> materials;

	/// <summary>
	/// Uses the same keys as cameraPositions: right and left sleeves get 90 and 270 degrees, and
	/// every other key gets 180.
	/// </summary>
	public static Dictionary<string, int> angelsForRotation = new Dictionary<string, int>()
	{
		{"StartPosition", 180},
		{"DressBottoms", 180},
		{"DressBelts", 180},
		{"DressTops", 180},
		{"DressRightSleeves", 90},
		{"DressLeftSleeves", 270}
	};

	public static int currentMessageID;

	/// <summary>
	/// Starting indices are 3 for colour and 0 for pattern, detail material and rhinestone colour.
	/// </summary>
	public static int startColorId = 3;
	public static int startPatternId = 0;
	public static int startDetailMaterial = 0;
	public static int startColorOfRhinestones = 0;
	#endregion
	public static string rateUrlANDROID = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_APP_ID";
	public static string rateUrlIOS = "https://itunes.apple.com/us/app/YOUR_APP_NAME/idYOUR_IOS_APP_ID?ls=1&mt=8";
}
