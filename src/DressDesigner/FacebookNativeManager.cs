/*
 * Keeps a pool of native ad button objects that persists across scenes, and refreshes the ad slots
 * in the menus. Instance finds and caches the scene's manager. Update waits until a scene has
 * loaded and a placement id is set, then runs Initialize once. Initialize starts a staggered
 * refill and two loops that repeat every 60 seconds. Buttons enter the pool through SetNativeAdBtn
 * and leave through DeleteNativeAD. ClickedOdAD removes a clicked ad, then fills its slot or
 * re-shows the scroll models, and refills the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenvirixCMS;
using UnityEngine.SceneManagement;

namespace DressDesigner {
    public class FacebookNativeManager : MonoBehaviour {

        static FacebookNativeManager manager;
        /// <summary>
        /// Lazily finds the first active instance and caches it; it returns null while none exists.
        /// </summary>
        public static FacebookNativeManager Instance {
            get {
                if (manager == null) {
                    manager = FindObjectOfType(typeof(FacebookNativeManager)) as FacebookNativeManager;
                }
                return manager;
            }
        }

        public GameObject refToBtn;
        /// <summary>
        /// Created in Start, so pool methods called before Start find it null.
        /// </summary>
        private List<GameObject> poolOfBtns;
        /// <summary>
        /// Sets how many buttons a refill aims for; SetNativeAdBtn itself does not enforce this
        /// limit.
        /// </summary>
        private int maxBtns = 3;
        string placement_Id = string.Empty;

        /// <summary>
        /// initialized makes Initialize run at most once; inMainManu turns true after any scene
        /// load.
        /// </summary>
        bool initialized, inMainManu;

        void Start() {
            // Keeps this object, and the buttons parented to it, alive through scene changes.
            DontDestroyOnLoad(gameObject);

            poolOfBtns = new List<GameObject>();
        }

        public bool IsEmptyPool() {
            if (poolOfBtns.Count == 0) {
                return true;
            }

            return false;
        }

        void OnEnable() {
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        void OnDisable() {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

        void OnLevelFinishedLoading(Scene s, LoadSceneMode m) {
            // Set for every loaded scene, whichever one it is.
            inMainManu = true;
        }

        IEnumerator GetIdForDebug() {
            yield return new WaitForSeconds(5f);
            ZenvirixCMS.ZenvirixCMS.Instance.NativeAdsResults("YOUR_FACEBOOK_PLACEMENT_ID");
        }

        /// <summary>
        /// Stores the id, starts the staggered refill, requests one ad at once, starts both
        /// 60-second loops and fills the menus right away.
        /// </summary>
        void Initialize(string id) {
            placement_Id = id;
            UpdatePool();
            CreateNativeAd();
            StartCoroutine(UpdatePoolCorutine());
            StartCoroutine(IntervalUpdateAds());
            UpdateCanasAds();
        }


        /// <summary>
        /// Fills the menus after a delay of sec seconds.
        /// </summary>
        public void UpdateCanasAds(float sec) {
            StartCoroutine(UpdateCanasAdsCor(sec));
        }

        IEnumerator UpdateCanasAdsCor(float s) {
            yield return new WaitForSeconds(s);
            UpdateCanasAds();
        }

        /// <summary>
        /// Each pass starts a new copy of itself, so the menus refresh every 60 seconds while the
        /// object stays active.
        /// </summary>
        IEnumerator IntervalUpdateAds() {
            yield return new WaitForSeconds(60f);
            UpdateCanasAds();
            StartCoroutine(IntervalUpdateAds());
        }

        public void UpdateCanasAds() {
			Debug.Log ("UpdateCanasAds");
            // Needs a "ScriptsHolder" object that carries MenuMenager; if it is missing, Find
            // returns null and GetComponent throws.
            MenuMenager menagerScript = GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>();
            CreateAddInMenu(menagerScript.mainMenuPrefab, menagerScript.mainMenuHolder.transform);
            CreateAddInMenu(menagerScript.shareMenuPrefab, menagerScript.shareMenuHolder.transform);
            CreateAddInMenu(menagerScript.settingsMenuPrefab, menagerScript.settingsMenuHolder.transform);
            CreateAddInMenu(menagerScript.selectModelsMenuPrefab, menagerScript.selectModelsMenuHolder.transform);
            CreateAddInMenu(menagerScript.selectModelsMenuPrefab, menagerScript.selectMaterialMenuHolder.transform);
            CreateAddInMenu(menagerScript.selectModelsMenuPrefab, menagerScript.selectMaterialAccMenuHolder.transform);
        }


        private void CreateAddInMenu(GameObject adPrefab, Transform root) {
        }

        /// <summary>
        /// If it is set before initialization, Update calls Initialize once a scene has loaded;
        /// after that, it only replaces the stored id.
        /// </summary>
        public void SetPlacementID(string id) {
            placement_Id = id;
        }

        void Update() {
            // For example, an id set before any scene load waits until sceneLoaded has fired.
            if(inMainManu && placement_Id != string.Empty && !initialized) {
                Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAA IDIDIDIDIDIDIIDIDID : " + placement_Id);
                Initialize(placement_Id);
                initialized = true;
            }
        }


        /// <summary>
        /// Refills every 60 seconds by starting itself again after each pass.
        /// </summary>
        IEnumerator UpdatePoolCorutine() {
            yield return new WaitForSeconds(60f);
            UpdatePool();

            StopCoroutine("UpdatePoolCorutine");
            StartCoroutine(UpdatePoolCorutine());

        }

        void CreateNativeAd() {
        }

        public void UpdatePool() {
            // Started by name, so the string overload stops an earlier refill and only one runs.
            StopCoroutine("UpdatePoolOneByOne");
            StartCoroutine("UpdatePoolOneByOne");
        }

        IEnumerator UpdatePoolOneByOne() {
            // The number of missing buttons is taken once, so with 0 of 3 buttons three ads are
            // made, each 30 seconds apart.
            for (int i = 0, missing = maxBtns - poolOfBtns.Count; i < missing; i++) {
                yield return new WaitForSeconds(30f);
                CreateNativeAd();
            }
        }


        public void SetNativeAdBtn(GameObject newBtn) {
            // Parenting the button to this persistent object keeps it alive across scene loads.
            newBtn.transform.SetParent(transform);
            newBtn.transform.localPosition = Vector3.zero;
            bool bAlreadyExist = false;
            // A button whose name matches an existing entry is reparented but not added again.
            foreach (GameObject go in poolOfBtns) {
                if (newBtn != null && go.name == newBtn.name) {
                    bAlreadyExist = true;
                }
            }


            if (bAlreadyExist == false) {
                poolOfBtns.Add(newBtn);
            }

        }

        public void DeleteNativeAD(string refToBtn) {
            Debug.Log("NAME OF ADD DDDDDDDDDDDDDDDDD " + refToBtn);
            int indexToDelete = -1;

            // The loop does not break, so when names repeat, the last matching entry is the one
            // removed.
            for (int i = 0; i < poolOfBtns.Count; i++) {
                if (poolOfBtns[i] != null && poolOfBtns[i].name == refToBtn) {
                    indexToDelete = i;
                }
            }

            if (indexToDelete != -1) {
                poolOfBtns.RemoveAt(indexToDelete);
            }

            // Going backwards keeps RemoveAt from skipping entries; destroyed objects compare
            // equal to null under Unity's equality check and are dropped here.
            for (int i = poolOfBtns.Count - 1; i >= 0; i--) {
                if (poolOfBtns[i] == null) {
                    poolOfBtns.RemoveAt(i);
                }
            }


            Debug.Log("indexToDelete  " + indexToDelete);

        }

        public void ClickedOdAD(GameObject rootOfAd) {

            // The parent is saved before the ad is destroyed, so a replacement can go into the
            // same slot.
            Transform adHolderRoot = rootOfAd.transform.parent;
			Debug.Log("Count BEFORE DELETE " + poolOfBtns.Count);
            DeleteNativeAD(rootOfAd.name);
            // The pool entry is removed by name first, then the object is destroyed at once rather
            // than at the end of the frame.
            DestroyImmediate(rootOfAd);

            Debug.Log("Count AFTER DELETE " + poolOfBtns.Count);

		
            GameObject go = GetNativeAd();


            if(go == null) {
                poolOfBtns.Clear();
                Debug.Log("REFRESHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH");
                // Needs "3DScroll" with a "ScrollHolder" child whose children each carry a
                // ScrollItem and a "ModelHolder".
                foreach (Transform child in GameObject.Find("3DScroll").transform.Find("ScrollHolder").transform) {

                    int myOldCardNum = child.GetComponent<ScrollItem>().MyCurrentCardNum;
                    child.GetComponent<ScrollItem>().MyCurrentCardNum = myOldCardNum;
                    child.Find("ModelHolder").gameObject.SetActive(true);
                }
            }
            else {
				Debug.Log ("ADD NEWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWWW");
                go.SetActive(true);
                go.transform.SetParent(adHolderRoot);
                // Resetting the position and scale fits the replacement to the slot it takes over.
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }

            // Runs on both branches; after Clear, the refill counts all three buttons as missing.
            UpdatePool();
        }

        public GameObject GetNativeAd() {
            return null;
        }
    }
}
