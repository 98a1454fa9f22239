/*
 * Three private handlers that each log their own name and do nothing else; the class holds no
 * state.
 */
using UnityEngine;

public class OnCastGlobalSkill : MonoBehaviour {

    private void OnCastGlobalSkillEvent()
    {
        CatDebugger.Log("OnCastGlobalSkillEvent");
    }

    private void OnCastSecondEffect()
    {
        CatDebugger.Log("OnCastSecondEffect");
    }

    private void OnCreateBoat()
    {
        CatDebugger.Log("OnCreateBoat");
    }
}
