/*
 * Keeps every scene buff made through Create and ticks each one in Update, dropping any buff whose
 * cast has finished. It walks the list backwards so RemoveAt never skips the next buff.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewUGCSceneBuffManager {

    private List<NewUGCSceneBuff> __scene_buff_list = new List<NewUGCSceneBuff>();

    #region 方法

    public NewUGCSceneBuffManager() {

    }




    public NewUGCSceneBuff Create(Vector3 _pos,int _scene_buff_id) {
        NewUGCSceneBuff _s = new NewUGCSceneBuff(_pos, _scene_buff_id);
        __scene_buff_list.Add(_s);
        return _s;
    }

    public void Update() {
        for (int i = __scene_buff_list.Count - 1; i >= 0; i--) {
            __scene_buff_list[i].Update();
            if (__scene_buff_list[i].isCastFinished) {
                __scene_buff_list.RemoveAt(i);
            }
        }
    }
    #endregion
}
