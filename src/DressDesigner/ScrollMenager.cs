/*
 * Runs a horizontally dragged 3D carousel of scroll items, seen through its own UI camera,
 * together with the dress-editing menus that drive it. Update sends mouse presses and releases
 * through raycasts on guiCamera. A press decides whether the gesture is a tap on a Lock or
 * DressPart object or a drag, and a release fires the tap only if it is still valid. MoveScroll
 * turns drag distance into a decaying force that scrubs each item's "ScrollTexture" animation.
 * RefreshScroll is the main entry when a dress part, color channel, pattern or accessory type is
 * chosen, and most state is shared through GlobalVariables fields.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DressDesigner
{
    public class ScrollMenager : MonoBehaviour
    {
        /// <summary>
        /// The item whose Background material was last given the "Selected" properties.
        /// ClearSelectedItem only reverts an object that matches this field.
        /// </summary>
        public GameObject currentSelectedScrollItem;
        /// <summary>
        /// Found in Start as the "UiCameraScroll" child of this object's parent. Every raycast and
        /// screen-to-world conversion in this class goes through it.
        /// </summary>
        Camera guiCamera;
        public bool scrollOpen;

        public Color startColor;

        public bool HAS_TILLING;

        /// <summary>
        /// Mouse x in screen pixels. While dragging, StartX is moved up to EndX every frame, so
        /// force grows by per-frame deltas rather than by the total distance from the press.
        /// </summary>
        float StartX;
        float EndX;
        /// <summary>
        /// Signed scroll velocity. Dragging adds to it, each frame multiplies it by 0.8, and it is
        /// zeroed once its magnitude is 0.00001 or less.
        /// </summary>
        float force;
        /// <summary>
        /// True when the current gesture counts as a drag. A release then fires no tap.
        /// </summary>
        bool isScrollMode;
        float frameCount = 120;
        [Range(0f, 3f)]
        public float sizeOfSlider;
        /// <summary>
        /// The sizeOfSlider value last applied. Start sets it to 0, so the first Scale3DScroll call
        /// rescales unless sizeOfSlider is also 0.
        /// </summary>
        float lastScale;
        string animationName = "ScrollTexture";
        /// <summary>
        /// The object hit when the button went down. ScrollItemRelesed compares it by name with the
        /// object under the cursor on release.
        /// </summary>
        GameObject clickedOn;

        /// <summary>
        /// While either flag is true, MoveScroll plays no item animation. A positive force clears
        /// startStop and a negative force clears endStop, so only movement in the other direction
        /// resumes scrolling.
        /// </summary>
        public bool startStop;
        public bool endStop;
        [Range(0f, 240f)]
        public float speed;

        private CameraMenager cameraMenagerScript;
        private AccessoriesMenager accessoriesMenagerScript;
        private MenuMenager menuMenagerScript;
        private MaterialMenager materialMenagerScript;
        /// <summary>
        /// The material-edit button currently shown selected. At most one is highlighted at a time.
        /// </summary>
        GameObject selectedMaterialPart;

        public List<Sprite> listOfStoreLogo;
        public SaveItem currentSaveItem;

        public bool fromLoad;

        /// <summary>
        /// Caches the manager components from "ScriptsHolder" and the scroll camera. These must
        /// exist before Update or RefreshScroll use them. Start also clears the accessory type,
        /// resets every item's materials and applies the first scale.
        /// </summary>
        void Start()
        {
            scrollOpen = false;
            menuMenagerScript = GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>();
            materialMenagerScript = GameObject.Find("ScriptsHolder").GetComponent<MaterialMenager>();
            menuMenagerScript = GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>();
            cameraMenagerScript = GameObject.Find("ScriptsHolder").GetComponent<CameraMenager>();
            accessoriesMenagerScript = GameObject.Find("ScriptsHolder").GetComponent<AccessoriesMenager>();
            guiCamera = transform.parent.Find("UiCameraScroll").GetComponent<Camera>();

            lastScale = 0;

            GlobalVariables.typeOfAccessories = string.Empty;

            ResetColorsAndTextures();
            Scale3DScroll();
        }
        /// <summary>
        /// Input is handled only while scrollOpen mirrors an open Animator. MoveScroll runs every
        /// open frame, even with no button held, so a released drag keeps gliding and decaying.
        /// </summary>
        void Update()
        {
            if (scrollOpen)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ScrollItemPressed();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ScrollItemRelesed();
                }
                MoveScroll();
            }
        }

        /// <summary>
        /// Removes a design from the saved list and from storage, deletes its matching cloth order
        /// with that order's image files, then persists both lists through Parser.
        /// </summary>
        public void RemoveSavedDesign(SaveItem saveItem)
        {
             GlobalVariables.listSaveItem.Remove(saveItem);
            
           
            // A negative index marks a design kept in PlayerPrefs. It is flagged "deleted" rather
            // than removed, and only non-negative indexes have an xml file and a thumbnail to
            // delete; the order goes either way.
            if (saveItem.indexName < 0)
            {
                PlayerPrefs.SetString("Design_" + saveItem.indexName, "deleted");
                
            }
            else
            {
                // Both paths sit under Application.dataPath. A missing file is only logged, so the
                // rest of the removal still runs.
                string fullPath = Path.Combine(Application.dataPath, @"DressDesignerProject/Resources/SAVED_DESIGNS/Design_" + saveItem.indexName  + ".xml");
                string fullPathThumb = Path.Combine(Application.dataPath, @"DressDesignerProject/Resources/SAVED_DESIGNS/thumbnails/Design_" + saveItem.indexName + ".png");
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }
                else
                {
                    Debug.Log("Ne postoji putanja do xml gde se cuvaju podaci o dizajnu:  " + fullPath);
                }

                if (File.Exists(fullPathThumb))
                {
                    File.Delete(fullPathThumb);
                }
                else
                {
                    Debug.Log("Ne postoji putanja do thumbnaila za sacuvan dizajn:  " + fullPathThumb);
                }
            }
            // DeleteOrder runs before the two Parser saves, so the order lists they write no
            // longer hold this design's order.
            DeleteOrder(saveItem);
            GlobalVariables.listSaveItem.Remove(saveItem);
            Parser.UpadateSavedItems();
            Parser.SaveClothOrders();
        }
        /// <summary>
        /// Looks for the order whose XML_ID equals the design's indexName, first in the "Dresses"
        /// category and then in listOfStandardClothes. If it is found, the order is removed from
        /// its list and its thumbnail and per-part diffuse textures are deleted. If nothing
        /// matches, no files are touched.
        /// </summary>
        void DeleteOrder(SaveItem sItem)
        {
            ClothesOrder cOrderToDelete = null;
            String path = String.Empty;
            int index = -1;
            // The dictionary must contain a "Dresses" key. If several orders share the XML_ID, the
            // loop keeps the last match's index.
            for (int i = 0; i < GlobalVariables.dicOfClothOredersByCategories["Dresses"].Count; i++)
            {
                if (GlobalVariables.dicOfClothOredersByCategories["Dresses"][i].XML_ID == sItem.indexName)
                {
                    index = i;
                }
            }

            if (index != -1)
            {
                cOrderToDelete = GlobalVariables.dicOfClothOredersByCategories["Dresses"][index];
                GlobalVariables.dicOfClothOredersByCategories["Dresses"].RemoveAt(index);
            }
            else
            {
                // Reached only when no dress order matched, so index is still -1 on entry.
                for (int i = 0; i < GlobalVariables.listOfStandardClothes.Count; i++)
                {
                    if (GlobalVariables.listOfStandardClothes[i].XML_ID == sItem.indexName)
                    {
                        index = i;
                    }
                }

                if (index != -1)
                {
                    cOrderToDelete = GlobalVariables.listOfStandardClothes[index];
                    GlobalVariables.listOfStandardClothes.RemoveAt(index);
                }
            }

            if (cOrderToDelete != null)
            {
                path = Path.Combine(Parser.GetDataPath(true), @"OrderThumbs/Dresses/Order_" + cOrderToDelete.XML_ID + ".png");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                else
                {
                    Debug.Log("Ne postoji putanja do thumbnaila za sacuvan dizajn:  " + path);
                }
                foreach (DressPartDesign dpd in cOrderToDelete.desingOfParts)
                {
                    // The path is rebuilt on every iteration because the next line appends to it.
                    // For example, a part whose nameOfDiffuseTex is "Skirt" ends in
                    // "Orders/Dresses/Skirt.png".
                    path = Path.Combine(Parser.GetDataPath(true), @"Orders/Dresses/");
                    path += dpd.nameOfDiffuseTex + ".png";
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    else
                    {
                        Debug.Log("Ne postoji putanja do thumbnaila za sacuvan dizajn:  " + path);
                    }

                }
            }
        }

        /// <summary>
        /// Puts the whole ScrollHolder hierarchy on layer 13. ShowScroll puts it back on layer 10.
        /// </summary>
        public void HideScroll()
        {
            SetLayerRecursive(13, GameObject.Find("3DScroll").transform.Find("ScrollHolder").transform);
        }

        /// <summary>
        /// Sets the layer depth-first on the parent and every descendant. Recursion depth equals
        /// the hierarchy depth.
        /// </summary>
        public void SetLayerRecursive(int layer, Transform parent)
        {
            parent.gameObject.layer = layer;
            foreach (Transform t in parent.transform)
            {
                SetLayerRecursive(layer, t);
            }
        }

        public void ShowScroll()
        {
            SetLayerRecursive(10, GameObject.Find("3DScroll").transform.Find("ScrollHolder").transform);
        }

        /// <summary>
        /// For each direct child, material 0 of its "Background" renderer gets the "Deselected"
        /// properties, and material 1 loses its main texture and _BumpMap. Because sharedMaterials
        /// is edited, every renderer using those same materials changes too. Each child needs a
        /// Background with at least two materials.
        /// </summary>
        public void ResetColorsAndTextures()
        {
            foreach (Transform _scrollItem in transform)
            {
                _scrollItem.Find("Background").GetComponent<MeshRenderer>().sharedMaterials[0].CopyPropertiesFromMaterial(GlobalVariables.materials["Deselected"]);
                _scrollItem.Find("Background").GetComponent<MeshRenderer>().sharedMaterials[1].mainTexture = null;
                _scrollItem.Find("Background").GetComponent<MeshRenderer>().sharedMaterials[1].SetTexture("_BumpMap", null);
            }
        }

        /// <summary>
        /// Uniform scale is the aspect ratio times sizeOfSlider. For example, 1920x1080 gives about
        /// 1.778, and with sizeOfSlider 0.5 the scale is about 0.889. It is reapplied only when
        /// sizeOfSlider changes, so an aspect change alone does not rescale.
        /// </summary>
        public void Scale3DScroll()
        {
            float scale = (float)Screen.width / (float)Screen.height;

            if (lastScale != sizeOfSlider)
            {
                scale = scale * sizeOfSlider;
                gameObject.transform.localScale = new Vector3(scale, scale, scale);
                lastScale = sizeOfSlider;
            }
        }
        /// <summary>
        /// A tap fires only when the gesture never became a drag, something was hit on press, and
        /// the object under the cursor on release has the same name. A Lock hit goes to its
        /// parent's ScrollItem, while a DressPart hit goes to its own. clickedOnGUI is cleared on
        /// every release, even when nothing is hit.
        /// </summary>
        void ScrollItemRelesed()
        {
            GameObject clickedOnUp = Parser.RaycastFunction(Input.mousePosition, 1024, guiCamera);

            if (clickedOnUp != null)
            {
                if (!isScrollMode && clickedOn != null && clickedOnUp.name == clickedOn.name)
                {
                    if(clickedOn.name.Contains("Lock"))
                    {
                        clickedOn.transform.parent.GetComponent<ScrollItem>().OnLockClick();
                    }
                    else if(clickedOn.name.Contains("DressPart"))
                    {
                        clickedOn.GetComponent<ScrollItem>().OnScrollItemClick();
                    }

                }
            }
            GlobalVariables.clickedOnGUI = false;
        }

        /// <summary>
        /// A hit on a Lock or DressPart object starts a possible tap with isScrollMode false. Any
        /// other result, including no hit or the "3DScroll" surface, starts a drag. Only the three
        /// named cases set clickedOnGUI.
        /// </summary>
        void ScrollItemPressed()
        {
            clickedOn = Parser.RaycastFunction(Input.mousePosition, 1024, guiCamera);
            if (clickedOn != null && clickedOn.name == "3DScroll")
            {
                isScrollMode = true;
                GlobalVariables.clickedOnGUI = true;
            }
            if (clickedOn != null && clickedOn.name.Contains("Lock"))
            {
                isScrollMode = false;
                GlobalVariables.clickedOnGUI = true;
            }
            else if (clickedOn != null && clickedOn.name.Contains("DressPart"))
            {
                isScrollMode = false;
                GlobalVariables.clickedOnGUI = true;
            }
            else
                isScrollMode = true;
            
           
            // Both ends start at the press point, so the first drag frame measures from where the
            // button went down.
            StartX = EndX = Input.mousePosition.x;
        }


        /// <summary>
        /// Converts pixel deltas to world units by taking the world x of screen point (dx, 0, 0)
        /// minus the world x of the screen origin. A possible tap becomes a drag once this distance
        /// passes 5% of the pressed collider's width. Nothing is dragged while clickedOn is null,
        /// though any leftover force still decays.
        /// </summary>
        void MoveScroll()
        {
            if (Input.GetMouseButton(0))
            {
                if (clickedOn != null)
                {
                    float startMouse = guiCamera.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
                    if (!isScrollMode)
                    {
                        // For example, a collider 2 units wide switches to drag mode after more
                        // than 0.1 world units of horizontal movement. The later release then
                        // fires no tap.
                        if (Mathf.Abs((guiCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x - StartX, 0, 0)).x - startMouse)) > 0.05 * clickedOn.GetComponent<Collider>().bounds.size.x)
                        {
                            isScrollMode = true;
                        }
                    }
                    else
                    {
                        EndX = Input.mousePosition.x;
                        // StartX minus EndX is used, so a leftward move, where EndX is less than
                        // StartX, adds positive force. Items then receive the negated value in
                        // PlayFrame.
                        force = force + (guiCamera.ScreenToWorldPoint(new Vector3(StartX - EndX, 0, 0)).x - startMouse) * Time.deltaTime * speed;
                        StartX = EndX;
                    }       
                }
            }
            if (Mathf.Abs(force) > 0.00001)
            {
                // A blocked direction is released only by force of the opposite sign. The check
                // happens before the play step, so that same frame can already move.
                if (startStop && force > 0f)
                {
                    startStop = false;
                }
                else if (endStop && force < 0f)
                {
                    endStop = false;
                }
                if (!startStop && !endStop)
                {
                    foreach (Transform _scrollItem in transform)
                    {

                        // One PlayFrame coroutine starts per item on every moving frame. Each gets
                        // the negated force, frameCount, the item's ScrollItem and the child
                        // count.
                        StartCoroutine(_scrollItem.GetComponent<Animation>().PlayFrame(animationName, -force, frameCount, _scrollItem.GetComponent<ScrollItem>(), transform.childCount));
                    }
                }
                // Both branches decay by the same factor per frame. Starting from a force of 1.0,
                // it drops below the 0.00001 cutoff after 52 frames and is then zeroed, so the
                // glide's duration in seconds depends on frame rate.
                if (Input.GetMouseButton(0))
                {
                    force = force * (0.8f);
                }
                else
                {
                    force = force * (0.8f);
                }
            }
            else
            {
                force = 0;
            }
        }




        /// <summary>
        /// Closing clears partToRefresh, so the next RefreshScroll passes its "different part"
        /// check even for the same part. It also hides the match-sleeves button, since an empty
        /// name falls into DisableMetchSleeves' hide branch. Opening restores partToRefresh from
        /// partToRefreshLast.
        /// </summary>
        public void OpenScroll(bool open)
        {
            if (!open)
            {
                GlobalVariables.partToRefresh = string.Empty;
                DisableMetchSleeves(string.Empty);
            }
            else
            {
                GlobalVariables.partToRefresh = GlobalVariables.partToRefreshLast;
            }


            GameObject _scroll = GameObject.Find("3DScroll");
            GameObject holder = _scroll.transform.Find("ScrollHolder").gameObject;

            // If the holder is already open, opening again fires the "Refresh" trigger instead of
            // setting IsOpen a second time.
            if (open && holder.GetComponent<Animator>().GetBool("IsOpen") == open)
            {
                holder.GetComponent<Animator>().SetTrigger("Refresh");
            }
            else
            {
                holder.GetComponent<Animator>().SetBool("IsOpen", open);
            }
            // scrollOpen is read back from the Animator, and Update gates all input on it.
            scrollOpen = holder.GetComponent<Animator>().GetBool("IsOpen");
        }

        /// <summary>
        /// Passing currentSelectedScrollItem makes ClearSelectedItem's match always succeed, so the
        /// previous item reverts whenever one exists before the new one is highlighted.
        /// </summary>
        public void SetSelectedItem(GameObject selectedItem)
        {
            ClearSelectedItem(currentSelectedScrollItem);
            selectedItem.GetComponent<MeshRenderer>().sharedMaterials[0].CopyPropertiesFromMaterial(GlobalVariables.materials["Selected"]);
            currentSelectedScrollItem = selectedItem;
        }

        /// <summary>
        /// Reverts the material only when the argument is the current item. The field itself is not
        /// cleared.
        /// </summary>
        public void ClearSelectedItem(GameObject selectedItem)
        {
            if (currentSelectedScrollItem != null && currentSelectedScrollItem == selectedItem)
            {
                selectedItem.GetComponent<MeshRenderer>().sharedMaterials[0].CopyPropertiesFromMaterial(GlobalVariables.materials["Deselected"]);
            }
        }

        /// <summary>
        /// Deselects every item's Background without touching currentSelectedScrollItem.
        /// </summary>
        public void RefreshSelection()
        {
            foreach (Transform _scrollItem in transform)
            {
                _scrollItem.Find("Background").GetComponent<MeshRenderer>().sharedMaterials[0].CopyPropertiesFromMaterial(GlobalVariables.materials["Deselected"]);
            }
        }

        /// <summary>
        /// Runs only when this object's Animator reports IsOpen. It zeroes force and plays each
        /// item with a zero force. It then calls SetStartNum on every item and spreads them out
        /// with SetStartPosition.
        /// </summary>
        public void RefreshScrollFromAnimation()
        {
            if (transform.GetComponent<Animator>().GetBool("IsOpen"))
            {
                GameObject _scroll = GameObject.Find("3DScroll");
                GameObject holder = _scroll.transform.Find("ScrollHolder").gameObject;
                RefreshSelection();
                force = 0;
                foreach (Transform _scrollItem in transform)
                {
                    StartCoroutine(_scrollItem.GetComponent<Animation>().PlayFrame(animationName, -force, frameCount, _scrollItem.GetComponent<ScrollItem>(),transform.childCount));
                }
                foreach (Transform _scrollItem in transform)
                {
                    _scrollItem.GetComponent<ScrollItem>().SetStartNum();
                }
                SetStartPosition();
            }
        }

        /// <summary>
        /// The button set comes from the accessory editor when an accessory is current, otherwise
        /// from the dress editor. Names map as Detail to NormalDetail and Red, Green or Blue to
        /// Color1, Color2 or Color3. Any other partToRefresh value leaves the previous highlight
        /// unchanged.
        /// </summary>
        public void SelectMaterialPartToChange()
        {
            GameObject root = null;
            if(GlobalVariables.currentAccessories != null)
            {
                root = GameObject.Find("Canvas").transform.Find("EditMaterialAccessories").Find("Holder").Find("ButtonsHolder").gameObject;
            }
            else
            {
                root = GameObject.Find("Canvas").transform.Find("EditMaterialDress").Find("Holder").Find("ButtonsHolder").gameObject;
            }
            switch (GlobalVariables.partToRefresh)
            {
                case "Pattern":
                        SelectDeselect(root.transform.Find("Pattern").gameObject);
                    break;
                case "Detail":
                        SelectDeselect(root.transform.Find("NormalDetail").gameObject);
                    break;
                case "RedColor":
                        SelectDeselect(root.transform.Find("Color1").gameObject);
                    break;
                case "GreenColor":
                        SelectDeselect(root.transform.Find("Color2").gameObject);
                    break;
                case "BlueColor":
                        SelectDeselect(root.transform.Find("Color3").gameObject);
                    break;
            }

        }

        /// <summary>
        /// Swaps the Deselect and Select images so only this button shows as selected.
        /// </summary>
        public void SelectDeselect(GameObject parent)
        {
            DeselectCurrentSelected();
            parent.transform.Find("Deselect").GetComponent<Image>().enabled = false;
            parent.transform.Find("Select").GetComponent<Image>().enabled = true;
            selectedMaterialPart = parent;
        }

        public void DeselectCurrentSelected()
        {
            if (selectedMaterialPart != null)
            {
                selectedMaterialPart.transform.Find("Deselect").GetComponent<Image>().enabled =true;
                selectedMaterialPart.transform.Find("Select").GetComponent<Image>().enabled = false;
                selectedMaterialPart = null;
            }
        }

        public void RefreshScrollForAccessories()
        {
            Debug.Log("typeOfAccessories "+ GlobalVariables.typeOfAccessories);
            RefreshScroll(GlobalVariables.typeOfAccessories);
        }
        /// <summary>
        /// Both fields are cleared so RefreshScroll's equality check passes for the same part
        /// again. If last was already empty, RefreshScroll("") finds partToRefresh equal to "" and
        /// does nothing.
        /// </summary>
        public void RefreshScrollAfterUnlockAll()
        {
            string last = GlobalVariables.partToRefreshLast;
            GlobalVariables.partToRefreshLast = string.Empty;
            GlobalVariables.partToRefresh = string.Empty;
            RefreshScroll(last);
        }

        /// <summary>
        /// A non-empty name is remembered in partToRefreshLast even when the rest is skipped. The
        /// body runs only when no material animation is playing and the part differs from
        /// partToRefresh, so repeated calls for the shown part do nothing.
        /// </summary>
        public void RefreshScroll(string typeOfDressPart)
        {
            if(typeOfDressPart != string.Empty)
                GlobalVariables.partToRefreshLast = typeOfDressPart;
            if (!materialMenagerScript.animateMaterial &&  GlobalVariables.partToRefresh != typeOfDressPart)
            {
                DisableMetchSleeves(typeOfDressPart);
                ResetColorsAndTextures();
                // Set before SelectMaterialPartToChange, which reads partToRefresh to pick the
                // button to highlight.
                GlobalVariables.partToRefresh = typeOfDressPart;
                
                SelectMaterialPartToChange();

                Material refToMaterialNew = null;
                // Rhinestones and Ribbons count as accessory types. They zoom the camera, record
                // the type, and either clear the placing accessory or copy the current accessory's
                // values into it, depending on changeMesh.
                if (typeOfDressPart == "Rhinestones" || typeOfDressPart == "Ribbons")
                {
                    menuMenagerScript.ChangeSelectionOnButtons(typeOfDressPart);
                    cameraMenagerScript.zoomIn = true;
                    GlobalVariables.typeOfAccessories = typeOfDressPart;

                    if (!accessoriesMenagerScript.changeMesh)
                        GlobalVariables.dress.currentAccesoriesForPlaceing = null;
                    else
                    {
                        GlobalVariables.dress.currentAccesoriesForPlaceing.SetValuesForInstantiate(GlobalVariables.currentAccessories);
                    }
                }
                else
                {
                    menuMenagerScript.ChangeSelectionOnButtons(string.Empty);

                    // Material-channel names keep the current dress part or accessory and only
                    // adjust the tile holder.
                    if (typeOfDressPart == "RedColor" || typeOfDressPart == "BlueColor" || typeOfDressPart == "GreenColor" || typeOfDressPart == "Pattern" || typeOfDressPart == "Detail")
                    {

                        // The pattern comes from the current accessory or from the part in
                        // GlobalVariables.typeOfDressPart, not from the argument, which is a
                        // channel name here. The tile holder opens only for Pattern when the
                        // pattern has more than one color.
                        if(HAS_TILLING)
                        {
                            Pattern currentPattern = null;
                            if (GlobalVariables.currentAccessories != null)
                                currentPattern = GlobalVariables.currentAccessories.refToDressMat;
                            else
                                currentPattern = GlobalVariables.dress.GetPartOfDress(GlobalVariables.typeOfDressPart).refToDressMat;
                            if (typeOfDressPart == "Pattern")
                            {
                                if (currentPattern.numOfColors == 1)
                                {
                                    //hide holder
                                    menuMenagerScript.OpenTileHolder(false, 0);
                                }
                                else {
                                    menuMenagerScript.OpenTileHolder(true, currentPattern.currentTile);
                                }
                            }
                            else
                            {
                                menuMenagerScript.OpenTileHolder(false, currentPattern.currentTile);
                            }
                        }
                        if(!HAS_TILLING)
                        {
                            //hide holder
                            menuMenagerScript.OpenTileHolder(false, 0);
                        }
                    }
                    else
                    {
                        // Any remaining name is treated as a dress part. It becomes
                        // typeOfDressPart, the accessory is dropped, the camera moves in, and the
                        // part's material is loaded into the material manager.
                        GlobalVariables.typeOfAccessories = string.Empty;
                        //typeOfDressPart is string and it can be some of the enum
                        GlobalVariables.typeOfDressPart = typeOfDressPart;
                        cameraMenagerScript.MoveCameraIn();

                        cameraMenagerScript.zoomIn = false;
                        GlobalVariables.currentAccessories = null;
                        menuMenagerScript.HideAddAccessoriesEditMaterial(false);
                        
                        refToMaterialNew = GlobalVariables.dress.GetPartOfDress(typeOfDressPart).refToMaterial; // SET EVERYTIME NEW REF
                        materialMenagerScript.ClickedOfMaterial(refToMaterialNew, false, typeOfDressPart);
                    }
                    ChangeSelectionOnMap();
                }
                // Always opens at the end, which fires the "Refresh" trigger when the holder is
                // already open.
                OpenScroll(true);
            }
        }
        //DisableMetchSleeves ako su rekavi desno ili levo paljeni prikazi metch sleeves dugma u suprotnom iskljuci 
        public void DisableMetchSleeves(string typeOfDress)
        {
            // Material-channel names leave the button as it is, so it stays visible while a
            // sleeve's colors or pattern are being edited. Any other name, including empty, hides
            // it.
            if (typeOfDress == "DressRightSleeves" || typeOfDress == "DressLeftSleeves")
            {
                menuMenagerScript.HideMetchSleeves(false);
            }
            else if (typeOfDress != "RedColor" && typeOfDress != "BlueColor" && typeOfDress != "GreenColor" && typeOfDress != "Pattern" && typeOfDress != "Detail")
            {
                menuMenagerScript.HideMetchSleeves(true);
            }
        }
        /// <summary>
        /// Every child of the load list, the template included, releases its texture, and all
        /// children except "LoadButtonEmpty" are destroyed. Then one clone of the template is made
        /// for each saved design, named "Button_" plus its indexName. Every child must carry a
        /// LazyLoadMenuLoad.
        /// </summary>
        public void RefreshLoad()
        {
            GameObject content = GameObject.Find("Canvas").transform.Find("Load").Find("Panel").Find("Holder").Find("ScrollRect").Find("Content").gameObject;
            GameObject go = content.transform.Find("LoadButtonEmpty").gameObject;
            foreach (Transform child in content.transform)
            {
                child.GetComponent<LazyLoadMenuLoad>().DeleteTexture();
                if (child.name != "LoadButtonEmpty")
                    Destroy(child.gameObject);
            }
            foreach(SaveItem sItem in GlobalVariables.listSaveItem)
            {
                GameObject new_item = Instantiate(go);
                new_item.transform.SetParent(content.transform);
                new_item.SetActive(true);
                new_item.name = "Button_" + sItem.indexName;
                new_item.transform.localScale = new Vector3(1, 1, 1);
                //SETUP ACTION FOR CLICK
                new_item.GetComponent<ScrollItem>().SetSaveItem(sItem);
            }
            StartCoroutine(RefreshLoadScroll(content.transform.parent.gameObject));
        }
        /// <summary>
        /// Waits half a second, by which time the Destroy calls from RefreshLoad have been carried
        /// out. It then tells the ScrollRect's LazyLoadMenuLoad that its position changed.
        /// </summary>
        IEnumerator RefreshLoadScroll(GameObject root)
        {
            yield return new WaitForSeconds(0.5f);
            root.GetComponent<LazyLoadMenuLoad>().ChangedPosition();
        }

        /// <summary>
        /// Copies the material of the current accessory or dress part into a new Pattern, loads its
        /// textures, and writes its colors, previews and ids onto the matching edit-button set.
        /// </summary>
        public void RefreshPictursOnThumbs()
        {
            Pattern _pattern = new Pattern();
            Transform parentTransform = null;
            if (GlobalVariables.currentAccessories != null)
            {
                _pattern.SetValues(GlobalVariables.currentAccessories.refToDressMat);
                GlobalVariables.currentAccessories.LoadTextures_AO_N();
                parentTransform = GameObject.Find("Canvas").transform.Find("EditMaterialAccessories").Find("Holder").Find("ButtonsHolder");
            
            }
            else
            {
                _pattern.SetValues(GlobalVariables.dress.GetPartOfDress(GlobalVariables.typeOfDressPart).refToDressMat);
                GlobalVariables.dress.GetPartOfDress(GlobalVariables.typeOfDressPart).LoadTextures_AO_N();
                parentTransform = GameObject.Find("Canvas").transform.Find("EditMaterialDress").Find("Holder").Find("ButtonsHolder");
            }

            _pattern.LoadTextures();
            _pattern.detailMap.LoadTextures();


            GameObject ChangeButton_Pattern = parentTransform.Find("Pattern").gameObject;
            GameObject ChangeButton_Detail = parentTransform.Find("NormalDetail").gameObject;
            GameObject ChangeButton_Color1 = parentTransform.Find("Color1").gameObject;
            GameObject ChangeButton_Color2 = parentTransform.Find("Color2").gameObject;
            GameObject ChangeButton_Color3 = parentTransform.Find("Color3").gameObject;


            ChangeButton_Color1.transform.Find("ImageMask").Find("Image").GetComponent<Image>().color = _pattern.color1.color;

            // Color buttons follow numOfColors: 1 shows Color1 only, 2 shows Color1 and Color2,
            // and 3 shows all three. For example, a 2-color pattern activates Color2 with color2
            // and hides Color3.
            if (_pattern.numOfColors == 1)
            {
                ChangeButton_Color2.SetActive(false);
                ChangeButton_Color3.SetActive(false);
            }
            if (_pattern.numOfColors >=2)
            {
                ChangeButton_Color2.SetActive(true);
                ChangeButton_Color2.transform.Find("ImageMask").Find("Image").GetComponent<Image>().color = _pattern.color2.color;
                if (_pattern.numOfColors == 2)
                    ChangeButton_Color3.SetActive(false);
            }
            if (_pattern.numOfColors == 3)
            {
                ChangeButton_Color2.SetActive(true);
                ChangeButton_Color3.SetActive(true);
                ChangeButton_Color2.transform.Find("ImageMask").Find("Image").GetComponent<Image>().color = _pattern.color2.color;
                ChangeButton_Color3.transform.Find("ImageMask").Find("Image").GetComponent<Image>().color = _pattern.color3.color;
            }

            
            // The shared tile material gets the pattern's repeat only when HAS_TILLING is false.
            // Because the material is shared, this affects every Image using it.
            Material _myMaterial = GlobalVariables.materials["SriteTilePattern"];
            if (!HAS_TILLING)
            {
                _myMaterial.SetFloat("RepeatX", _pattern.currentTile);
                _myMaterial.SetFloat("RepeatY", _pattern.currentTile);
            }
           
            Sprite tempSprite = new Sprite();
            // The sprite rectangle uses the texture height for both sides, starting at the
            // bottom-left corner. A 512x256 preview therefore shows its left 256x256 square.
            tempSprite = Sprite.Create(_pattern.channelMapPreview, new Rect(0, 0, _pattern.channelMapPreview.height, _pattern.channelMapPreview.height), new Vector2(0, 0));
            ChangeButton_Pattern.transform.Find("ImageMask").Find("Image").GetComponent<Image>().sprite = tempSprite;

            // The detail preview material always repeats once in both directions.
            Material _myMaterialNormalDetailMap = GlobalVariables.materials["SriteTileDetail"];
            _myMaterialNormalDetailMap.SetFloat("RepeatX", 1f);
            _myMaterialNormalDetailMap.SetFloat("RepeatY", 1f);

            Texture2D ndmTemp = _pattern.detailMap.detailNormalMapPreview;
            Sprite tempSpriteNormalDetail = new Sprite();
            tempSpriteNormalDetail = Sprite.Create(ndmTemp, new Rect(0, 0, ndmTemp.height, ndmTemp.height), new Vector2(0, 0));
            ChangeButton_Detail.transform.Find("ImageMask").Find("Image").GetComponent<Image>().material = _myMaterialNormalDetailMap;
            ChangeButton_Detail.transform.Find("ImageMask").Find("Image").GetComponent<Image>().sprite = tempSpriteNormalDetail;

            // Color2 and Color3 ids are written only when those buttons are active for the current
            // color count.
            parentTransform.Find("NormalDetail").Find("ImageMask").Find("ID").GetComponent<Text>().text = _pattern.detailMap.id.ToString() ;
            parentTransform.Find("Pattern").Find("ImageMask").Find("ID").GetComponent<Text>().text = _pattern.id.ToString() ;
            if (_pattern.numOfColors == 3)
                parentTransform.Find("Color3").Find("ImageMask").Find("ID").GetComponent<Text>().text = _pattern.color3.id.ToString() ;
            if (_pattern.numOfColors >= 2)
                parentTransform.Find("Color2").Find("ImageMask").Find("ID").GetComponent<Text>().text = _pattern.color2.id.ToString() ;
            parentTransform.Find("Color1").Find("ImageMask").Find("ID").GetComponent<Text>().text = _pattern.color1.id.ToString() ;
        }
        public void ChangeSelectionOnChoseAccessoriesMap()
        {
            menuMenagerScript.ChangeSelectionOnButtons(GlobalVariables.typeOfAccessories);
        }
        /// <summary>
        /// Among the DressMap holder's children other than "Background" and "Image", only the one
        /// named after typeOfDressPart gets its first child's Image enabled. That happens only when
        /// no accessory type is active, and every other child's image is disabled.
        /// </summary>
        public void ChangeSelectionOnMap()
        {
            Transform parentTransform = GameObject.Find("Canvas").transform.Find("SelectModels").Find("DressMap").Find("Holder");
            foreach (Transform child in parentTransform)
            {
                if (child.name != "Background" && child.name != "Image")
                {
                    if (GlobalVariables.typeOfDressPart != string.Empty && child.name == GlobalVariables.typeOfDressPart && GlobalVariables.typeOfAccessories == string.Empty)
                        child.GetChild(0).GetComponent<Image>().enabled = true;
                    else
                        child.GetChild(0).GetComponent<Image>().enabled = false;
                }
            }
        }
        /// <summary>
        /// Clears the Rhinestones and Ribbons highlights under whichever menu is current. It then
        /// disables the first child's Image of every DressMap child except "Background".
        /// </summary>
        public void ClearSelectionOnMap()
        {
            menuMenagerScript.HideShareDesignBtn(true);
            Transform parentTransform = null;
            if (menuMenagerScript.CurrentMenu.name == "SelectModels")
                parentTransform = GameObject.Find("Canvas").transform.Find("SelectModels").Find("ChooseTypeOfAccessories");
            else
                parentTransform = GameObject.Find("Canvas").transform.Find("AddAccessories").Find("ChooseTypeOfAccessories");
            Image _rhinestones = parentTransform.Find("Rhinestones").Find("Selected").GetComponent<Image>();
            Image _ribbons = parentTransform.Find("Ribbons").Find("Selected").GetComponent<Image>();

            _rhinestones.enabled = false;
            _ribbons.enabled = false;



            Transform dressMap = GameObject.Find("Canvas").transform.Find("SelectModels").Find("DressMap");
            foreach (Transform child in dressMap)
            {
                if (child.name != "Background")
                    child.GetChild(0).GetComponent<Image>().enabled = false;
            }
        }
        /// <summary>
        /// Spaces the items evenly along the animation with speed 0, so they hold still. For
        /// example, with 4 children the normalized times are 0.25, 0.5, 0.75 and 1.0. With no
        /// children the loop does not run.
        /// </summary>
        public void SetStartPosition()
        {
            float numOfChilds = 1f / (transform.childCount);
            int i = 1;
            foreach (Transform _scrollItem in transform)
            {
                _scrollItem.GetComponent<Animation>()[animationName].normalizedTime = numOfChilds * i;
                _scrollItem.GetComponent<Animation>()[animationName].speed = 0f;
                _scrollItem.GetComponent<Animation>().Play(animationName);
                i++;
            }
        }
    }
}
