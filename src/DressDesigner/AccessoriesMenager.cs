using UnityEngine;

namespace DressDesigner
{
    /// <summary>
    /// While ribbons or rhinestones are being chosen, a tap on the dress places the accessory that
    /// waits in dress.currentAccesoriesForPlaceing there; a tap on a placed accessory selects it
    /// (GlobalVariables.currentAccessories) and dragging moves it over the dress until it overlaps
    /// another one; the next drag can move it off.
    /// </summary>
    public class AccessoriesMenager : MonoBehaviour
    {
        public bool ANIMATE_WRONG_POSITION;
        public bool changeMesh;
        public Camera mainCamera;
        public GameObject accessoryPrefab;
        public Transform rootOfAccessories;
        public int layerMaskOfDress = 1;

        private int lastInstantiateId;
        private bool moving;

        /// <summary>
        /// Runs after the scroll has marked taps on its cards as GUI taps.
        /// </summary>
        void LateUpdate()
        {
            if (string.IsNullOrEmpty(GlobalVariables.typeOfAccessories) || GlobalVariables.dress == null)
                return;
            if (Input.GetMouseButtonDown(0) && !GlobalVariables.clickedOnGUI)
            {
                RaycastHit hit;
                if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit, 100f, layerMaskOfDress))
                {
                    DescriptionForAccessories description = hit.collider.GetComponent<DescriptionForAccessories>();
                    if (description != null && GlobalVariables.dress.dicOfAccessories.ContainsKey(description.NAME_OF_ACC))
                    {
                        SelectAccessories(GlobalVariables.dress.dicOfAccessories[description.NAME_OF_ACC]);
                        // An overlap stops the drag it happens in; a new drag may move it off.
                        GlobalVariables.currentAccessories.stopMove = false;
                        moving = true;
                    }
                    else if (GlobalVariables.dress.currentAccesoriesForPlaceing != null)
                    {
                        Accessories acc = GlobalVariables.dress.currentAccesoriesForPlaceing;
                        PlaceAccessories(acc, hit.point);
                        SelectAccessories(acc);
                    }
                }
            }
            else if (Input.GetMouseButton(0) && moving && GlobalVariables.currentAccessories != null && !GlobalVariables.currentAccessories.stopMove)
            {
                foreach (RaycastHit hit in Physics.RaycastAll(mainCamera.ScreenPointToRay(Input.mousePosition), 100f, layerMaskOfDress))
                {
                    if (hit.collider.GetComponent<DescriptionForAccessories>() == null)
                    {
                        GlobalVariables.currentAccessories.refToModel.transform.position = hit.point;
                        break;
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
                moving = false;
        }

        /// <summary>
        /// Puts a copy of the accessory prefab at position (world) with acc's mesh and a material
        /// of its own baked from acc's look, and adds it to the dress.
        /// </summary>
        public void PlaceAccessories(Accessories acc, Vector3 position)
        {
            lastInstantiateId++;
            acc.instantiateId = lastInstantiateId;
            GameObject go = Instantiate(accessoryPrefab);
            go.name = acc.name + "_" + acc.instantiateId;
            go.transform.SetParent(rootOfAccessories);
            go.transform.position = position;
            go.SetActive(true);
            Transform model = go.transform.Find("Model");
            model.GetComponent<MeshFilter>().sharedMesh = acc.refToThumbModel.GetComponent<MeshFilter>().sharedMesh;
            acc.refToModel = go;
            acc.refToMaterial = new Material(GlobalVariables.materials[acc.isRhinestone ? "RhinestoneShader" : "StandardSpecularSetupCullOff"]);
            model.GetComponent<DescriptionForAccessories>().SetAccessories(acc);
            GlobalVariables.dress.dicOfAccessories.Add(go.name, acc);
            GlobalVariables.dress.lisOfAccessories.Add(acc);
            GlobalVariables.dress.currentAccesoriesForPlaceing = null;
            acc.SetMaterial();
        }

        void SelectAccessories(Accessories acc)
        {
            GlobalVariables.currentAccessories = acc;
            GetComponent<MenuMenager>().HideAddAccessoriesEditMaterial(false);
            GetComponent<MaterialMenager>().ClickedOfMaterial(acc.refToMaterial, acc.isRhinestone, GlobalVariables.typeOfAccessories);
        }
    }
}
