/*
 * Runs the dress-designer scene: it resets the model to default parts, loads a saved design's
 * order values into input fields, writes edited values back into the shared order collections in
 * GlobalVariables, and captures screen images. Saving usually starts in OpenShopsMenu or
 * SaveToShop, which pick a design id, start SaveFrame for a screen thumbnail and call
 * SaveDressOrder. SaveDressOrder may start CreateThumbForCurrentElement, which waits on the
 * savedFrame flag so its own camera renders never overlap SaveFrame. Share images come from
 * SaveCurrentScreen, which steps through frame-end waits, UI toggles and CreateTextures calls. The
 * creatingTexture flag is set while SaveFrame and SaveCurrentScreen run.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

namespace DressDesigner
{
    /// <summary>
    /// Finds scene objects by name on every call ("ScriptsHolder", "3DScroll", "Canvas" and
    /// children such as "WaterMark" or "SharePicture"), so renaming any of them breaks the matching
    /// method at run time.
    /// </summary>
    public class ModelMenager : MonoBehaviour
    {
        private GameObject canvasForDisable;
        /// <summary>
        /// Latest share captures; CreateTextures destroys the previous texture before it makes a
        /// new one, and SetTextureToFaceInstagramHolders builds the preview sprites from these.
        /// </summary>
        public Texture2D texForShareFace;
        public Texture2D texForShareInstagram;

        private MenuMenager menuManagerScript;
        /// <summary>
        /// Set true at the start of SaveFrame and SaveCurrentScreen and false at their end; other
        /// code can read it while a capture is in progress.
        /// </summary>
        public bool creatingTexture = false;

        /// <summary>
        /// createThumb decides whether SaveDressOrder starts the order-thumbnail coroutine;
        /// createTextures is passed straight to Parser.SaveCurrentDressOrderParts.
        /// </summary>
        public Toggle createThumb;
        public Toggle createTextures;

        /// <summary>
        /// Each field holds an integer that SaveDressOrder reads with int.Parse, so empty or
        /// non-numeric text throws there, after the fields parsed before it have already been
        /// written to the order.
        /// </summary>
        public InputField price;
        public InputField sellPrice;
        public InputField unlockOnLvl;
        public InputField sellExp;
        public InputField numOfClothes;
        public InputField orderTime;
        public InputField designTime;
        public InputField designPrice;

        /// <summary>
        /// Order being edited: SetUpPanel sets it, SaveToShop creates one when it is null, and
        /// ResetSelection clears it.
        /// </summary>
        public ClothesOrder currentOrder;

        /// <summary>
        /// False while SaveFrame runs. SaveToShop starts SaveFrame and then, through
        /// SaveDressOrder, CreateThumbForCurrentElement in the same call, and the latter polls this
        /// flag before touching the camera.
        /// </summary>
        private bool savedFrame = true;
        public Animator shopsAnimator;
        /// <summary>
        /// Color and depth renders of the model, both read from renderTexture; CreateThumb copies
        /// the depth alpha into originalTexture.
        /// </summary>
        private Texture2D originalTexture;
        private Texture2D depthTexture;
        /// <summary>
        /// Off-screen target the camera renders into only for the length of CreateThumbImage and
        /// CreateDepthImage.
        /// </summary>
        public RenderTexture renderTexture;
        public Camera mainCamera;
        /// <summary>
        /// rootOfModel's hierarchy gets the depth-shader swap, while rootOfRoom is hidden during
        /// the depth render.
        /// </summary>
        public Transform rootOfModel;
        public GameObject rootOfRoom;


        /// <summary>
        /// Material instance id to the shader it had before the depth swap. Only the first sighting
        /// is stored, so a material shared by several renderers keeps its real shader here rather
        /// than the depth one set on an earlier visit.
        /// </summary>
        private Dictionary<int, Shader> listOfOldShaders = new Dictionary<int, Shader>();

        /// <summary>
        /// Looks for the "Dresses" order whose XML_ID equals the save's indexName; the loop has no
        /// break, so the last match wins. With no "Dresses" key or no match, the fields and
        /// currentOrder stay as they were.
        /// </summary>
        public void SetUpPanel(SaveItem s)
        {
            if(GlobalVariables.dicOfClothOredersByCategories.ContainsKey("Dresses"))
            {
                int index = -1;

                for (int i = 0; i < GlobalVariables.dicOfClothOredersByCategories["Dresses"].Count; i++)
                {
                    if (GlobalVariables.dicOfClothOredersByCategories["Dresses"][i].XML_ID == s.indexName)
                    {
                        index = i;
                    }
                }
                // Writes each order value as text so SaveDressOrder can parse the same fields
                // back.
                if (index != -1)
                {
                    currentOrder = GlobalVariables.dicOfClothOredersByCategories["Dresses"][index];

                    price.text = currentOrder.buyPrice.ToString();
                    sellPrice.text = currentOrder.itemSellPrice.ToString();
                    sellExp.text = currentOrder.itemSellExp.ToString();
                    unlockOnLvl.text = currentOrder.level.ToString();
                    designTime.text = currentOrder.timeForLearning.ToString();
                    orderTime.text = currentOrder.numOfSecToFinishOrder.ToString();
                    designPrice.text = currentOrder.learningPrice.ToString();
                    numOfClothes.text = currentOrder.numberOfClothes.ToString();
                }
            }           
        }

        /// <summary>
        /// Does nothing without a loaded order; otherwise saves the order and returns to the
        /// previous menu.
        /// </summary>
        public void SaveCurrentOrder()
        {
            if(currentOrder != null)
            {
                SaveDressOrder(currentOrder);
                GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>().BackToLastMenu();
            }
        }

        /// <summary>
        /// Caches the MenuMenager that DisableUIForShare, CreateThumbForCurrentElement and the
        /// thumbnail steps use through menuManagerScript, so those need Start to have run first.
        /// </summary>
        void Start()
        {
            Application.targetFrameRate = 60;
            GlobalVariables.dress = new Dress();
            menuManagerScript = GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>();
        }

        void Update()
        {
        }

        /// <summary>
        /// Forwards the part name to the 3D scroll's ScrollMenager.
        /// </summary>
        public void Refresh3DSrolls(string partOfDress)
        {
            GameObject.Find("3DScroll").transform.Find("ScrollHolder").GetComponent<ScrollMenager>().RefreshScroll(partOfDress);
        }

        /// <summary>
        /// Rebuilds the global dress from entry 0 of each part list, so every list must hold at
        /// least one item. Clearing fromLoad and currentOrder makes the next save count as a new
        /// design.
        /// </summary>
        public void ResetSelection()
        {
            ScrollMenager s = GameObject.Find("3DScroll").transform.Find("ScrollHolder").GetComponent<ScrollMenager>();
            s.fromLoad = false;
            if (GlobalVariables.dress != null)
            {
                // Removes the old dress's design before the reference is replaced.
                GlobalVariables.dress.RemoveDesign();
            }
            GlobalVariables.dress = new Dress();

            DressTop tmpTop = GlobalVariables.listOfDressTops[0];
            DressBottom tmpBottom = GlobalVariables.listOfDressBottoms[0];
            Sleeve tmpLeftSleeve = GlobalVariables.listOfDressLeftSleeves[0];
            Sleeve tmpRightSleeve = GlobalVariables.listOfDressRightSleeves[0];
            Belt tmpBelt = GlobalVariables.listOfDressBelts[0];
            tmpBottom.ResetMaterial();
            tmpTop.ResetMaterial();
            tmpLeftSleeve.ResetMaterial();
            tmpRightSleeve.ResetMaterial();
            tmpBelt.ResetMaterial();
            GlobalVariables.dress.SetDressBottom(tmpBottom);
            // Sleeves are attached only when the default top lists sleeve options of that side.
            if (tmpTop.listLeftSleeves.Count > 0)
            {
                GlobalVariables.dress.SetLeftSleeve(tmpLeftSleeve);
            }
            if (tmpTop.listRightSleeves.Count > 0)
            {
                GlobalVariables.dress.SetRightSleeve(tmpRightSleeve);
            }
            GlobalVariables.dress.SetDressTop(tmpTop);
            GlobalVariables.dress.SetBelt(tmpBelt);
            // Makes belts the active part type and clears any accessory choice.
            GlobalVariables.typeOfDressPart = "DressBelts";
            GlobalVariables.typeOfAccessories = string.Empty;
            GlobalVariables.currentAccessories = null;

            GlobalVariables.currentAccessories = null;
            // Returns the model to its starting rotation, then the sleeve buttons are disabled.
            GameObject.Find("ScriptsHolder").GetComponent<RotationOfModel>().ResotreHorisontalRotation();
            GameObject.Find("ScriptsHolder").GetComponent<RotationOfModel>().SetAngleForRotation("StartPosition");
            GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>().DisableLeftRightSleeveButtons();
            currentOrder = null;
        }

        /// <summary>
        /// Entry point for the share capture; the work needs frame-end waits, so it runs as a
        /// coroutine.
        /// </summary>
        public void GetCurrentScreen()
        {
            StartCoroutine(SaveCurrentScreen());
        }

        /// <summary>
        /// With true, shows WaterMark and hides the bottom menu, rotation arrows, SelectModels and
        /// TextShare. With false, hides the watermark, restores the bottom menu and arrows and
        /// opens the SharePicture menu; SelectModels and TextShare are changed only on the true
        /// branch.
        /// </summary>
        public void DisableUIForShare(bool disable)
        {
            GameObject.Find("Canvas").transform.Find("WaterMark").gameObject.SetActive(disable);
            GameObject.Find("Canvas").transform.Find("OtherPartsOfMenu").Find("BottomMenu").gameObject.SetActive(!disable);
            menuManagerScript.arrowsToRotate.SetActive(!disable);

            if (!disable)
            {
                Menu menu = GameObject.Find("Canvas").transform.Find("SharePicture").GetComponent<Menu>();
                menuManagerScript.ShowMenu(menu);
            }
            else
            {
                GameObject.Find("Canvas").transform.Find("SelectModels").gameObject.SetActive(!disable);
                GameObject.Find("Canvas").transform.Find("TextShare").gameObject.SetActive(!disable);
            }
        }

        /// <summary>
        /// With true, hides the arrows, OtherPartsOfMenu and SelectModels; with false, restores
        /// only the arrows and OtherPartsOfMenu.
        /// </summary>
        public void DisableUIForThumb(bool disable)
        {
            menuManagerScript.arrowsToRotate.SetActive(!disable);
            if (disable)
            {
                GameObject.Find("Canvas").transform.Find("OtherPartsOfMenu").gameObject.SetActive(!disable);
                GameObject.Find("Canvas").transform.Find("SelectModels").gameObject.SetActive(!disable);
            }
            else
            {
                GameObject.Find("Canvas").transform.Find("OtherPartsOfMenu").gameObject.SetActive(!disable);
            }
        }

        /// <summary>
        /// Captures a centered strip of the screen with a 1:2 aspect. On a 1080x1920 screen width
        /// is 960 and height 1920, so the read starts at x (1080-960)/2 = 60, covers 960x1920, and
        /// is then scaled to 128x256.
        /// </summary>
        IEnumerator SaveFrame(int id)
        {
            savedFrame = false;
            creatingTexture = true;
            DisableUIForThumb(true);
            // The UI was hidden in this frame, so reading only after the frame ends gives pixels
            // rendered without it.
            yield return new WaitForEndOfFrame();
            float width = Screen.height / 2f;
            float height = width * 2;
            Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false); 
            tex.ReadPixels(new Rect((Screen.width - width)/2, 0, width, height), 0, 0);
            tex.Apply();
            TextureScale.Bilinear(tex, 128, 256);

             // Encode texture into PNG
            byte[] bytes = tex.EncodeToPNG();

            string playerUserName = string.Empty;
            if(PlayerPrefs.HasKey("user"))
            {
                playerUserName = PlayerPrefs.GetString("user");
            }
            // The folder is under Application.dataPath, which in the editor is the project's
            // Assets folder.
            string filePath = Path.Combine(Application.dataPath, "DressDesignerProject/Resources/SAVED_DESIGNS/thumbnails");
 
            if (!File.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            // Negative ids from standard clothes give names such as Design_-3.png.
            filePath = Path.Combine(filePath, "Design_" + id.ToString() + ".png");
            File.WriteAllBytes(filePath, bytes);
            
                
            // After one more frame the texture is freed, the UI and main menu come back, and
            // savedFrame turns true only a frame later, which is when a waiting
            // CreateThumbForCurrentElement can go on.
            yield return new WaitForEndOfFrame();
            Destroy(tex);
            DisableUIForThumb(false);
            creatingTexture = false;
            GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>().ShowMenu(GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>().mainMenu);
            yield return null;
            savedFrame = true;
        }

        /// <summary>
        /// For a loaded design the store picker is skipped: the order is looked up by design id,
        /// first under "Dresses" and then in the standard clothes (last match wins in each), its
        /// store name is found, and SaveToShop runs. Otherwise the shops panel animator's "Open"
        /// bool is set. With no "Dresses" key or no matching order, nothing happens.
        /// </summary>
        public void OpenShopsMenu(bool open)
        {
            ScrollMenager s = GameObject.Find("3DScroll").transform.Find("ScrollHolder").GetComponent<ScrollMenager>();
            if (s.fromLoad)
            {
                
                int idOfDesign = s.currentSaveItem.indexName;
                if (GlobalVariables.dicOfClothOredersByCategories.ContainsKey("Dresses"))
                {
                    ClothesOrder tmpOrder = null;
                    for (int i = 0; i < GlobalVariables.dicOfClothOredersByCategories["Dresses"].Count; i++)
                    {

                        if (GlobalVariables.dicOfClothOredersByCategories["Dresses"][i].XML_ID == idOfDesign)
                        {
                            tmpOrder = GlobalVariables.dicOfClothOredersByCategories["Dresses"][i];
                        }
                    }
                    if (tmpOrder == null)
                    {
                        foreach (ClothesOrder co in GlobalVariables.listOfStandardClothes)
                        {
                            if (co.XML_ID == idOfDesign)
                            {
                                tmpOrder = co;
                            }
                        }
                    }
                    if (tmpOrder != null)
                    {
                        string nameOfStore = string.Empty;
                        foreach (Store store in GlobalVariables.listOfStores)
                        {
                            if (store.id == tmpOrder.idOfStore)
                            {
                                // Left empty if no store has the order's idOfStore; SaveToShop
                                // still keeps the loaded id because fromLoad is true.
                                nameOfStore = store.nameOfStore;
                            }
                        }
                        SaveToShop(nameOfStore);
                    }
                }
            }
            else
            {
                // CreateThumbForCurrentElement ends with OpenShopsMenu(false); SaveToShop has
                // cleared fromLoad by then, so that call only closes this panel.
                shopsAnimator.SetBool("Open", open);
            }
        }

        /// <summary>
        /// Picks the design id. A loaded design keeps its indexName. A new store design gets the
        /// highest indexName in listSaveItem plus one (saves 3, 7, 5 give 8; an empty list gives
        /// 1). An empty shop name marks a standard item: starting from 0 it takes the lowest XML_ID
        /// below zero and subtracts one (ids -1 and -4 give -5; no negative ids give -1).
        /// SaveDressOrder later relies on this sign split.
        /// </summary>
        public void SaveToShop(string nameOfShop)
        {
            ScrollMenager s = GameObject.Find("3DScroll").transform.Find("ScrollHolder").GetComponent<ScrollMenager>();
            int maxIndex = 0;
            if (s.fromLoad)
            {
                maxIndex = s.currentSaveItem.indexName;
            }
            else
            {
                if (nameOfShop != string.Empty)
                {
                    foreach (SaveItem ss in GlobalVariables.listSaveItem)
                    {
                        if (ss.indexName > maxIndex)
                        {
                            maxIndex = ss.indexName;
                        }
                    }
                    maxIndex = maxIndex + 1;
                }
                else
                {
                    for (int i = 0; i < GlobalVariables.listOfStandardClothes.Count; i++)
                    {
                        ClothesOrder tmpOrder = GlobalVariables.listOfStandardClothes[i];
                        if (tmpOrder.XML_ID < maxIndex)
                        {
                            maxIndex = tmpOrder.XML_ID;
                        }
                        Debug.Log("tmpOrder ID " + tmpOrder.XML_ID);
                    }
                    maxIndex = maxIndex - 1;
                }
                
            }
            // SaveFrame runs up to its first yield right away, setting savedFrame false and hiding
            // the UI before the design and order are saved.
            StartCoroutine(SaveFrame(maxIndex));
            Parser.SaveCurrentDesign(maxIndex);
            // Stays -1 when no store carries the name, as with the empty name used for standard
            // clothes; with duplicate names the last one wins.
            int idOfShop = -1;
            foreach (Store st in GlobalVariables.listOfStores)
            {
                if (st.nameOfStore == nameOfShop)
                {
                    idOfShop = st.id;
                }
            }
            if (currentOrder == null)
            {
                currentOrder = new ClothesOrder();
            }
            // Applies the chosen id and store to the order that SaveDressOrder reads from the
            // input fields.
            currentOrder.XML_ID = maxIndex;
            currentOrder.idOfStore = idOfShop;
          
            SaveDressOrder(currentOrder);
            // Cleared so a later save computes a fresh id instead of overwriting the loaded
            // design.
            s.fromLoad = false;
        }

        /// <summary>
        /// The parameter hides the field of the same name, so everything here works on the
        /// argument. Values are parsed from the inputs, the parts are saved, the order is placed in
        /// the global collections and Parser.SaveClothOrders writes them all.
        /// </summary>
        public void SaveDressOrder(ClothesOrder currentOrder)
        {
            int savedId = currentOrder.XML_ID;
            currentOrder.buyPrice = int.Parse(price.text);
            currentOrder.itemSellPrice = int.Parse(sellPrice.text);
            currentOrder.itemSellExp = int.Parse(sellExp.text);
            currentOrder.level = int.Parse(unlockOnLvl.text);
            currentOrder.timeForLearning = int.Parse(designTime.text);
            currentOrder.numOfSecToFinishOrder = int.Parse(orderTime.text);
            currentOrder.learningPrice = int.Parse(designPrice.text);
            currentOrder.numberOfClothes = int.Parse(numOfClothes.text);
            Parser.SaveCurrentDressOrderParts(currentOrder, createTextures.isOn);
            if (GlobalVariables.dicOfClothOredersByCategories == null)
            {
               GlobalVariables.dicOfClothOredersByCategories = new Dictionary<string, List<ClothesOrder>>();
            }
            // Ids of zero or more go under "Dresses", negative ids into listOfStandardClothes. In
            // either list an entry with the same XML_ID (the last one found) is removed and the
            // order is appended, so a re-saved order moves to the end.
            if (savedId >= 0)
            {
                if(GlobalVariables.dicOfClothOredersByCategories.ContainsKey("Dresses"))
                {
                    int indexOfDressToRemove = -1;
                    for (int i = 0; i < GlobalVariables.dicOfClothOredersByCategories["Dresses"].Count; i++ )
                    {
                        ClothesOrder tmpOrder = GlobalVariables.dicOfClothOredersByCategories["Dresses"][i];
                        if(tmpOrder.XML_ID == currentOrder.XML_ID)
                        {
                            indexOfDressToRemove = i;
                        }
                    }
                    if (indexOfDressToRemove != -1)
                    {
                        GlobalVariables.dicOfClothOredersByCategories["Dresses"].RemoveAt(indexOfDressToRemove);
                    }
                    GlobalVariables.dicOfClothOredersByCategories["Dresses"].Add(currentOrder);
                }
                else
                {
                    List<ClothesOrder> tmpListC = new List<ClothesOrder>();
                    tmpListC.Add(currentOrder);
                    GlobalVariables.dicOfClothOredersByCategories.Add("Dresses", tmpListC);
                }
            }
            else
            {
                int indexOfStandardClot = -1;
                for (int i = 0; i < GlobalVariables.listOfStandardClothes.Count; i++ )
                {
                    if(GlobalVariables.listOfStandardClothes[i].XML_ID == currentOrder.XML_ID)
                    {
                        indexOfStandardClot = i;
                    }
                }
                if(indexOfStandardClot != -1)
                {
                    GlobalVariables.listOfStandardClothes.RemoveAt(indexOfStandardClot);
                }
                GlobalVariables.listOfStandardClothes.Add(currentOrder);
            }
            Parser.SaveClothOrders();
            if (createThumb.isOn)
            {
                // The thumbnail is named from savedId, so it matches the order's XML_ID, e.g.
                // Order_8.png.
                StartCoroutine(CreateThumbForCurrentElement(savedId));
            }
        }

        /// <summary>
        /// Renders the camera once into renderTexture and reads it into a new originalTexture; the
        /// two-argument Texture2D constructor gives a format with alpha, which CreateThumb later
        /// fills. The target is cleared to white while still active, then the previous active
        /// target and the camera's screen output are restored.
        /// </summary>
        private void CreateThumbImage()
        {
            mainCamera.targetTexture = renderTexture;
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = mainCamera.targetTexture;
            mainCamera.Render();

            if (originalTexture != null)
            {
                Destroy(originalTexture);
            }
            originalTexture = new Texture2D(mainCamera.targetTexture.width, mainCamera.targetTexture.height);
            originalTexture.ReadPixels(new Rect(0, 0, mainCamera.targetTexture.width, mainCamera.targetTexture.height), 0, 0);
            originalTexture.Apply();
            GL.Clear(true, true, Color.white);
            RenderTexture.active = currentRT;


            mainCamera.targetTexture = null;
        }

        /// <summary>
        /// Walks the hierarchy depth-first. Objects that are active (own flag only) and whose name
        /// has no "Shadow" get every shared material switched to the "Depth" shader. Children are
        /// still visited when their parent is skipped. Shared materials are changed, so every
        /// renderer using them changes as well.
        /// </summary>
        private void ChangeToDepthShader(Transform root)
        {

            if (root.gameObject.activeSelf && !root.name.Contains("Shadow"))
            {

                MeshRenderer r = root.GetComponent<MeshRenderer>();
                if (r != null)
                {
                    foreach (Material mat in r.sharedMaterials)
                    {
                        if (!listOfOldShaders.ContainsKey(mat.GetInstanceID()))
                        {
                            listOfOldShaders.Add(mat.GetInstanceID(), mat.shader);
                        }
                        mat.shader = GlobalVariables.dicOfShaders["Depth"];
                    }
                }
            }
            foreach (Transform childObject in root)
            {
                ChangeToDepthShader(childObject);
            }


        }

        /// <summary>
        /// Same render-and-read steps as CreateThumbImage, but into depthTexture while the model
        /// wears the depth shader.
        /// </summary>
        private void CreateDepthImage()
        {

            mainCamera.targetTexture = renderTexture;
            RenderTexture currentRT = RenderTexture.active;
            RenderTexture.active = mainCamera.targetTexture;
            mainCamera.Render();

            if (depthTexture != null)
            {
                Destroy(depthTexture);
            }
            depthTexture = new Texture2D(mainCamera.targetTexture.width, mainCamera.targetTexture.height);
            depthTexture.ReadPixels(new Rect(0, 0, mainCamera.targetTexture.width, mainCamera.targetTexture.height), 0, 0);
            depthTexture.Apply();

            GL.Clear(true, true, Color.white);
            RenderTexture.active = currentRT;
            mainCamera.targetTexture = null;
        }

        /// <summary>
        /// Uses the same filter as ChangeToDepthShader, so it must run while active flags and names
        /// match those of the swap; each material's shader is looked up by instance id, and every
        /// visited material needs an entry in listOfOldShaders.
        /// </summary>
        private void ReturnOldShader(Transform root)
        {
            if (root.gameObject.activeSelf && !root.name.Contains("Shadow"))
            {

                MeshRenderer r = root.GetComponent<MeshRenderer>();
                if (r != null)
                {
                    Material[] newShaders = new Material[r.sharedMaterials.Length];
                    int index = 0;
                    foreach (Material mat in r.sharedMaterials)
                    {
                        Shader s = listOfOldShaders[mat.GetInstanceID()];
                        mat.shader = s;
                        newShaders[index] = mat;
                        index++;
                    }
                    // Writes the shared-material array back to the renderer after each shader is
                    // restored.
                    r.sharedMaterials = newShaders;
                    
                }
            }
            foreach (Transform childObject in root)
            {
                ReturnOldShader(childObject);
            }
        }

        /// <summary>
        /// Copies each depth pixel's alpha onto the color pixel at the same index; both textures
        /// were read from renderTexture, so their sizes match. Apply(false, false) skips mipmap
        /// updates and keeps the texture readable for EncodeToPNG.
        /// </summary>
        public void CreateThumb()
        {
            Color[] pixelsDepth = depthTexture.GetPixels();
            Color[] tmpPixels = originalTexture.GetPixels();
            int index = 0;
            foreach (Color c in pixelsDepth)
            {
                tmpPixels[index].a = c.a;
                index++;
            }
            originalTexture.SetPixels(tmpPixels);
            originalTexture.Apply(false,false);
        }

        /// <summary>
        /// Waits until SaveFrame has finished, then hides the UI, renders the color image, records
        /// and swaps shaders with the room hidden, renders depth, shows the room, merges alpha and
        /// saves Order_&lt;id&gt;.png. Shaders are restored only after the save, and after three
        /// more frames popup message 5 is shown and the shops panel closed.
        /// </summary>
        private IEnumerator CreateThumbForCurrentElement(int idOfClothOrder)
        {
            while(!savedFrame)
            {
                yield return null;
            }
            DisableUIForThumb(true);
            yield return new WaitForEndOfFrame();
            CreateThumbImage();
            // Cleared before the swap so ids from an earlier thumbnail can't hand back a depth
            // shader.
            listOfOldShaders.Clear();
            rootOfRoom.SetActive(false);
            ChangeToDepthShader(rootOfModel);
            yield return new WaitForEndOfFrame();
            CreateDepthImage();
            rootOfRoom.SetActive(true);
            yield return new WaitForEndOfFrame();
            CreateThumb();
            yield return new WaitForEndOfFrame();
            SaveToResources("Order_" + idOfClothOrder);
            ReturnOldShader(rootOfModel);
            DisableUIForThumb(false);
            yield return null;
            yield return null;
            yield return null;
            menuManagerScript.ShowMessageOnPopup(5);
            OpenShopsMenu(false);
        }

        /// <summary>
        /// Writes originalTexture as PNG to Resources/OrderThumbs/Dresses under
        /// Application.dataPath, creating each folder level and deleting an existing file of the
        /// same name first.
        /// </summary>
        public void SaveToResources(string nameOfElement)
        {
            byte[] bytes = originalTexture.EncodeToPNG();

            string filePath = Path.Combine(Application.dataPath, "Resources");
            filePath = Path.Combine(filePath, "OrderThumbs");
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            filePath = Path.Combine(filePath, "Dresses");
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            if (File.Exists(filePath + "/" + nameOfElement + ".png"))
            {
                File.Delete(filePath + "/" + nameOfElement + ".png");
            }
            filePath = Path.Combine(filePath, nameOfElement + ".png");
            File.WriteAllBytes(filePath, bytes);

            mainCamera.targetTexture = null;
        }

        /// <summary>
        /// Makes two captures: a square one with the frame set for a square, then a full-screen
        /// one. Each capture comes after an end-of-frame wait, so the UI or frame change made just
        /// before it is already on screen.
        /// </summary>
        IEnumerator SaveCurrentScreen()
        {
           
            creatingTexture = true;
            DisableUIForShare(true);
            yield return new WaitForEndOfFrame();
            SetPaspartu(true);
            yield return new WaitForEndOfFrame();
            CreateTextures(true);
            // false selects the square holder, which is fed the square texture just made; the true
            // call below feeds the full-screen one.
            SetTextureToFaceInstagramHolders(false);
            SetPaspartu(false);
            yield return new WaitForEndOfFrame();
            CreateTextures(false);
            SetTextureToFaceInstagramHolders(true);
            DisableUIForShare(false);
            creatingTexture = false;
        }

        /// <summary>
        /// true sets the full-screen texture on ImageForFaceTwitter, false sets the square one on
        /// ImageForInstagram. The old sprite is destroyed first, and the new one covers the whole
        /// texture with its pivot at the bottom-left corner.
        /// </summary>
        public void SetTextureToFaceInstagramHolders(bool isFaceHolder)
        {
            int width = Screen.width;
            int height = Screen.height;
            if (isFaceHolder)
            {
                GameObject _imageForFaceTwitter = GameObject.Find("Canvas").gameObject.transform.Find("SharePicture").Find("Holder").Find("ImageForFaceTwitter").gameObject;
                Image tmpImgFaceTwitter = _imageForFaceTwitter.GetComponent<Image>();
                if (tmpImgFaceTwitter.sprite != null)
                {
                    Destroy(tmpImgFaceTwitter.sprite);
                }
                Sprite mySprite = new Sprite();
                int newYSize = texForShareFace.height - (int)((texForShareFace.height) * 0.4f);
                int newYPososition = (width - newYSize) / 2;
                mySprite = Sprite.Create(texForShareFace, new Rect(0, 0, texForShareFace.width, texForShareFace.height), new Vector2(0, 0));
                tmpImgFaceTwitter.sprite = mySprite;
            }
            else
            {

                GameObject _imageForInstagram = GameObject.Find("Canvas").gameObject.transform.Find("SharePicture").Find("Holder").Find("ImageForInstagram").gameObject;
                Image tmpImgInstagram = _imageForInstagram.GetComponent<Image>();
                if (tmpImgInstagram.sprite != null)
                {
                    Destroy(tmpImgInstagram.sprite);
                }
                Sprite mySprite = new Sprite();
                int newYSize = texForShareInstagram.height - (int)((texForShareInstagram.height) * 0.4f);
                int newYPososition = (width - newYSize) / 2;
                mySprite = Sprite.Create(texForShareInstagram, new Rect(0, 0, texForShareInstagram.width, texForShareInstagram.height), new Vector2(0, 0));
                tmpImgInstagram.sprite = mySprite;
            }
            
        }

        /// <summary>
        /// Reads from the current frame, so callers run it after WaitForEndOfFrame. The square read
        /// is width by width, centered vertically: on 1080x1920 YPosition is (1920-1080)/2 = 420,
        /// so rows 420 to 1499 are kept. Each branch also writes its PNG to a fixed file under
        /// persistentDataPath.
        /// </summary>
        public void CreateTextures(bool isSquare)
        {
            int width = Screen.width;
            int height = Screen.height;
            if (isSquare)
            {
                if (texForShareInstagram != null)
                {
                    Destroy(texForShareInstagram);
                }
                texForShareInstagram = new Texture2D(width, width, TextureFormat.RGB24, false);
                int YPosition = (height - width) / 2;
                
                texForShareInstagram.ReadPixels(new Rect(0,YPosition, width, width), 0, 0);
                texForShareInstagram.Apply();
                byte[] bytes = texForShareInstagram.EncodeToPNG();
                File.WriteAllBytes(Application.persistentDataPath + "/SaveForShareInstagram.png", bytes);
            }
            else
            {        
                if (texForShareFace != null)
                {
                    Destroy(texForShareFace);
                }
                texForShareFace = new Texture2D(width, height, TextureFormat.RGB24, false);
                texForShareFace.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

                texForShareFace.Apply();
                byte[] bytes = texForShareFace.EncodeToPNG();
                File.WriteAllBytes(Application.persistentDataPath + "/SaveForShareFacebookTwiter.png", bytes);
            }
           
        }

        /// <summary>
        /// For a square, anchors the frame to the central band whose height equals the screen
        /// width. On 1080x1920, factorY is 1 - 1080/1920 = 0.4375, giving anchors 0.21875 to
        /// 0.78125; 0.21875 x 1920 = 420 and the band is 1080 pixels, matching CreateTextures'
        /// square read. Otherwise the anchors span the full screen.
        /// </summary>
        public void SetPaspartu(bool isSquare)
        {
            RectTransform paspartu = GameObject.Find("Canvas").transform.Find("WaterMark").Find("Paspartu").GetComponent<RectTransform>();
            int width = Screen.width;
            int height = Screen.height;
            if(isSquare)
            {
                int newYsize = (height - width) / 2;
                float factorY = 1 - ((float)width / (float)height);

                paspartu.anchorMax = new Vector2(1, 1f - (factorY / 2f));
                paspartu.anchorMin = new Vector2(0, (factorY / 2f));
                paspartu.sizeDelta = new Vector2(1, 1);
            }
            else
            {
                paspartu.anchorMax = new Vector2(1, 1);
                paspartu.anchorMin = new Vector2(0, 0);
                paspartu.sizeDelta = new Vector2(1, 1);
            }
        }
    }
}
