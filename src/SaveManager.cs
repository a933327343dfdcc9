/*
 * Saves game state as XML with LINQ to XML. When the app quits or loses focus,
 * SaveCurrentHouseDesign and SaveCurrentActiveQuests write their files into a SAVED_DESIGNS folder
 * under Parser.GetDataPath. The house save builds one tree and fills it through ParseOrder,
 * ParseRoom, ParseHouseElement and ParseWallElement, which only read state from SC and
 * GlobalVariables. Both saves return early in the MaterialGenerator scene.
 * SendNotificationForSellClothes estimates how long the racks' clothes take to sell and schedules
 * an Android notification. SaveXml exports the whole element and material catalog to
 * Resources/XML/HouseElements.xml.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// MonoBehaviour with no fields of its own; every save reads the shared SC managers and
/// GlobalVariables at call time, so it writes whatever state exists at that moment.
/// </summary>
public class SaveManager : MonoBehaviour {

    /// <summary>
    /// Unity calls this on exit. The house is written before the quests, and each save opens and
    /// writes its own file. The false flag is only passed on to Parser.GetDataPath to pick the base
    /// folder.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveCurrentHouseDesign(false);
        SaveCurrentActiveQuests(false);

    }

    private void OnApplicationFocus(bool focusStatus)
    {
        // Only losing focus (focusStatus false) triggers the saves, so state is also written when
        // the app goes to the background; regaining focus does nothing.
        if (!focusStatus) {

            SaveCurrentHouseDesign(false);
            SaveCurrentActiveQuests(false);                                   
        }
    }


    /// <summary>
    /// Rebuilds ActiveQuests.xml from scratch on every call, so the file always mirrors the current
    /// quest manager lists. whereToSave only selects the base folder through Parser.GetDataPath.
    /// </summary>
    public void SaveCurrentActiveQuests(bool whereToSave)
    {

        // The material generator scene has no house or quest state to save, so nothing is written
        // there.
        if (SceneManager.GetActiveScene().name == "MaterialGenerator") return;


        string pathToSaveFile = Path.Combine(Parser.GetDataPath(whereToSave), "SAVED_DESIGNS");

        // Directory.CreateDirectory leaves an existing folder and its files untouched, so repeated
        // saves keep earlier files.
        if (File.Exists(pathToSaveFile) == false) Directory.CreateDirectory(pathToSaveFile);

        pathToSaveFile = Path.Combine(pathToSaveFile, "ActiveQuests.xml");

        XElement xml = new XElement("Quests");

        // Each used category string becomes its own Cat element, in list order, with duplicates
        // written as they are.
        XElement xmlSubQuestCategory = new XElement("Categories");
        foreach (string c in SC.questManager.usedCategories)
        {
            XElement subXmlSubQ = new XElement("Cat");
            subXmlSubQ.Value = c;
            xmlSubQuestCategory.Add(subXmlSubQ);
        }

        xml.Add(xmlSubQuestCategory);

        // The count attribute stores questManager.questCount, which is stored separately from the
        // number of Quest children written below.
        xml.SetAttributeValue("count", SC.questManager.questCount);

        // One Quest element per active quest, with its subquests nested inside in list order.
        // SetAttributeValue drops an attribute whose value is null, so a quest with no name or tip
        // simply lacks that attribute.
        foreach (Quest q in SC.questManager.listOfActiveQuests)
        {

            XElement xmlQuest = new XElement("Quest");

            xmlQuest.SetAttributeValue("id", q.id);
            xmlQuest.SetAttributeValue("name", q.name);
            xmlQuest.SetAttributeValue("bossType", q.bossType);
            xmlQuest.SetAttributeValue("exp", q.exp);
            xmlQuest.SetAttributeValue("money", q.money);
            xmlQuest.SetAttributeValue("gems", q.gems);
            xmlQuest.SetAttributeValue("finished", q.finished);
            xmlQuest.SetAttributeValue("tip", q.questTip);


            foreach (SubQuest sq in q.listOfSubQuests) {

                XElement xmlSubQ = new XElement("SubQuest");

                xmlSubQ.SetAttributeValue("id", sq.id);
                xmlSubQ.SetAttributeValue("finished", sq.finished);
                xmlSubQ.SetAttributeValue("typeOfQuest", sq.typeOfQuest);
                xmlSubQ.SetAttributeValue("nameOfItem", sq.nameOfItem);
                xmlSubQ.SetAttributeValue("itemId", sq.idToBuyOrderLearn);
                xmlSubQ.SetAttributeValue("itemCat", sq.catToBuyOrderLearn);
                xmlSubQ.SetAttributeValue("count", sq.countToBuyOrderLearn);

                xmlQuest.Add(xmlSubQ);


            }

            xml.Add(xmlQuest);

        }


        // XElement.Save overwrites any existing file at this path.
        xml.Save(pathToSaveFile);

    }

    /// <summary>
    /// Sums countOfClothes over every rack in storage; with zero clothes, or no racks, nothing is
    /// scheduled and the stored notification id is unchanged.
    /// </summary>
    public void SendNotificationForSellClothes()
    {

        int itemsToSell = 0;

        foreach (ElementObject eo in SC.storageManager.listOfRacks) {

            itemsToSell = itemsToSell + eo.refToRackManager.countOfClothes;

        }

        Debug.Log("COUNT TO SELL "+ itemsToSell );

        if (itemsToSell>0)
        {
            // The last level's selling rate is the default, used once the player's level reaches
            // the size of the level list. Levels are 1-based here: with 5 entries, level 3 reads
            // index 2, and level 5 or higher reads index 4.
            float selPerMins = GlobalVariables.listOfLevels[GlobalVariables.listOfLevels.Count - 1].selPerMinute;

            if (ExperienceManager.Instance.Level < GlobalVariables.listOfLevels.Count)

                selPerMins = GlobalVariables.listOfLevels[ExperienceManager.Instance.Level - 1].selPerMinute;


            // Converts a rate per minute into total seconds: 30 items at 2 per minute gives 30 ×
            // 0.5 × 60 = 900 seconds.
            int seconds = Mathf.RoundToInt(itemsToSell * (1/selPerMins) * 60);

            int idOfNotification = -1;

            // The notification id starts at 1 and goes up by one on each call. It is kept in
            // PlayerPrefs, so a new id is used even after a restart.
            if (PlayerPrefs.HasKey("NotificationId"))
            {
                idOfNotification = PlayerPrefs.GetInt("NotificationId");
                idOfNotification++;

            }
            else
            {
                idOfNotification = 1;
            }

            PlayerPrefs.SetInt("NotificationId", idOfNotification);


            // Hands the localized sell message, the delay in seconds and the id to the Android
            // side through AndroidExtension.
            AndroidExtension.CallMethod("sendNotification", LanguageManager.Instance.notificationSell, seconds, idOfNotification);
            Debug.Log("sendNotification " + LanguageManager.Instance.notificationSell + "    duration:   " + seconds + " idOfNotification " + idOfNotification);

        }

    }
    
    /// <summary>
    /// Writes one file per scene, named after the active scene. The root House element holds, in
    /// order, the save time, Human, Storage, UnlockedMaterials and then one Floor element per
    /// floor.
    /// </summary>
    public void SaveCurrentHouseDesign(bool whareToSave)
    {
        // savin current design od house
        if (SceneManager.GetActiveScene().name == "MaterialGenerator") return;

        string pathToSaveFile = Path.Combine(Parser.GetDataPath(whareToSave), "SAVED_DESIGNS");

        if (File.Exists(pathToSaveFile) == false) Directory.CreateDirectory(pathToSaveFile);

        pathToSaveFile = Path.Combine(pathToSaveFile, SceneManager.GetActiveScene().name + ".xml");

        XElement xml = new XElement("House");

        // DateTime.ToString with no format uses the device's current culture, so the text layout
        // of this timestamp varies between devices.
        xml.SetAttributeValue("saved", System.DateTime.Now.ToString());

        XElement xmlHuman = new XElement("Human");
        // The human's Y rotation, world position and the list of worn clothes are grouped under
        // one Human element.
        xmlHuman.SetAttributeValue("RotY", SC.humanManager.GetHumanRotation());

        XElement xmlHumanPosition = new XElement("Position");
        Vector3 humanPos = SC.humanManager.GetHumanPosition();

        xmlHumanPosition.SetAttributeValue("X", humanPos.x);
        xmlHumanPosition.SetAttributeValue("Y", humanPos.y);
        xmlHumanPosition.SetAttributeValue("Z", humanPos.z);
        xmlHuman.Add(xmlHumanPosition);

        XElement xmlClothes = new XElement("Clothes");

        foreach (ClothesOrder order in SC.humanManager.listOfUsedClothes) {

            XElement xmlClothe = new XElement("Cloth");
            xmlClothe.SetAttributeValue("xmlId", order.XML_ID);
            xmlClothe.SetAttributeValue("category", order.category);

            xmlClothes.Add(xmlClothe);

        }

        xmlHuman.Add(xmlClothes);
        xml.Add(xmlHuman);

        XElement xmlStorage = new XElement("Storage");
        // Learning orders are added to Storage before ordered ones, even though they are built in
        // the opposite order.
        xmlStorage.SetAttributeValue("numOfUnlockedSlots", SC.storageManager.numOfUnlockedSlots.ToString());

        XElement xmlOrdered = new XElement("Ordered");

        foreach (ClothesOrder order in SC.storageManager.listOfOrderedClothesInStorage) {
            XElement xmlOrder = ParseOrder(order, false);
            xmlOrdered.Add(xmlOrder);
        }



        XElement xmlLearned = new XElement("Learning");

        foreach (ClothesOrder order in SC.storageManager.listOfLearningClothesInStorage) {
            XElement xmlOrder = ParseOrder(order, true);
            xmlLearned.Add(xmlOrder);
        }




        xmlStorage.Add(xmlLearned);
        xmlStorage.Add(xmlOrdered);
        xml.Add(xmlStorage);

        //!!! save current materials for room !!!

        XElement xmlCurrentUnlockedMaterials = new XElement("UnlockedMaterials");

        // This Floor lists unlocked floor material ids and sits inside UnlockedMaterials. It is
        // separate from the per-floor Floor elements written directly under House below.
        XElement xmlFloor = new XElement("Floor");

        foreach (int m in GlobalVariables.house.unlockedFloorMaterials)
        {
            XElement idM = new XElement("id");
            idM.Value = m.ToString();
            xmlFloor.Add(idM);
        }

        xmlCurrentUnlockedMaterials.Add(xmlFloor);

        XElement xmlWall = new XElement("Wall");

        foreach (int m in GlobalVariables.house.unlockedWallMaterials)
        {
            XElement idM = new XElement("id");
            idM.Value = m.ToString();
            xmlWall.Add(idM);
        }

        xmlCurrentUnlockedMaterials.Add(xmlWall);

        xml.Add(xmlCurrentUnlockedMaterials);


        foreach (Floor f in GlobalVariables.house.listOfFloors) {

            XElement xmlFloorType = new XElement("Floor");
            xmlFloorType.SetAttributeValue("name", f.refToModel.name);


            XElement xmlElements = new XElement("HouseElements");
            XElement xmlWallElements = new XElement("WallElements");
            XElement xmlMainRoom = new XElement("MainRoom");
            // Only the first room of each floor is written, as MainRoom, and the floor's upgrade
            // level is stored on that element.
            ParseRoom(xmlMainRoom, f.listOfRooms[0]);

            xmlMainRoom.SetAttributeValue("currentUpgradeOfRoom", f.currentUpgradeOfRoom);

            List<ElementObject> listSinkAndUppers = new List<ElementObject>();
            List<ElementObject> others = new List<ElementObject>();

            // Splits the floor's elements so that every holder for an upper element or sink is
            // written after all other elements, while each group keeps its list order.
            foreach (ElementObject eo in f.listOfElements) {

                if (eo.isHolderForUpperElement == true || eo.isHolderForSink == true)
                    listSinkAndUppers.Add(eo);
                else
                    others.Add(eo);
            }

            foreach (ElementObject eo in others)
            {

                XElement housee = ParseHouseElement(eo);
                xmlElements.Add(housee);
            }

            foreach (ElementObject eo in listSinkAndUppers)
            {

                XElement housee = ParseHouseElement(eo);
                xmlElements.Add(housee);
            }


            // Wall-mounted elements are written into their own block through ParseWallElement, so
            // they never mix with floor elements.
            foreach (ElementObject eo in f.listOfWallElements) {

                XElement housee = ParseWallElement(eo);
                xmlWallElements.Add(housee);
            }


            xmlFloorType.Add(xmlMainRoom);
            xmlFloorType.Add(xmlElements);
            xmlFloorType.Add(xmlWallElements);
            xml.Add(xmlFloorType);

        }

        xml.Save(pathToSaveFile);

	}


    /// <summary>
    /// Produces the same OrderedCloth element for both storage lists but with different attributes.
    /// Learning entries get usedByHuman and the learning start time. Ordered entries get slotId and
    /// an ordered time.
    /// </summary>
    private XElement ParseOrder(ClothesOrder order, bool learning)
    {

        XElement xmlOrder = new XElement("OrderedCloth");

        xmlOrder.SetAttributeValue("xmlID", order.XML_ID);
        xmlOrder.SetAttributeValue("category", order.category);



        if (learning)
        {
            xmlOrder.SetAttributeValue("usedByHuman", order.usedByHuman);
            xmlOrder.SetAttributeValue("stardedLearning", order.startLearning.ToString());

        }
        else {

            xmlOrder.SetAttributeValue("slotId", order.slotId.ToString());


            if (order.ordered == true)
            {
                xmlOrder.SetAttributeValue("ordered", order.orderedTime.ToString());
            }
            else
            {
                // An empty string, unlike null, keeps the attribute in the XML, so every ordered
                // entry carries an ordered attribute and not-yet-ordered entries have it empty.
                xmlOrder.SetAttributeValue("ordered", string.Empty);
            }
        }

        

        return xmlOrder;
    }



    /// <summary>
    /// Stores an element's catalog id, instance id, category, creation time and rotation. Rotation
    /// and position are rounded to whole numbers, and RoundToInt sends .5 cases to the even
    /// integer. For example, 89.6 becomes 90 and 2.4 becomes 2.
    /// </summary>
    private XElement ParseHouseElement(ElementObject el)
    {
        XElement xmlElement = new XElement("Element");

        xmlElement.SetAttributeValue("xmlID", el.XML_ID);
        xmlElement.SetAttributeValue("id", el.id);
        xmlElement.SetAttributeValue("category", el.category);
        xmlElement.SetAttributeValue("createdAt", el.createdAt.ToString());
        xmlElement.SetAttributeValue("rotation", Mathf.RoundToInt(el.GetCorrectRotation()));

        // Rack contents are saved only for customer elements that have a current order and at
        // least one cloth. An empty rack keeps no order attributes.
        if (el.elementForCustomer == true)
        {
            if (el.refToRackManager.currentOrder != null)
            {
                if (el.refToRackManager.countOfClothes > 0)
                {
                    xmlElement.SetAttributeValue("orderId", el.refToRackManager.currentOrder.XML_ID.ToString());
                    xmlElement.SetAttributeValue("orderCategory", el.refToRackManager.currentOrder.category.ToString());
                    xmlElement.SetAttributeValue("numOfClothes", el.refToRackManager.countOfClothes.ToString());
                }
            }
        }


        XElement xmlPosition = new XElement("Position");
        xmlPosition.SetAttributeValue("x", Mathf.RoundToInt(el.GetCorrectPosition().x));
        xmlPosition.SetAttributeValue("y", Mathf.RoundToInt(el.GetCorrectPosition().y));
        xmlPosition.SetAttributeValue("z", Mathf.RoundToInt(el.GetCorrectPosition().z));

        // Elements placed on top of another store their vertical model offset, also rounded to an
        // integer.
        if (el.up == true)
            xmlPosition.SetAttributeValue("yModelOffset", Mathf.RoundToInt(el.yPosForUpperElement));

        xmlElement.Add(xmlPosition);

        if (el.isHolderForSink == true || el.isHolderForUpperElement == true)
        {

            if (el.refToUpperElement != null)
            {

                // Although the container name is plural, at most one Id is written: that of the
                // single referenced upper element.
                XElement xmlHoldingElements = new XElement("IdsOfUpperElements");

                if (el.refToUpperElement != null)
                {
                    XElement xml1Element = new XElement("Id");
                    xml1Element.Value = el.refToUpperElement.id.ToString();
                    xmlHoldingElements.Add(xml1Element);
                }

                xmlElement.Add(xmlHoldingElements);
            }

        }

        // Only cash registers carry a cashAmount attribute.
        if (el.cashRegister == true)
        {

            xmlElement.SetAttributeValue("cashAmount", el.amountOfCash);

        }



        return xmlElement;

    }

    /// <summary>
    /// Unlike house elements, the id attribute here holds the catalog XML_ID. There is no separate
    /// instance id, and no rack, holder or cash data is written.
    /// </summary>
    private XElement ParseWallElement(ElementObject el)
    {
        XElement xmlElement = new XElement("WallElement");

        xmlElement.SetAttributeValue("id", el.XML_ID);
        xmlElement.SetAttributeValue("category", el.category);
        xmlElement.SetAttributeValue("rotation", Mathf.RoundToInt(el.GetCorrectRotation()));
        xmlElement.SetAttributeValue("createdAt", el.createdAt.ToString());

        XElement xmlPosition = new XElement("Position");
        xmlPosition.SetAttributeValue("x", Mathf.RoundToInt(el.GetCorrectPosition().x));
        xmlPosition.SetAttributeValue("y", Mathf.RoundToInt(el.GetCorrectPosition().y));
        xmlPosition.SetAttributeValue("z", Mathf.RoundToInt(el.GetCorrectPosition().z));

        xmlElement.Add(xmlPosition);

        return xmlElement;

    }


    /// <summary>
    /// Writes the room's base materials and then only the floor cells that differ from them. Base
    /// floor and wall materials are turned into catalog XML_IDs through the material dictionaries,
    /// and -1 (none) is written as 0. The base rotation is always read from the house's main room,
    /// not from r.
    /// </summary>
    private void ParseRoom(XElement xmlRoom, Room r)
    {

        if (r.startFloorMat != -1)
        {
            xmlRoom.SetAttributeValue("startFloorMat", GlobalVariables.dicOfFloorMaterials[r.startFloorMat].XML_ID);
        }
        else
        {
            xmlRoom.SetAttributeValue("startFloorMat", 0);
        }

        xmlRoom.SetAttributeValue("startFloorMatRotation", GlobalVariables.house.mainRoom.startFloorMatRotation);

        if (r.currentWallMat != -1)
        {

            xmlRoom.SetAttributeValue("wallMaterial", GlobalVariables.dicOfWallMaterials[r.currentWallMat].XML_ID);

        }
        else
        {
            xmlRoom.SetAttributeValue("wallMaterial", 0);
        }


        XElement xmlRoomCells = new XElement("FloorCells");



        foreach (FloorCell f in r.listOfFloorCellsForRoom)
        {


            // Cell rotation is read back from the second shared material's _Angle value in
            // radians. Converting to degrees and casting to int truncates: 1.5708 rad gives
            // 90.0002 and then 90, but 1.57 rad gives 89.95 and then 89.
            int rot = (int)(f.refToModel.GetComponent<MeshRenderer>().sharedMaterials[1].GetFloat("_Angle") * Mathf.Rad2Deg);



            // A cell is written only when its material or its rotation differs from the room
            // default. With default material 3 at 0°, a cell with material 3 at 90° is saved and
            // an identical one is skipped. The cell's matID is written raw, not translated through
            // the dictionary.
            if (r.startFloorMat != f.currentMatID ||
                rot != GlobalVariables.house.mainRoom.startFloorMatRotation)
            {
                XElement cell = new XElement("Cell");


                cell.SetAttributeValue("id", f.id);
                cell.SetAttributeValue("matID", f.currentMatID);
                cell.SetAttributeValue("rot", rot);



                xmlRoomCells.Add(cell);
            }


        }
        xmlRoom.Add(xmlRoomCells);
    }

 

    /// <summary>
    /// Exports the whole catalog: one category block per key of dicOfListOfHouseElements, followed
    /// by wall and floor material blocks. Doors, Windows and FashionWindows become WallCategory and
    /// every other key becomes ElementCategory.
    /// </summary>
    public void SaveXml()
    {
        XElement xml = new XElement("xml");

        foreach (string key in GlobalVariables.dicOfListOfHouseElements.Keys)
        {

            XElement xmlCategory = null;

            if (key == "Doors" || key == "Windows" || key == "FashionWindows")
            {
                xmlCategory = new XElement("WallCategory");
            }
            else {
                xmlCategory = new XElement("ElementCategory");
            }


            xmlCategory.SetAttributeValue("category", key);

            foreach (ElementObject el in GlobalVariables.dicOfListOfHouseElements[key])
            {

                XElement xmlElement = new XElement("Element");
                xmlElement.SetAttributeValue("id", el.XML_ID);
                xmlElement.SetAttributeValue("unlockOnLvl", el.unlockAfterLvl);
                xmlElement.SetAttributeValue("name", el.refToModel.name);

                xmlElement.SetAttributeValue("price", el.price.ToString());
                xmlElement.SetAttributeValue("exp", el.exp.ToString());
                xmlElement.SetAttributeValue("secForCreation", el.numOfSecForCreation.ToString());

                xmlElement.SetAttributeValue("wait", el.wait.ToString());

                // An element with no material list is written without any Material children.
                if (el.listOfMaterials != null)
                {

                    foreach (ElementObjectMaterial m in el.listOfMaterials)
                    {

                        XElement xmlMaterials = new XElement("Material");

                        xmlMaterials.SetAttributeValue("shader", m.nameOfShader);
                        xmlMaterials.SetAttributeValue("mainTex", m.nameOfMainTex);

                        xmlMaterials.SetAttributeValue("mainTileX", m.mainTileX);
                        xmlMaterials.SetAttributeValue("mainTileY", m.mainTileY);


                        xmlMaterials.SetAttributeValue("spec", m.specular);
                        // Colour channels in the range 0–1 are stored as 0–255 integers: 0.5 gives
                        // 127.5, which rounds to 128.
                        xmlMaterials.SetAttributeValue("colR", Mathf.RoundToInt(m.color.r * 255f));
                        xmlMaterials.SetAttributeValue("colG", Mathf.RoundToInt(m.color.g * 255f));
                        xmlMaterials.SetAttributeValue("colB", Mathf.RoundToInt(m.color.b * 255f));

                        xmlElement.Add(xmlMaterials);

                    }

                }



                xmlCategory.Add(xmlElement);

            }

            xml.Add(xmlCategory);

        }


        // Wall and floor materials share the same attribute set; only the category attribute on
        // each Materials block tells them apart.
        XElement xmlMaterialsWalls = new XElement("Materials");
        xmlMaterialsWalls.SetAttributeValue("category", "Walls");

        foreach (HouseMaterial m in GlobalVariables.listOfWallMaterials)
        {

            XElement xmlMaterials = new XElement("Material");

            xmlMaterials.SetAttributeValue("id", m.XML_ID);
            xmlMaterials.SetAttributeValue("unlockOnLvl", m.unlockAfterLvl);
            xmlMaterials.SetAttributeValue("spriteName", m.tumbSpriteName);
            xmlMaterials.SetAttributeValue("mainTex", m.nameOfMainTex);
            xmlMaterials.SetAttributeValue("mainTileX", m.mainTileX);
            xmlMaterials.SetAttributeValue("mainTileY", m.mainTileY);
            xmlMaterials.SetAttributeValue("ao", m.nameOfAOTex);
            xmlMaterials.SetAttributeValue("aoTileX", m.aoTileX);
            xmlMaterials.SetAttributeValue("aoTileY", m.aoTileY);
            xmlMaterials.SetAttributeValue("spec", m.specular);
            xmlMaterials.SetAttributeValue("price", m.price);
            xmlMaterials.SetAttributeValue("exp", m.exp);
            xmlMaterials.SetAttributeValue("secForCreation", m.numOfSecForCreation.ToString());

            xmlMaterials.SetAttributeValue("colR", Mathf.RoundToInt(m.mainColor.r * 255f));
            xmlMaterials.SetAttributeValue("colG", Mathf.RoundToInt(m.mainColor.g * 255f));
            xmlMaterials.SetAttributeValue("colB", Mathf.RoundToInt(m.mainColor.b * 255f));

            xmlMaterialsWalls.Add(xmlMaterials);

        }

        xml.Add(xmlMaterialsWalls);



        XElement xmlMaterialsFloors = new XElement("Materials");
        xmlMaterialsFloors.SetAttributeValue("category", "Floors");

        foreach (HouseMaterial m in GlobalVariables.listOfFloorMaterials)
        {



            XElement xmlMaterials = new XElement("Material");

            xmlMaterials.SetAttributeValue("id", m.XML_ID);
            xmlMaterials.SetAttributeValue("unlockOnLvl", m.unlockAfterLvl);
            xmlMaterials.SetAttributeValue("spriteName", m.tumbSpriteName);
            xmlMaterials.SetAttributeValue("mainTex", m.nameOfMainTex);
            xmlMaterials.SetAttributeValue("mainTileX", m.mainTileX);
            xmlMaterials.SetAttributeValue("mainTileY", m.mainTileY);
            xmlMaterials.SetAttributeValue("ao", m.nameOfAOTex);
            xmlMaterials.SetAttributeValue("aoTileX", m.aoTileX);
            xmlMaterials.SetAttributeValue("aoTileY", m.aoTileY);
            xmlMaterials.SetAttributeValue("spec", m.specular);
            xmlMaterials.SetAttributeValue("price", m.price);
            xmlMaterials.SetAttributeValue("exp", m.exp);
            xmlMaterials.SetAttributeValue("secForCreation", m.numOfSecForCreation.ToString());

            xmlMaterials.SetAttributeValue("colR", Mathf.RoundToInt(m.mainColor.r * 255f));
            xmlMaterials.SetAttributeValue("colG", Mathf.RoundToInt(m.mainColor.g * 255f));
            xmlMaterials.SetAttributeValue("colB", Mathf.RoundToInt(m.mainColor.b * 255f));

            xmlMaterialsFloors.Add(xmlMaterials);




        }

        xml.Add(xmlMaterialsFloors);


        // Application.dataPath points to the project's Assets folder in the editor, so the file
        // lands in Assets/Resources/XML and replaces any existing HouseElements.xml.
        string path = Path.Combine(Application.dataPath, "Resources");
        path = Path.Combine(path, "XML");
        path = Path.Combine(path, "HouseElements.xml");

        xml.Save(path);



    }
}
