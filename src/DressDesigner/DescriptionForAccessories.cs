/*
 * Flags an accessory as wrongly placed while its trigger overlaps another accessory. Start caches
 * the two warning materials. The enter and exit handlers record the parent names of overlapping
 * accessories in the shared currentAccessories.collidedWith list, but only for the instance whose
 * ID matches the accessory now being moved. While that list is non-empty, movement stops and the
 * warning is shown either by an Animator flag or by swapping the model's material. SetAccessories
 * has to run first, because an empty NAME_OF_ACC disables every handler.
 */
using UnityEngine;

namespace DressDesigner{
    public class DescriptionForAccessories : MonoBehaviour {

        /// <summary>
        /// A private copy made with Instantiate, so changes to it leave the shared material in
        /// GlobalVariables.materials alone.
        /// </summary>
        private Material wrongPositionMaterial;
        /// <summary>
        /// Kept as the shared reference, not a copy, because ChangeMaterialForBlink tells the
        /// states apart by comparing references against it.
        /// </summary>
        private Material wrongPositionMaterialForBlink;

        /// <summary>
        /// -1 and the empty name mean the component is not bound to an accessory yet.
        /// </summary>
        public int ID = -1;
        public string NAME_OF_ACC = string.Empty;
        /// <summary>
        /// The model's material from before the first overlap, put back on exit and by the blink
        /// toggle; it stays null until a first overlap happens.
        /// </summary>
        public Material currentMaterial;

        private AccessoriesMenager accessoriesMenagerScript;

        private void Start() {
            wrongPositionMaterial = Instantiate(GlobalVariables.materials["WrongPosition"]);
            wrongPositionMaterialForBlink = GlobalVariables.materials["WrongPosChangeColor"];
            accessoriesMenagerScript = GameObject.Find("ScriptsHolder").GetComponent<AccessoriesMenager>();
        }
     
        private void Update () {

        }
           
        private void OnTriggerEnter(Collider other) {
			// The other collider must have a parent, because overlaps are counted per parent name,
			// so several colliders under one parent count only once.
			var name = other.transform.parent.name;

            // Reacts only to other accessories, only while this instance is the one being moved,
            // and only for a parent not already listed; a repeated enter from the same parent
            // changes nothing.
            if (NAME_OF_ACC != string.Empty && GlobalVariables.currentAccessories != null && other.transform.GetComponent<DescriptionForAccessories>() != null
                && GlobalVariables.currentAccessories.instantiateId == ID && GlobalVariables.currentAccessories.collidedWith.Contains(name) == false)
            {
                GlobalVariables.currentAccessories.collidedWith.Add(name);

                GlobalVariables.currentAccessories.stopMove = true;
                // มันค่อนข้างจะไม่เข้าท่า แต่ถ้า currentMaterial มันยัง null อยู่ แสดงว่าเป็น การอัพเกรดเป็น material ใหม่อันแรก
                // เวลามี collider อะไรเข้ามา งั้นก็เอา material หลักไว้ก่อน
                if (currentMaterial == null) {
                    currentMaterial = GlobalVariables.dress.dicOfAccessories[NAME_OF_ACC].refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial;
                }

                // The same flag is checked on exit, so each path undoes only what it set here.
                if (GameObject.Find("ScriptsHolder").GetComponent<AccessoriesMenager>().ANIMATE_WRONG_POSITION == true) {
                    transform.GetComponent<Animator>().SetBool("WrongPos", true);
                } else {
                    GlobalVariables.dress.dicOfAccessories[NAME_OF_ACC].refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial = wrongPositionMaterial;
                }           
            }
        }

        private void OnTriggerExit(Collider other) {
			var name = other.transform.parent.name;

            if (NAME_OF_ACC != string.Empty && GlobalVariables.currentAccessories != null && other.transform.GetComponent<DescriptionForAccessories>() != null &&
                GlobalVariables.currentAccessories.instantiateId == ID)
            {

				if (GlobalVariables.currentAccessories.collidedWith.Contains(name)) {
					GlobalVariables.currentAccessories.collidedWith.Remove(name);
				}


                // Restores only once the list is empty: after overlapping A and B, leaving A keeps
                // stopMove true until B is left too.
                if (GlobalVariables.currentAccessories.collidedWith.Count == 0) {
                    GlobalVariables.currentAccessories.stopMove = false;

                    if (GameObject.Find("ScriptsHolder").GetComponent<AccessoriesMenager>().ANIMATE_WRONG_POSITION == true) {
                        transform.GetComponent<Animator>().SetBool("WrongPos", false);
                    } else {
                        GlobalVariables.dress.dicOfAccessories[NAME_OF_ACC].refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial = currentMaterial;
                    }
                }
            }
        }

        /// <summary>
        /// Switches between the blink material and currentMaterial on each call, so calling it on a
        /// timer makes the model blink.
        /// </summary>
        public void ChangeMaterialForBlink() {
            if (NAME_OF_ACC != string.Empty) {
                if (GlobalVariables.dress.dicOfAccessories[NAME_OF_ACC].refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial != wrongPositionMaterialForBlink) {
                    GlobalVariables.dress.dicOfAccessories[NAME_OF_ACC].refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial = wrongPositionMaterialForBlink;
                } else {
                    GlobalVariables.dress.dicOfAccessories[NAME_OF_ACC].refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial = currentMaterial;
                }
            }
        }

        /// <summary>
        /// The model name becomes the key into dress.dicOfAccessories for every later material
        /// lookup.
        /// </summary>
        public void SetAccessories(Accessories acc) {
            ID = acc.instantiateId;
            NAME_OF_ACC = acc.refToModel.name;
        }
    }
}
