using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Merges every active mesh under rootOfObjForOptimization into one object per material and
/// lightmap page under a sibling "_OPTIMIZED" object, then hides the original root.
/// </summary>
public class MeshOptimizerManager : MonoBehaviour
{

    public Transform rootOfObjForOptimization;
    public Dictionary<int, Transform> dicOfFinishedObjects;

    GameObject combinedMeshes;

    private void Awake()
    {

    }

    public void Optimize()
    {
        // The combined container is parented beside the root, not under it, so it stays visible
        // after the root is deactivated below.
        combinedMeshes = new GameObject(rootOfObjForOptimization.name + "_OPTIMIZED");
        combinedMeshes.transform.SetParent(rootOfObjForOptimization.parent);
        dicOfFinishedObjects = new Dictionary<int, Transform>();
        List<Transform> tmpList = new List<Transform>();
        GetChildElements(rootOfObjForOptimization, tmpList);
        // The root is hidden only after the hierarchy walk, and the walk leaves out inactive
        // objects with everything under them.
        rootOfObjForOptimization.gameObject.SetActive(false);
        CombineMeshes(tmpList);
    }

    void GetChildElements(Transform root, List<Transform> tmpList)
    {
        if (!root.gameObject.activeSelf)
        {
            return;
        }
        tmpList.Add(root);
        foreach (Transform child in root.transform)
        {
            GetChildElements(child, tmpList);
        }
    }

    /// <summary>
    /// Lists in dicMaterialMeshCopyRepeats and dicMatrices are filled in the same order, so index i
    /// of one matches index i of the other for each material.
    /// </summary>
    void CombineMeshes(List<Transform> list)
    {
        Dictionary<KeyValuePair<Material, int>, List<Mesh>> dicMaterialMeshCopyRepeats = new Dictionary<KeyValuePair<Material, int>, List<Mesh>>();
        Dictionary<KeyValuePair<Material, int>,int> dicLightmapIndex = new Dictionary<KeyValuePair<Material, int>, int>();
        Dictionary<KeyValuePair<Material, int>,List<Matrix4x4>> dicMatrices = new Dictionary<KeyValuePair<Material, int>,List<Matrix4x4>>();
        foreach (Transform child in list)
        {
            if (child.GetComponent<MeshFilter>() != null && child.gameObject.activeSelf)
            {
                // Assumes a MeshRenderer sits beside every MeshFilter. Materials beyond the mesh's
                // submeshes draw its last submesh again, as the engine draws them.
                List<Mesh> listSeperatedMeshes = SeperateMeshToSubmashes(child.GetComponent<MeshRenderer>(), child.GetComponent<MeshFilter>());
                for (int m = 0; m < child.GetComponent<MeshRenderer>().sharedMaterials.Length; m++)
                {
                    Material submaterial = child.GetComponent<MeshRenderer>().sharedMaterials[m];
                    if (submaterial != null)
                    {
                        // Renderers sharing a material are combined per lightmap page.
                        KeyValuePair<Material, int> materialPage = new KeyValuePair<Material, int>(submaterial, child.GetComponent<MeshRenderer>().lightmapIndex);
                        if (dicMaterialMeshCopyRepeats.ContainsKey(materialPage))
                        {
                            dicMaterialMeshCopyRepeats[materialPage].Add(listSeperatedMeshes[Mathf.Min(m, listSeperatedMeshes.Count - 1)]);
                        }
                        else
                        {
                            List<Mesh> meshes = new List<Mesh>();
                            meshes.Add(listSeperatedMeshes[Mathf.Min(m, listSeperatedMeshes.Count - 1)]);
                            dicMaterialMeshCopyRepeats.Add(materialPage, meshes);
                        }

                        if (!dicLightmapIndex.ContainsKey(materialPage))
                        {
                            dicLightmapIndex.Add(materialPage, child.GetComponent<MeshRenderer>().lightmapIndex);
                        }
                        else
                        {
                            Debug.Log("VEC POSTIOJI");
                        }

                        Debug.Log(child.name + " AAAA " + child.GetComponent<MeshRenderer>().lightmapIndex);

                        if (dicMatrices.ContainsKey(materialPage))
                        {
                            dicMatrices[materialPage].Add(child.localToWorldMatrix);
                        }
                        else
                        {
                            List<Matrix4x4> matrices = new List<Matrix4x4>();
                            matrices.Add(child.localToWorldMatrix);
                            dicMatrices.Add(materialPage, matrices);
                        }
                    }
                }
            }
        }

        foreach (KeyValuePair<Material, int> key in dicMaterialMeshCopyRepeats.Keys)
        {
            List<Mesh> listCopyRepeats = dicMaterialMeshCopyRepeats[key];
            CombineInstance[] combine = new CombineInstance[listCopyRepeats.Count];

            for (int i = 0; i < listCopyRepeats.Count; i++)
            {
                combine[i].mesh = listCopyRepeats[i];
                combine[i].transform = dicMatrices[key][i];
            }

            GameObject combinedObj = new GameObject(key.Key.name);
            MeshFilter mf = combinedObj.AddComponent<MeshFilter>();
            mf.mesh = new Mesh();
            // Passing true merges all inputs into one submesh, matching the single sharedMaterial
            // assigned below.
            mf.sharedMesh.CombineMeshes(combine, true);
            MeshRenderer mr = combinedObj.AddComponent<MeshRenderer>();
            mr.sharedMaterial = key.Key;
            // Lightmap UVs were already baked into uv2 with each renderer's scale and offset, so
            // the combined renderer keeps the default scale and offset and needs only the index.
            mr.lightmapIndex = dicLightmapIndex[key];
            Debug.Log("mr.lightmapIndex  "+ mr.lightmapIndex);

            combinedObj.transform.SetParent(combinedMeshes.transform);
        }
    }

    /// <summary>
    /// Splits a mesh into one standalone mesh per submesh, keeping only the vertices that submesh's
    /// triangles use.
    /// </summary>
    List<Mesh> SeperateMeshToSubmashes(MeshRenderer currentMeshRenderer, MeshFilter meshFilter)
    {
        Mesh currentMesh = meshFilter.sharedMesh;
        Vector4 lightmapScaleOffset = currentMeshRenderer.lightmapScaleOffset;
        List<Mesh> listMeshes = new List<Mesh>();

        for (int sub = 0; sub < currentMesh.subMeshCount; sub++)
        {
            Mesh meshToFill = new Mesh();

            //get triangles, initialize a counter and a dictionary
            int[] subMeshTris = currentMesh.GetTriangles(sub);
            int dictCounter = 0;
            // Maps old vertex index to new compact index in first-use order, e.g. triangles 5,9,5
            // map to 0,1,0 with dictCounter 2.
            Dictionary<int, int> _mappedIndexes = new Dictionary<int, int>();

            //we'll iterate through all triangles here, setting the mapped triangle to an index. 
            // we set it to the counter, which increments if it didnt exist before, and so on.
            for (int face = 0; face < subMeshTris.Length; face++)
            {
                int subIndex = subMeshTris[face];
                if (!_mappedIndexes.ContainsKey(subIndex))
                {
                    _mappedIndexes.Add(subIndex, dictCounter);
                    dictCounter++;
                }
            }

            //then we create a new triangle array for the triangles
            int[] triangles = new int[subMeshTris.Length];
            for (int tris = 0; tris < subMeshTris.Length; tris++)
            {
                triangles[tris] = _mappedIndexes[subMeshTris[tris]];
            }

            //create vertice list
            Vector3[] vertices = currentMesh.vertices;
            Vector3[] verticeList = new Vector3[dictCounter];

            //get all new verts
            foreach (KeyValuePair<int, int> kvp in _mappedIndexes)
            {
                int oldIndex = kvp.Key;
                int mappedIndex = kvp.Value;

                verticeList[mappedIndex] = vertices[oldIndex];
            }

            //UVs
            Vector2[] vs = currentMesh.uv;
            Vector2[] uvs = new Vector2[vs.Length > 0 ? dictCounter : 0];

            //get all new uvs
            foreach (KeyValuePair<int, int> kvp in _mappedIndexes)
            {
                int oldIndex = kvp.Key;
                int mappedIndex = kvp.Value;

                if (uvs.Length > 0)
                {
                    uvs[mappedIndex] = vs[oldIndex];
                }
            }

            //UV2s
            // A mesh without a second UV set is lightmapped through its first.
            Vector2[] vs2 = currentMesh.uv2.Length > 0 ? currentMesh.uv2 : currentMesh.uv;
            Vector2[] uv2s = new Vector2[dictCounter];

            // Each uv2 becomes uv2 * (x,y) + (z,w) of lightmapScaleOffset, e.g. (0.5,0.5) with
            // scale (0.25,0.25) and offset (0.5,0) gives (0.625,0.125), its place in the shared
            // lightmap.
            if (vs2.Length > 0)
            {
                //get all new uv2s, mapped into the lightmap
                foreach (KeyValuePair<int, int> kvp in _mappedIndexes)
                {
                    int oldIndex = kvp.Key;
                    int mappedIndex = kvp.Value;

                    uv2s[mappedIndex] = vs2[oldIndex];

                    uv2s[mappedIndex].x *= lightmapScaleOffset.x;
                    uv2s[mappedIndex].y *= lightmapScaleOffset.y;

                    uv2s[mappedIndex].x += lightmapScaleOffset.z;
                    uv2s[mappedIndex].y += lightmapScaleOffset.w;
                }
            }

            //Vertex Colors
            Color[] cs = currentMesh.colors;
            // The array is sized by the new vertex count, but a mesh without vertex colors gets
            // an empty array and the copy is skipped.
            Color[] colors = new Color[cs.Length > 0 ? dictCounter : 0];

            //get all new colors
            foreach (KeyValuePair<int, int> kvp in _mappedIndexes)
            {
                int oldIndex = kvp.Key;
                int mappedIndex = kvp.Value;

                if (colors.Length > 0)
                {
                    colors[mappedIndex] = cs[oldIndex];
                }
            }

            meshToFill.vertices = verticeList;
            meshToFill.colors = colors;
            meshToFill.triangles = triangles;
            meshToFill.uv = uvs;

            if (vs2.Length > 0)
            {
                meshToFill.uv2 = uv2s;
            }

            // Normals are rebuilt rather than copied, so hard edges and authored normals are not
            // kept.
            meshToFill.RecalculateNormals();

            listMeshes.Add(meshToFill);
        }
        return listMeshes;
    }
}
