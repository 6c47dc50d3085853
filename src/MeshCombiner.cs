/*
 * Merges child meshes at Start and then destroys the originals. PerformOpt groups active
 * MeshRenderers by a Murmur3 hash of the public fields of their components. Component types that
 * are in the UnityEngine namespace of the executing assembly are left out of the hash, so objects
 * with the same settings share a group. Within a group, each material collects CombineInstances of
 * the matching sub-mesh, transformed into this object's local space. For every group and material,
 * the group's first object is cloned, cleared of children and reset under this transform, then
 * given one combined mesh and that single material. The source objects are returned to the caller
 * for removal.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Reflection;
using UnityEngine;


/// <summary>
/// Holds one hash group: the template object to clone and, for each material, the pieces to merge.
/// </summary>
public class MeshComb
{
    public Dictionary<Material, List<CombineInstance>> CI;
    public GameObject GO;

    public MeshComb(GameObject a_GO)
    {
        CI = new Dictionary<Material, List<CombineInstance>>();
        GO = a_GO;
    }
}
public class MeshCombiner : MonoBehaviour
{
    void Start()
    {
        List<GameObject> objs = PerformOpt();

        foreach (GameObject obj in objs)
        {
            // Originals are destroyed only after PerformOpt returns, because the clones are copied
            // from them.
            Destroy(obj);
        }
    }


    public List<GameObject> PerformOpt()
    {
        // Components whose exact type is in this list add nothing to the hash.
        List<Type> types = Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsClass && t.IsSubclassOf(typeof(Component)) && t.Namespace == "UnityEngine").ToList();
        List<GameObject> objsToRemove = new List<GameObject>();
        // Multiplying by this inverse makes each piece relative to this object, which is where the
        // clones sit with an identity transform.
        Matrix4x4 thisInvWorldM = transform.worldToLocalMatrix;

        Dictionary<Murmur3, MeshComb> objs = new Dictionary<Murmur3, MeshComb>();
        MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer rend in rends)
        {
            if (!rend.gameObject.activeInHierarchy)
            {
                continue;
            }

            MeshFilter filt = rend.gameObject.GetComponent<MeshFilter>();

            if (filt == null || filt.sharedMesh == null)
                continue;
            
            Murmur3 goHash = new Murmur3(0);

            // Sorting by name keeps the hash input in a stable order. Each field's hash and its
            // value's hash are fed in, and a null value counts as 0.
            foreach(Component comp in rend.gameObject.GetComponents<Component>().OrderBy(x => x.name))
            {
                if (types.Contains(comp.GetType()))
                {
                    continue;
                }

                foreach (FieldInfo info in comp.GetType().GetFields())
                {
                    goHash.ComputeHash(BitConverter.GetBytes(info.GetHashCode()));
                    object value = info.GetValue(comp);
                    goHash.ComputeHash(BitConverter.GetBytes(value != null ? value.GetHashCode() : 0));
                }
            }

            goHash.Bake();

            // The first object seen with a given hash becomes that group's template.
            if (!objs.ContainsKey(goHash))
            {
                //Hash does not exist, add it
                objs.Add(goHash, new MeshComb(rend.gameObject));
            }

            MeshComb curMeshComb = objs[goHash];

            int subMesh = -1;
            // subMesh counts every slot, including null materials, so slot numbers stay aligned
            // with sub-mesh indices.
            foreach (Material mat in rend.sharedMaterials) { 
                subMesh++;
                if (mat == null)
                    continue;
                if (!curMeshComb.CI.ContainsKey(mat)) {
                    curMeshComb.CI.Add(mat, new List<CombineInstance>());
                }
                List<CombineInstance> combList = curMeshComb.CI[mat];

                CombineInstance ci = new CombineInstance
                {
                    mesh = filt.sharedMesh,
                    // Material i draws sub-mesh i; materials past the last sub-mesh draw the last one again.
                    subMeshIndex = Math.Min(subMesh, filt.sharedMesh.subMeshCount - 1),
                    transform = thisInvWorldM * filt.transform.localToWorldMatrix,
                };

                combList.Add(ci);
            }

            objsToRemove.Add(rend.gameObject);
        }

        foreach (KeyValuePair<Murmur3, MeshComb> keyVal in objs)
        {
            foreach (KeyValuePair<Material, List<CombineInstance>> materialEntry in keyVal.Value.CI)
            {
                GameObject go = Instantiate(keyVal.Value.GO) as GameObject;
                // The clone only hosts the combined mesh; its copied children would draw their meshes again.
                foreach (Transform child in go.transform)
                    Destroy(child.gameObject);

                go.transform.parent = transform;
                // reset local position
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;

                go.GetComponent<MeshFilter>().sharedMesh = new Mesh();
                // Passing true for mergeSubMeshes gives one sub-mesh to match the single material,
                // and true for useMatrices applies each piece's transform.
                go.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(materialEntry.Value.ToArray(), true, true);
                    go.GetComponent<MeshRenderer>().sharedMaterials = new Material[] { materialEntry.Key };
            }
        }

        return objsToRemove;
    }
}
