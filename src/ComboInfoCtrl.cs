using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One team order on the combo change window: the heads of its heroes, in order, on the images
/// Img_Hero0, Img_Hero1, ...
/// </summary>
public class ComboInfoCtrl : MonoBehaviour
{
    public void InitCtrl(List<int> _heroIds)
    {
        for (int i = 0; i < _heroIds.Count; i++)
        {
            Image image = UGUITool.GetChildControl<Image>(gameObject, "Img_Hero" + i);
            RefActor refActor = RefActor.GetRefData(_heroIds[i]);
            if (image != null && refActor != null)
            {
                RefIcon.SetSprite(image, refActor.HeadIcon);
            }
        }
    }
}
