using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On Awake, instantiates one prefab picked uniformly from prefabs, and optionally renames the
/// instance.
/// </summary>
public class RandomObjGenerator : MonoBehaviour {
    public List<GameObject> prefabs = new List<GameObject>();
    public string instanceObjectName;

    void Awake() {
        int max = prefabs.Count;
        if (max == 0) {
            Debug.Log("no prefab");
            return;
        }
        // The int overload excludes max, so the index always falls within the list.
        int randIndex = UnityEngine.Random.Range(0, max);
        Debug.Log("randIndex is " + randIndex);
        // A null entry in the list is skipped silently, and then nothing is created.
        if (prefabs[randIndex] != null) {
            GameObject go = Instantiate(prefabs[randIndex]);//Resources.LoadだとMissingPrefabにはならなくてAssert発生するので
            if (instanceObjectName != string.Empty) {
                go.name = instanceObjectName;
            }
        }
    }
}
