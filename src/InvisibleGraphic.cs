/*
 * A UI Graphic that builds an empty mesh, so nothing is drawn.
 */
using UnityEngine.UI;

public class InvisibleGraphic : Graphic {
    protected override void OnPopulateMesh(VertexHelper vh) {
        base.OnPopulateMesh(vh);
        vh.Clear();
        return;
    }
}
