/*
 * Recycles instances of one prefab, loaded from Resources at prefabAddress, as a last-in first-out
 * stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    public List<Transform> list;
    public GameObject prefab;
    public string prefabAddress;
    private void Awake()
    {
        list = new List<Transform>();
        prefab = Resources.Load<GameObject>(prefabAddress);
    }
    /// <summary>
    /// Parents and places a stored instance before SetActive, so its OnEnable already sees the new
    /// position. An empty stack creates a fresh instance instead.
    /// </summary>
    public Transform Get(Vector3 posi, Quaternion rota, Transform parent)
    {
        if(list.Count > 0)
        {
            Transform result = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            result.SetParent(parent);
            result.position = posi;
            result.rotation = rota;
            result.gameObject.SetActive(true);
            return result;
        }
        else
        {
            return Instantiate(prefab, posi, rota, parent).transform;
        }
    }
    public void Put(Transform go)
    {
        go.parent = transform;
        go.gameObject.SetActive(false);
        list.Add(go);
    }
}
