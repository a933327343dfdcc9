using UnityEngine;

namespace DressDesigner
{
    /// <summary>
    /// The look of a part or accessory: a channel map whose red, green and blue channels take
    /// color1-3 (numOfColors of them are used), tiled currentTile times, with a detail material.
    /// material is the live material it is baked into and diffuseProcMat the Substance material that
    /// bakes the diffuse. generate* say what a change needs; MaterialMenager works through the
    /// remove* flags that SetRefToDressMaterial derives from them.
    /// </summary>
    public class Pattern
    {
        public int id;
        public string name;
        public bool unlocked;
        public MaterialColor color1, color2, color3;
        public bool generateDiffuse, generateNormal;
        public bool removeDiffuse, removeNormal, setPropToDiffuse;
        public DressMaterial detailMap = new DressMaterial();
        public float aoIntensity = 1f;
        public int numOfColors = 1;
        public Texture2D channelMap;
        public Texture2D channelMapPreview;
        public string nameOfChannelMap;
        public int currentTile = 1;
        public int startTile = 1;
        public int idOfAccessory;
        public Texture2D ambientOcclusionMap;
        public Texture2D normalMap;
        public Material material;
        public ProceduralMaterial diffuseProcMat;

        /// <summary>
        /// material and diffuseProcMat are shared, the detail material is copied into this one's.
        /// </summary>
        public void SetValues(Pattern p)
        {
            id = p.id;
            name = p.name;
            unlocked = p.unlocked;
            color1 = p.color1;
            color2 = p.color2;
            color3 = p.color3;
            generateDiffuse = p.generateDiffuse;
            generateNormal = p.generateNormal;
            removeDiffuse = p.removeDiffuse;
            removeNormal = p.removeNormal;
            setPropToDiffuse = p.setPropToDiffuse;
            detailMap.SetValues(p.detailMap);
            aoIntensity = p.aoIntensity;
            numOfColors = p.numOfColors;
            channelMap = p.channelMap;
            channelMapPreview = p.channelMapPreview;
            nameOfChannelMap = p.nameOfChannelMap;
            currentTile = p.currentTile;
            startTile = p.startTile;
            idOfAccessory = p.idOfAccessory;
            ambientOcclusionMap = p.ambientOcclusionMap;
            normalMap = p.normalMap;
            material = p.material;
            diffuseProcMat = p.diffuseProcMat;
        }

        public void LoadTextures()
        {
            if (channelMap == null)
                channelMap = Resources.Load("DressDesigner/Patterns/" + nameOfChannelMap, typeof(Texture2D)) as Texture2D;
            if (channelMapPreview == null)
                channelMapPreview = Resources.Load("DressDesigner/Patterns/" + nameOfChannelMap + "_Preview", typeof(Texture2D)) as Texture2D;
        }

        /// <summary>
        /// True when p is another accessory's look and the same as this one, so its baked textures
        /// can be reused.
        /// </summary>
        public bool IsSame(Pattern p)
        {
            return idOfAccessory > 0 && p.idOfAccessory > 0 && idOfAccessory != p.idOfAccessory && id == p.id && numOfColors == p.numOfColors && currentTile == p.currentTile
                && detailMap.id == p.detailMap.id && ColorId(color1) == ColorId(p.color1)
                && (numOfColors < 2 || ColorId(color2) == ColorId(p.color2)) && (numOfColors < 3 || ColorId(color3) == ColorId(p.color3));
        }

        static int ColorId(MaterialColor c)
        {
            return c == null ? -1 : c.id;
        }

        public void SetDiffusePropertiesToProcedualMat()
        {
            LoadTextures();
            diffuseProcMat.SetProceduralTexture("ChannelMap", channelMap);
            diffuseProcMat.SetProceduralColor("Color1", color1.color);
            diffuseProcMat.SetProceduralColor("Color2", (color2 ?? color1).color);
            diffuseProcMat.SetProceduralColor("Color3", (color3 ?? color1).color);
            diffuseProcMat.SetProceduralFloat("Tile", currentTile);
            diffuseProcMat.RebuildTextures();
        }

        /// <summary>
        /// The look a part starts with: the start pattern, colour and detail material from
        /// GlobalVariables (a rhinestone takes its colour from the accessory colours).
        /// </summary>
        public static Pattern StartPattern(bool forRhinestone)
        {
            Pattern p = new Pattern();
            p.SetValues(GlobalVariables.listOfPatterns[GlobalVariables.startPatternId]);
            p.detailMap.SetValues(GlobalVariables.listOfDetailMaps[GlobalVariables.startDetailMaterial]);
            if (forRhinestone)
            {
                p.numOfColors = 1;
                p.color1 = GlobalVariables.listOfColorsForAccessories[GlobalVariables.startColorOfRhinestones];
            }
            p.diffuseProcMat = GlobalVariables.materials["PatternRGBWin"] as ProceduralMaterial;
            return p;
        }
    }
}
