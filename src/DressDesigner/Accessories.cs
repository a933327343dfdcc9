using UnityEngine;
using System.Collections.Generic;

namespace DressDesigner
{
    /// <summary>
    /// A ribbon or rhinestone for the dress. While it waits to be placed, refToModel is the model of
    /// the chosen list entry; AccessoriesMenager then places a copy on the dress, gives it its own
    /// material and an instantiateId, and refToModel becomes that copy (a root whose "Model" child
    /// carries the mesh, the material and the collider).
    /// </summary>
    public class Accessories : DressParts
    {
        public int instantiateId;
        public GameObject refToModel;
        public List<string> collidedWith = new List<string>();
        public bool stopMove;
        public bool isRhinestone;

        public Accessories()
        {
            isDressPart = false;
        }

        public void SetValues(Ribbon r)
        {
            SetValuesForInstantiate(r);
        }

        /// <summary>
        /// Takes the entry's (or another accessory's) id, model, textures and a copy of its look.
        /// </summary>
        public void SetValuesForInstantiate(DressParts p)
        {
            id = p.id;
            unlocked = p.unlocked;
            name = p.name;
            typeOfPart = p.typeOfPart;
            refToThumbModel = p.refToThumbModel;
            ambientOcclusionMap = p.ambientOcclusionMap;
            normalMap = p.normalMap;
            Accessories acc = p as Accessories;
            isRhinestone = acc != null ? acc.isRhinestone : p is Rhinestone;
            refToModel = acc != null ? acc.refToModel : p.refToThumbModel;
            refToDressMat = new Pattern();
            refToDressMat.SetValues(p.refToDressMat);
        }

        /// <summary>
        /// Puts the mesh of another model (a root with a "Model" child, or a bare mesh holder) on the
        /// placed accessory.
        /// </summary>
        public void SetModel(GameObject go)
        {
            Transform model = go.transform.Find("Model") != null ? go.transform.Find("Model") : go.transform;
            refToModel.transform.Find("Model").GetComponent<MeshFilter>().sharedMesh = model.GetComponent<MeshFilter>().sharedMesh;
        }

        /// <summary>
        /// Puts the accessory's material on its model and bakes it again with the current maps.
        /// </summary>
        public void SetMaterial()
        {
            refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial = refToMaterial;
            ambientOcclusionMap = refToDressMat.ambientOcclusionMap;
            normalMap = refToDressMat.normalMap;
            Pattern p = new Pattern();
            p.SetValues(refToDressMat);
            p.idOfAccessory = instantiateId;
            p.generateDiffuse = true;
            p.generateNormal = true;
            SetRefToDressMaterial(p);
        }
    }
}
