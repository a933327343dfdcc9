/*
 * Copies one fixed set of renderer settings onto a whole hierarchy. Optimize collects the root and
 * every object under it, active or not, into a list, then SetParameters writes the public flags
 * onto each MeshRenderer and SkinnedMeshRenderer in that list. The flags are read only when
 * Optimize runs, so they must be set before calling it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class MeshRendererOptimizerManager : MonoBehaviour
{

    public bool castShadows;
    public bool reciveShadows;
    public bool useLightProbes;
    public bool moutionVectors;
    public bool reflectionProbes;
    public bool isStatic;

    /// <summary>
    /// Must be assigned before Optimize; the root itself is also added to the list and receives the
    /// settings.
    /// </summary>
    public Transform rootOfObjForOptimization;

    public void Optimize()
    {
        List<Transform> tmpList = new List<Transform>();
        GetChildElements(rootOfObjForOptimization,tmpList);
        SetParameters(tmpList);
    }

    /// <summary>
    /// The walk is depth-first, parent before children, and it does not check activeSelf, so
    /// inactive objects and everything under them are included.
    /// </summary>
    void GetChildElements(Transform root, List<Transform> tmpList)
    {
        tmpList.Add(root);
        foreach (Transform child in root.transform)
        {
            GetChildElements(child, tmpList);
        }
    }

    void SetParameters(List<Transform> list)
    {
        foreach(Transform child in list)
        {

            // Applied to every collected object, including those with no renderer at all.
            child.gameObject.isStatic = isStatic;

            MeshRenderer mr = child.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                //CastShadows
                if (castShadows)
                {
                    mr.shadowCastingMode = ShadowCastingMode.On;
                }
                else
                {
                    mr.shadowCastingMode = ShadowCastingMode.Off;
                }

                //ReceiveShadows
                mr.receiveShadows = reciveShadows;
                //Use Light Probes
                mr.useLightProbes = useLightProbes;
                //Reflection Probes
                if (reflectionProbes)
                {
                    // Enabling picks BlendProbes; other probe modes are never chosen here.
                    mr.reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
                }
                else
                {
                    mr.reflectionProbeUsage = ReflectionProbeUsage.Off;
                }

                //Mution Vectors
                if (moutionVectors)
                {
                    // Object mode when enabled; otherwise ForceNoMotion, which suppresses motion
                    // vectors even when the object moves.
                    mr.motionVectorGenerationMode = MotionVectorGenerationMode.Object;
                }
                else
                {
                    mr.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
                }
            }

            // Skinned renderers get the same settings, except that motion vectors map onto the
            // skinnedMotionVectors bool rather than a generation mode.
            SkinnedMeshRenderer smr = child.GetComponent<SkinnedMeshRenderer>();
            if (smr != null)
            {
                //CastShadows
                if (castShadows)
                {
                    smr.shadowCastingMode = ShadowCastingMode.On;
                }
                else
                {
                    smr.shadowCastingMode = ShadowCastingMode.Off;
                }

                //ReceiveShadows
                smr.receiveShadows = reciveShadows;

                //Reflection Probes
                if (reflectionProbes)
                {
                    smr.reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
                }
                else
                {
                    smr.reflectionProbeUsage = ReflectionProbeUsage.Off;
                }

                //Use Light Probes
                smr.useLightProbes = useLightProbes;

                //Mution Vectors
                smr.skinnedMotionVectors = moutionVectors;

            }
        }
    }
}
