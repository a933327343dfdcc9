/*
 * Builds textures for dress patterns queued in listForGenerateTextures, one step on the head of
 * the queue per FixedUpdate, and calls MenuMenager.HideLoading(false) while the queue has items
 * and HideLoading(true) once it is empty. A head pattern leaves the queue only when both its
 * diffuse and normal are done; otherwise its progress is written back so the next tick continues
 * it. The same FixedUpdate runs a colour pulse that ClickedOfMaterial starts: the colour moves to
 * the end colour, back to the start colour, and then the shader is restored. Awake must run first,
 * because it fills GlobalVariables.materials, which every later lookup reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;

public class MaterialMenager : MonoBehaviour {

    /// <summary>
    /// Material currently pulsing; null means no pulse, and FixedUpdate sets it back to null when a
    /// pulse ends.
    /// </summary>
    private Material matForAnim;
    public AnimationCurve animCurve;
    public Color endEmissionColor;
    public Color startEmissionColor;
    /// <summary>
    /// Current pulse target: it starts as endEmissionColor, switches to startEmissionColor once
    /// reached, and is reset when a pulse ends or a new one starts.
    /// </summary>
    private Vector4 endEmissionVec;
    public bool animateMaterial = false;

    private Texture2D blackTexture;

    /// <summary>
    /// Chooses which property pulses: "_Color" for rhinestones, "_EmissionColor" otherwise.
    /// </summary>
    private bool isRhinestone = false;

    /// <summary>
    /// Only index 0 is worked on at a time; new items wait behind it.
    /// </summary>
    public List<DressDesigner.Pattern> listForGenerateTextures;

    /// <summary>
    /// Part type that chooses which specular shader the pulsed material gets.
    /// </summary>
    private string typeOfDressPart;

    DressDesigner.MenuMenager menuMenagerScript;

    private Material patternMaterialForGenration;
    private Material normalMaterialForGenration;

    // Use this for initialization
    void Awake () {
        menuMenagerScript = GameObject.Find("ScriptsHolder").GetComponent<DressDesigner.MenuMenager>();
        blackTexture = Resources.Load("Textures/BlackTexture") as Texture2D;
        // Must come before the two lookups below, since LoadMaterials creates the dictionary they
        // read.
        LoadMaterials();
        patternMaterialForGenration = GlobalVariables.materials["PatternRGBWin"];
        normalMaterialForGenration = GlobalVariables.materials["NormalBlendWin"];

        endEmissionColor = Color.red;
        // The Vector4 form lets FixedUpdate compare the lerp result with the target.
        endEmissionVec.x = endEmissionColor.r;
        endEmissionVec.y = endEmissionColor.g;
        endEmissionVec.z = endEmissionColor.b;
        endEmissionVec.w = endEmissionColor.a;

        // Replaces any list assigned in the Inspector, so the queue starts empty.
        listForGenerateTextures = new List<DressDesigner.Pattern>();

        ProceduralMaterial.substanceProcessorUsage = ProceduralProcessorUsage.All;
    }

    /// <summary>
    /// One generation step for the head of the queue; FixedUpdate only calls it when the list is
    /// non-empty. The work is done on tempMat, which is either dropped from the queue when finished
    /// or written back to index 0.
    /// </summary>
    private void GenerateTextures()
    {
        DressDesigner.Pattern tempMat = new DressDesigner.Pattern();
        tempMat.SetValues(listForGenerateTextures[0]);
        bool isCopy = false;
        foreach (DressDesigner.Accessories SelObj in GlobalVariables.dress.lisOfAccessories)
        {
            // Only the first matching accessory is checked; the break below runs even when its
            // model lacks a bump map, and then isCopy stays false and the textures are generated
            // instead.
            if (SelObj.refToDressMat.IsSame(tempMat))
            {
                Material malakMat = SelObj.refToModel.transform.Find("Model").GetComponent<MeshRenderer>().sharedMaterial;

                if (malakMat.GetTexture("_BumpMap") != null)
                {
                    tempMat.material.EnableKeyword("_NORMALMAP");

                    tempMat.material.color = SelObj.refToDressMat.material.color;

                    tempMat.material.SetTexture("_MainTex", malakMat.GetTexture("_MainTex"));
                    tempMat.material.SetTexture("_OcclusionMap", tempMat.ambientOcclusionMap);
                    tempMat.material.SetFloat("_OcclusionStrength", tempMat.aoIntensity);


                    tempMat.material.SetTexture("_BumpMap", malakMat.GetTexture("_BumpMap"));
                    tempMat.material.SetColor("_SpecColor", malakMat.GetColor("_SpecColor"));
                    tempMat.material.SetFloat("_Glossiness", malakMat.GetFloat("_Glossiness"));


                    tempMat.material.SetTextureScale("_MainTex", malakMat.GetTextureScale("_MainTex"));
                    tempMat.material.SetTextureScale("_BumpMap", malakMat.GetTextureScale("_BumpMap"));

                    // Both flags set means the head is removed in this same step.
                    tempMat.removeDiffuse = true;
                    tempMat.removeNormal = true;

                    isCopy = true;
                }
                break;
            }
        }

        Debug.Log("COPY " +isCopy);

        if (!isCopy)
        {

            tempMat.material.EnableKeyword("_NORMALMAP");

            // A single-colour pattern needs no diffuse texture: any old main texture is destroyed
            // and a flat colour is used, so the diffuse finishes at once.
            if (tempMat.numOfColors == 1)
            {
                if (tempMat.material.mainTexture != null)
                {
                    GameObject.DestroyImmediate(tempMat.material.mainTexture);
                }
                tempMat.material.SetColor("_Color", tempMat.color1.color);

                tempMat.material.SetTexture("_OcclusionMap", tempMat.ambientOcclusionMap);
                tempMat.material.SetFloat("_OcclusionStrength", tempMat.aoIntensity);
                tempMat.removeDiffuse = true;
            }
            else
            {

                // A multi-colour diffuse can take several ticks while the procedural material
                // processes.
                CreateDiffuse(tempMat);
            }

            // CreateNormal always sets removeNormal, so after this call only a pending diffuse can
            // keep the pattern queued.
            CreateNormal(tempMat);

        }

        // Example: a two-colour pattern whose procedural material is still processing has
        // removeDiffuse false, so it is written back and retried on the next tick.
        if (tempMat.removeNormal && tempMat.removeDiffuse)
        {
            tempMat.material.SetFloat("_Glossiness", tempMat.detailMap.smoothness);
            tempMat.material.SetColor("_SpecColor", tempMat.detailMap.specularColor);

            listForGenerateTextures.RemoveAt(0);

            tempMat.material.shader = tempMat.material.shader;

        }
        else
        {
            // Writing back keeps flags such as setPropToDiffuse, so the diffuse properties are not
            // pushed twice.
            listForGenerateTextures[0].SetValues(tempMat);
        }
    }



    void FixedUpdate()
    {
        if (listForGenerateTextures.Count == 0)
        {
            menuMenagerScript.HideLoading(true);
        }
        else
        {
            menuMenagerScript.HideLoading(false);
            GenerateTextures();
        }
        if (matForAnim != null)
        {
            animateMaterial = true;
            matForAnim.EnableKeyword("_EMISSION");
            Color myColor;
            if(isRhinestone)
            {
                myColor = matForAnim.GetColor("_Color");
            }
            else
            {
                myColor = matForAnim.GetColor("_EmissionColor");
            }

            Vector4 colorAsVec = Parser.ColorToVec4(myColor);


            // t comes from the curve at Time.deltaTime * 8, so each tick moves a share of the
            // remaining distance. Example: with a curve value of 0.5, black (0,0,0,1) toward red
            // (1,0,0,1) gives (0.5,0,0,1), then (0.75,0,0,1), and so on until the Vector4 equality
            // check below treats it as reached.
            colorAsVec = Vector4.Lerp(myColor, endEmissionVec, animCurve.Evaluate(Time.deltaTime * 8));
            myColor = Parser.Vec4ToColor(colorAsVec);
            if (isRhinestone)
            {
                matForAnim.SetColor("_Color", myColor);

            }
            else
            {
                matForAnim.SetColor("_EmissionColor", myColor );

            }
            // Reaching the end colour turns the pulse back toward the start colour.
            if (colorAsVec == endEmissionVec) {
                endEmissionVec = Parser.ColorToVec4(startEmissionColor);
            }

            // If the curve gives 0, the colour never leaves the start colour, so the pulse ends on
            // its first tick.
            if (myColor == startEmissionColor)
            {
                animateMaterial = false;
                if (!isRhinestone)
                {
                    // Tops, belts and bottoms get StandardSpecularSetup; every other part gets the
                    // CullOff variant.
                    if(typeOfDressPart == "DressTops" || typeOfDressPart == "DressBelts" || typeOfDressPart == "DressBottoms")
                    { 
                        matForAnim.shader = GlobalVariables.materials["StandardSpecularSetup"].shader;
                    }
                    else
                    {
                        matForAnim.shader = GlobalVariables.materials["StandardSpecularSetupCullOff"].shader;
                    }

                }
                matForAnim = null;
                endEmissionVec = Parser.ColorToVec4(endEmissionColor);
            }
        }

    }

    public void CreateNormal(DressDesigner.Pattern dressMat)
    {

        dressMat.material.SetTexture("_DetailNormal", dressMat.detailMap.detailNormalMap);
        // The single tile value scales both axes: 4 gives (4,4).
        dressMat.material.SetTextureScale("_DetailNormal", new Vector2(dressMat.detailMap.detailNormalMapTile, dressMat.detailMap.detailNormalMapTile));
        dressMat.material.SetTexture("_BumpMap", dressMat.normalMap);

        dressMat.material.SetTexture("_OcclusionMap", dressMat.ambientOcclusionMap);
        dressMat.material.SetFloat("_OcclusionStrength", dressMat.aoIntensity);

        dressMat.removeNormal = true;
    }


    /// <summary>
    /// Works in two phases across calls: the diffuse properties are pushed once, guarded by
    /// setPropToDiffuse, and once the procedural material is not processing, its first generated
    /// texture is baked and removeDiffuse is set.
    /// </summary>
    public void CreateDiffuse(DressDesigner.Pattern dressMat)
    {
        if (!dressMat.diffuseProcMat.isProcessing && !dressMat.removeDiffuse && !dressMat.setPropToDiffuse)
        {
            Debug.Log("CreateDiffuse");
            dressMat.SetDiffusePropertiesToProcedualMat();
            dressMat.setPropToDiffuse = true;
        }

        if (!dressMat.diffuseProcMat.isProcessing)
        {
            ProceduralTexture BakedOutput = dressMat.diffuseProcMat.GetGeneratedTexture(dressMat.diffuseProcMat.GetGeneratedTextures()[0].name);
            // The procedural output is copied pixel by pixel into a new Texture2D, and Apply
            // uploads it to the GPU.
            Texture2D texture = new Texture2D(BakedOutput.width, BakedOutput.height);

            texture.SetPixels32(BakedOutput.GetPixels32(0, 0, BakedOutput.width, BakedOutput.height));
            texture.Apply();

            if (dressMat.material.GetTexture("_MainTex") != null)
            {
                dressMat.material.SetTexture("_MainTex", null);
            }
            // Clearing _MainTex first lets a previous texture that nothing references any more be
            // unloaded.
            Resources.UnloadUnusedAssets();

            // White keeps the baked texture unchanged, since the Standard shader multiplies _Color
            // with _MainTex.
            dressMat.material.color = Color.white;
            dressMat.material.SetTexture("_MainTex", texture);
            dressMat.material.SetTexture("_OcclusionMap", dressMat.ambientOcclusionMap);
            dressMat.material.SetFloat("_OcclusionStrength", dressMat.aoIntensity);

            dressMat.removeDiffuse = true;
        }
    }



    /// <summary>
    /// Starts the pulse from black on either the emission colour or, for rhinestones, the base
    /// colour. A new tap replaces any pulse already running, which first ends at its start colour.
    /// </summary>
    public void ClickedOfMaterial(Material materialForAnim,bool isRhinestone, string typeOfDress)
    {
        if (matForAnim != null)
        {
            matForAnim.SetColor(this.isRhinestone ? "_Color" : "_EmissionColor", startEmissionColor);
        }
        // Resets the target, so the new pulse heads to the end colour first.
        endEmissionVec = Parser.ColorToVec4(endEmissionColor);
        typeOfDressPart = typeOfDress;
        this.isRhinestone = isRhinestone;
        matForAnim = materialForAnim;
        if (!isRhinestone)
        {
            if (typeOfDressPart == "DressTops" || typeOfDressPart == "DressBelts" || typeOfDressPart == "DressBottoms")
            {
                matForAnim.shader = GlobalVariables.materials["StandardSpecularSetup"].shader;
            }
            else
            {
                matForAnim.shader = GlobalVariables.materials["StandardSpecularSetupCullOff"].shader;
            }
            matForAnim.SetTexture("_Illum", blackTexture);
            startEmissionColor = Color.black;
            matForAnim.SetColor("_EmissionColor", startEmissionColor);
        }
        else
        {
            startEmissionColor = Color.black;
            matForAnim.SetColor("_Color", startEmissionColor);
        }

    }

    /// <summary>
    /// Keys the materials by name and skips empty slots; Dictionary.Add throws on two materials
    /// with the same name.
    /// </summary>
    void LoadMaterials()
    {

        GlobalVariables.materials = new Dictionary<string, Material>();
        MeshRenderer renderer = GameObject.Find("MaterialsHolder").GetComponent<MeshRenderer>();

        foreach (Material mInfo in renderer.sharedMaterials)
        {
            if (mInfo != null)
            {
                GlobalVariables.materials.Add(mInfo.name, mInfo);
            }
        }

    }
    /// <summary>
    /// Null slots still advance editorindex, so the index lines up with renderer.materials. When
    /// several slots match, the last one wins. Reading renderer.materials gives that renderer's own
    /// material instances, not the shared ones.
    /// </summary>
    public Material IntantiateMaterial(string matName)
    {
        MeshRenderer renderer = GameObject.Find("MaterialsHolder").GetComponent<MeshRenderer>();
        int index = -1;
        int editorindex = 0;
        foreach (Material mInfo in renderer.sharedMaterials)
        {
            if (mInfo != null && mInfo.name == matName)
            {
                index = editorindex;
            }
            editorindex++;
        }


        return renderer.materials[index];
    }


}
