using UnityEngine;
using System.Collections.Generic;

namespace DressDesigner
{
    /// <summary>
    /// The dress on the model ("DressModel", whose children DressTop, DressBottom, DressBelt,
    /// LeftSleeve and RightSleeve wear the parts) and its accessories, keyed by the name of their
    /// placed model.
    /// </summary>
    public class Dress
    {
        public DressTop dressTop;
        public DressBottom dressBottom;
        public Belt belt;
        public Sleeve sleeveLeft;
        public Sleeve sleeveRight;
        public Accessories currentAccesoriesForPlaceing;
        public Dictionary<string, Accessories> dicOfAccessories = new Dictionary<string, Accessories>();
        public List<Accessories> lisOfAccessories = new List<Accessories>();

        /// <summary>
        /// Sleeves the new top has no slot for come off; a sleeve that does not fit it is replaced
        /// by the top's first one.
        /// </summary>
        public void SetDressTop(DressTop p)
        {
            dressTop = p;
            SetPartOnModel("DressTop", p);
            if (p.listLeftSleeves.Count == 0)
                SetLeftSleeve(null);
            else if (!p.listLeftSleeves.Contains(sleeveLeft))
                SetLeftSleeve(p.listLeftSleeves[0]);
            if (p.listRightSleeves.Count == 0)
                SetRightSleeve(null);
            else if (!p.listRightSleeves.Contains(sleeveRight))
                SetRightSleeve(p.listRightSleeves[0]);
        }

        public void SetDressBottom(DressBottom p)
        {
            dressBottom = p;
            SetPartOnModel("DressBottom", p);
        }

        public void SetBelt(Belt p)
        {
            belt = p;
            SetPartOnModel("DressBelt", p);
        }

        public void SetLeftSleeve(Sleeve p)
        {
            sleeveLeft = p;
            SetPartOnModel("LeftSleeve", p);
        }

        public void SetRightSleeve(Sleeve p)
        {
            sleeveRight = p;
            SetPartOnModel("RightSleeve", p);
        }

        static void SetPartOnModel(string nameOfHolder, DressParts p)
        {
            GameObject holder = GameObject.Find("DressModel").transform.Find(nameOfHolder).gameObject;
            holder.SetActive(p != null);
            if (p != null)
            {
                if (p.refToDressMat.material == null)
                    p.ResetMaterial();
                holder.GetComponent<MeshFilter>().sharedMesh = p.refToThumbModel.GetComponent<MeshFilter>().sharedMesh;
                holder.GetComponent<MeshRenderer>().sharedMaterial = p.refToMaterial;
            }
        }

        /// <summary>
        /// Takes every part and accessory off the model.
        /// </summary>
        public void RemoveDesign()
        {
            foreach (Accessories acc in lisOfAccessories)
            {
                Object.Destroy(acc.refToModel);
            }
            dicOfAccessories.Clear();
            lisOfAccessories.Clear();
            currentAccesoriesForPlaceing = null;
            GlobalVariables.currentAccessories = null;
            SetPartOnModel("DressTop", dressTop = null);
            SetPartOnModel("DressBottom", dressBottom = null);
            SetPartOnModel("DressBelt", belt = null);
            SetPartOnModel("LeftSleeve", sleeveLeft = null);
            SetPartOnModel("RightSleeve", sleeveRight = null);
        }

        public DressParts GetPartOfDress(string typeOfDressPart)
        {
            switch (typeOfDressPart)
            {
                case "DressTops": return dressTop;
                case "DressBottoms": return dressBottom;
                case "DressBelts": return belt;
                case "DressLeftSleeves": return sleeveLeft;
                case "DressRightSleeves": return sleeveRight;
            }
            return null;
        }

        /// <summary>
        /// The id used by the selected accessory, or else by the part being edited, for a colour
        /// channel, the pattern or the detail material; -1 for anything else.
        /// </summary>
        public int ReturnIdForMaterialPart(string materialPart)
        {
            Pattern p = GlobalVariables.currentAccessories != null ? GlobalVariables.currentAccessories.refToDressMat : GetPartOfDress(GlobalVariables.typeOfDressPart).refToDressMat;
            switch (materialPart)
            {
                case "RedColor": return p.color1.id;
                case "GreenColor": return p.color2.id;
                case "BlueColor": return p.color3.id;
                case "Pattern": return p.id;
                case "Detail": return p.detailMap.id;
            }
            return -1;
        }
    }
}
