using UnityEngine;

// Draw order of the Renderer on this object (PanelMover stacks shadow, dent and panel).
public class SortingLayer : MonoBehaviour {
    public int OrderInLayer {
        get { return GetComponent<Renderer>().sortingOrder; }
        set { GetComponent<Renderer>().sortingOrder = value; }
    }
}
