/*
 * Advances the SFX motion frame manager once every frame.
 */
using UnityEngine;

public class SFXEditorTest : MonoBehaviour {

	void Update ()
    {
        Singleton<SFXMotionFrameMgr>.Instance.Update();
    }
}
