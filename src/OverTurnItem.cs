/*
 * Flips between two faces by hiding one container and turning the other on Y with iTween, from 90
 * degrees (edge-on) to 0, over duration seconds. OnEnable resets to the first face. While disuse
 * is set, the second face is never shown and flipping back only turns the first face in again.
 */
using UnityEngine;
using System;

public class OverTurnItem : MonoBehaviour
{
    public GameObject container01;
    public GameObject container02;

    [NonSerialized]
    public bool disuse = false;

    public float duration = 1f;                  //翻转时间

    private void OnEnable()
    {
         //设置默认显示
         container01.transform.localEulerAngles = Vector3.zero;  //设置Container01翻转状态
         // At 90 degrees container02 is edge-on, which is the pose its flip tween starts from.
         container02.transform.localEulerAngles = new Vector3(0, 90, 0);//设置Container02翻转状态
         container01.SetActive(true);                                  //启用Container01
         container02.SetActive(false);                                 //隐藏Container02
    }

    //前景图片到背景图片翻转
    public void ForeRoateToBack()
    {
        container01.SetActive(false);                                 //隐藏Container01
        // Reset to 90 so a later BackRotateToFore turns it in from edge-on.
        container01.transform.localEulerAngles = new Vector3(0, 90, 0);//设置Container01翻转状态
        if (disuse == false)
        {
            container02.SetActive(true);                              //启用Container02
            Container02RotateTo0();                                   //Container02翻转
        }
    }

    //背景到前景图片翻转
    public void BackRotateToFore()
    {
        if (disuse == false)
        {
            container02.SetActive(false);                             //隐藏Container02
            // Reset to edge-on so the next ForeRoateToBack can turn it in again.
            container02.transform.localEulerAngles = new Vector3(0, 90, 0);//设置Container02翻转状态
        }
        container01.SetActive(true);                                  //启用Container01
        Container01RotateTo0();                                       //Container01翻转
    }

    private void Container01RotateTo90()    //Container01旋转
    {
        iTween.RotateTo(container01, iTween.Hash("y", 90, "time", duration));
    }

    private void Container02RotateTo0()     //Container02旋转
    {
        iTween.RotateTo(container02, iTween.Hash("y", 0, "time", duration));
    }

    private void Container02RotateTo90()    //Container02旋转
    {
        iTween.RotateTo(container02, iTween.Hash("y", 90, "time", duration));
    }

    private void Container01RotateTo0()     //Container01旋转
    {
        iTween.RotateTo(container01, iTween.Hash("y", 0, "time", duration));
    }
}
