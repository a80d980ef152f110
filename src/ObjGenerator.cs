/*
 * Instantiates every prefab in the list, each time Generate is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjGenerator : MonoBehaviour {
    public List<GameObject> list;
    public void Generate() {
        if (list.Count == 0) {
            return;
        }
        foreach (var item in list) {
            Instantiate(item);
        }
    }
}
