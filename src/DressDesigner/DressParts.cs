using UnityEngine;
using System.Collections.Generic;

namespace DressDesigner
{
    /// <summary>
    /// One entry of a part list (top, bottom, belt, sleeve, ribbon or rhinestone). Its textures are
    /// read from Resources/DressDesigner/&lt;typeOfPart&gt;/&lt;name&gt;_AO and _N, its model from
    /// refToThumbModel, and refToMaterial is the material it wears on the model, described by
    /// refToDressMat.
    /// </summary>
    public class DressParts
    {
        public int id;
        public bool unlocked;
        public string name;
        public string typeOfPart;
        public bool isDressPart;
        public GameObject refToThumbModel;
        public Texture2D ambientOcclusionMap;
        public Texture2D normalMap;
        public Pattern refToDressMat;
        public Material refToMaterial;

        public void LoadTextures_AO_N()
        {
            if (ambientOcclusionMap == null)
                ambientOcclusionMap = Resources.Load("DressDesigner/" + typeOfPart + "/" + name + "_AO", typeof(Texture2D)) as Texture2D;
            if (normalMap == null)
                normalMap = Resources.Load("DressDesigner/" + typeOfPart + "/" + name + "_N", typeof(Texture2D)) as Texture2D;
        }

        /// <summary>
        /// Takes p as the part's material and queues it for MaterialMenager, which reads only the
        /// remove flags: whatever is not to be generated counts as already done.
        /// </summary>
        public void SetRefToDressMaterial(Pattern p)
        {
            LoadTextures_AO_N();
            p.LoadTextures();
            p.detailMap.LoadTextures();
            p.material = refToMaterial;
            p.ambientOcclusionMap = ambientOcclusionMap;
            p.normalMap = normalMap;
            p.removeDiffuse = !p.generateDiffuse;
            p.removeNormal = !p.generateNormal;
            p.setPropToDiffuse = false;
            refToDressMat = p;
            GameObject.Find("ScriptsHolder").GetComponent<MaterialMenager>().listForGenerateTextures.Add(p);
        }

        /// <summary>
        /// Gives the part the start colour, pattern and detail material and regenerates it.
        /// </summary>
        public void ResetMaterial()
        {
            Pattern p = Pattern.StartPattern(this is Rhinestone);
            p.generateDiffuse = true;
            p.generateNormal = true;
            SetRefToDressMaterial(p);
        }
    }

    public class DressTop : DressParts
    {
        public List<Sleeve> listLeftSleeves = new List<Sleeve>();
        public List<Sleeve> listRightSleeves = new List<Sleeve>();
        public List<Sleeve> listLeftSleevesWithNative = new List<Sleeve>();
        public List<Sleeve> listRightSleevesWithNative = new List<Sleeve>();
    }

    public class DressBottom : DressParts { }

    public class Belt : DressParts { }

    public class Sleeve : DressParts { }

    public class Ribbon : DressParts { }

    public class Rhinestone : DressParts { }
}
