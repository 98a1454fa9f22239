/*
 * A UI graphic that clears its vertex list, so nothing is drawn.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;

public class BlankGraphic : MaskableGraphic {
    protected BlankGraphic() {
    }

    protected override void OnFillVBO(List<UIVertex> vbo) {
        vbo.Clear();
    }
}
