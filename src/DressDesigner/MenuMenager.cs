/*
 * Menus switch through a history list used as a stack: ShowMenu closes the open menu and pushes
 * it, and BackToLastMenu pops the latest entry and reopens it. Pop-ups and alerts take their text
 * by index from arrays set in the inspector. The button helpers only switch objects on or off. The
 * pop-up's message id and the sleeve lists of the current dress top are shared through
 * GlobalVariables.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace DressDesigner
{
    /// <summary>
    /// The Dress Designer's menus (one open at a time, as in MenuManager), its pop-up messages and
    /// alerts, and the buttons it selects, hides or shows. Start loads the designer's data and opens
    /// the main menu.
    /// </summary>
    public class MenuMenager : MonoBehaviour
    {
        public Menu mainMenu;
        public Menu popUpMenu;
        public Text popUpText;
        public string[] popUpMessages;
        public Animator alertAnimator;
        public Text alertText;
        public string[] alertMessages;

        public GameObject arrowsToRotate;
        public GameObject tileHolder;
        public GameObject addAccessoriesEditMaterialBtn;
        public GameObject metchSleevesBtn;
        public GameObject shareDesignBtn;
        public GameObject loading;

        public GameObject mainMenuPrefab, shareMenuPrefab, settingsMenuPrefab, selectModelsMenuPrefab;
        public GameObject mainMenuHolder, shareMenuHolder, settingsMenuHolder, selectModelsMenuHolder, selectMaterialMenuHolder, selectMaterialAccMenuHolder;

        /// <summary>
        /// Null until the first ShowMenu. History is pushed only while a menu is open, so whenever
        /// history is non-empty this is set.
        /// </summary>
        private Menu currentMenu;
        /// <summary>
        /// The same menu can appear more than once: main, then shop, then main again leaves [main,
        /// shop].
        /// </summary>
        private List<Menu> menuHistory = new List<Menu>();

        public Menu CurrentMenu
        {
            get { return currentMenu; }
        }

        void Start()
        {
            Parser.ParseXMLSDressDesigner();
            ShowMenu(mainMenu);
        }

        public void ShowMenu(Menu menu)
        {
            // Menus are compared by name, so reopening the open menu adds no history entry. A null
            // menu is ignored.
            if (menu != null && currentMenu != null && currentMenu.name == menu.name)
                return;
            if (menu != null)
            {
                if (currentMenu != null)
                {
                    currentMenu.IsOpen = false;
                    menuHistory.Add(currentMenu);
                }
                menu.gameObject.SetActive(true);
                currentMenu = menu;
                currentMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// The menu being left is not pushed, so going back twice walks further down the history
        /// instead of toggling between two menus. With empty history nothing happens.
        /// </summary>
        public void BackToLastMenu()
        {
            if (menuHistory.Count > 0)
            {
                Menu last = menuHistory[menuHistory.Count - 1];
                menuHistory.RemoveAt(menuHistory.Count - 1);
                currentMenu.IsOpen = false;
                last.gameObject.SetActive(true);
                currentMenu = last;
                currentMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// The sleeve entries of the dress map are shown only for the sides the top has sleeves for.
        /// </summary>
        public void DisableLeftRightSleeveButtons()
        {
            // Each Find follows a fixed path under Canvas, so a renamed object there makes this
            // throw.
            Transform map = GameObject.Find("Canvas").transform.Find("SelectModels").Find("DressMap").Find("Holder");
            map.Find("DressLeftSleeves").gameObject.SetActive(GlobalVariables.dress.dressTop.listLeftSleeves.Count > 0);
            map.Find("DressRightSleeves").gameObject.SetActive(GlobalVariables.dress.dressTop.listRightSleeves.Count > 0);
        }

        /// <summary>
        /// id must be a valid index into popUpMessages. The pop-up opens over the current menu
        /// without becoming currentMenu or entering the history.
        /// </summary>
        public void ShowMessageOnPopup(int id)
        {
            GlobalVariables.currentMessageID = id;
            popUpText.text = popUpMessages[id];
            popUpMenu.gameObject.SetActive(true);
            popUpMenu.IsOpen = true;
        }

        public void ShowAlert(int id)
        {
            alertText.text = alertMessages[id];
            alertAnimator.SetTrigger("Show");
        }

        /// <summary>
        /// Marks the chosen accessory type (or none, for "") in both accessory choosers.
        /// </summary>
        public void ChangeSelectionOnButtons(string typeOfAccessories)
        {
            foreach (string menu in new string[] { "SelectModels", "AddAccessories" })
            {
                Transform chooser = GameObject.Find("Canvas").transform.Find(menu).Find("ChooseTypeOfAccessories");
                foreach (string type in new string[] { "Rhinestones", "Ribbons" })
                {
                    // With "" or any unknown type every "Selected" image is hidden; with "Ribbons"
                    // only the Ribbons mark shows, in both choosers.
                    chooser.Find(type).Find("Selected").GetComponent<Image>().enabled = type == typeOfAccessories;
                }
            }
        }

        /// <summary>
        /// The tile holder's buttons are named after their tile value; the one for tile shows its
        /// "Selected" child.
        /// </summary>
        public void OpenTileHolder(bool open, int tile)
        {
            tileHolder.SetActive(open);
            foreach (Transform t in tileHolder.transform)
            {
                // Runs even when closing: for tile 2 only the child named "2" shows its "Selected"
                // object.
                t.Find("Selected").gameObject.SetActive(t.name == tile.ToString());
            }
        }

        /// <summary>
        /// hide is inverted: true deactivates the button, and the three Hide methods below do the
        /// same.
        /// </summary>
        public void HideAddAccessoriesEditMaterial(bool hide)
        {
            addAccessoriesEditMaterialBtn.SetActive(!hide);
        }

        public void HideMetchSleeves(bool hide)
        {
            metchSleevesBtn.SetActive(!hide);
        }

        public void HideShareDesignBtn(bool hide)
        {
            shareDesignBtn.SetActive(!hide);
        }

        public void HideLoading(bool hide)
        {
            loading.SetActive(!hide);
        }
    }
}
