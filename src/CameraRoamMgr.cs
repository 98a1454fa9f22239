/*
 * Plays camera animation clips loaded from Resources/Animations. PlayCameraAnim drives the orbit
 * camera controller and reports the end through CameraRoamEventRec. PlayBossShow swaps in a
 * temporary animated camera, and CameraCtrl hides that camera and enables the orbit camera again.
 */
using UnityEngine;

public class CameraRoamMgr : Singleton<CameraRoamMgr> {
	

    private GameObject showcameraCtrl;

    public void PlayCameraAnim(string _animName) {
        string path = "OrbitCameraCtrl";
        // Looks for the controller placed in the scene first, then for an instantiated copy.
        GameObject cameraControlObj = GameObject.Find(path);
		if(null == cameraControlObj)
		{
			path = "OrbitCameraCtrl(Clone)";
        	cameraControlObj = GameObject.Find(path);
		}
		if(null == cameraControlObj)
		{
			CatDebugger.LogError("current scene no OrbitCameraCtrl exist");
			return;
		}
		CameraRoamEventRec roamRec = UGUITool.AddMissingComponent<CameraRoamEventRec>(cameraControlObj);
		Animation anim = UGUITool.AddMissingComponent<Animation>(cameraControlObj);

		AnimationClip animClip = Resources.Load(string.Format("Animations/{0}",_animName)) as AnimationClip;
		if(null == animClip){
			CatDebugger.LogWarning(string.Format("no found animation clip name is -> {0}" ,_animName));
			// A missing clip still sends the roam-end message, so listeners waiting on it are not
			// left waiting.
			roamRec.OnRoamAnimEnd();
			return;
		}

		if(null == anim.GetClip(_animName))
			anim.AddClip(animClip, _animName);

		bool debug = DebugFunction.ShowRoam;

		// The clip plays only when DebugFunction.ShowRoam is set; otherwise the end message is
		// sent at once and no animation runs.
		if(debug){
			anim.Play(_animName);
		} else {
			roamRec.OnRoamAnimEnd();
		}
    }

    public void PlayBossShow(string _animName)
    {
        ///原相机脚本失活
        OrbitFollowCameraCtrl.Instance.cam.enabled = false;

        // Each call creates a new GameObject, and its reference replaces the previous one.
        showcameraCtrl=new GameObject();

        UGUITool.AddMissingComponent<Camera>(showcameraCtrl);

        UGUITool.AddMissingComponent<BossshowCam>(showcameraCtrl);

        Animation anim = UGUITool.AddMissingComponent<Animation>(showcameraCtrl);

        AnimationClip animClip = Resources.Load(string.Format("Animations/{0}", _animName)) as AnimationClip;
        if (null == animClip)
        {
            CatDebugger.LogWarning(string.Format("no found animation clip name is -> {0}", _animName));
            return;
        }
		
        if(null == anim.GetClip(_animName))
            anim.AddClip(animClip, _animName);
		
        anim.Play (_animName);
    }

    public void CameraCtrl()
    {
        if (showcameraCtrl != null)
        {
            showcameraCtrl.SetActive(false);

            ///原相机脚本激活
            OrbitFollowCameraCtrl.Instance.cam.enabled = true;
        }
    }
}
