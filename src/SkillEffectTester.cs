/*
 * Takes the orbit camera's trace target as MainActor, then starts table data initialization. It
 * adds DungeonDefine after a fixed wait. MainActor is read by components such as HitTestAI.
 */
using UnityEngine;
using System.Collections;

public class SkillEffectTester : MonoBehaviour
{
    public Transform MainActor;

	// Use this for initialization
	void Start () 
	{
        GameObject go = GameObject.Find("OrbitCameraCtrl");
        if (go != null)
        {
            MainActor = go.GetComponent<OrbitFollowCameraCtrl>().traceTarget;
        }

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        StartCoroutine(Singleton<RefDataMgr>.Instance.Init());
        // The 0.2-second wait is fixed and does not wait for RefDataMgr's coroutine to finish.
        yield return new WaitForSeconds(0.2f);
        gameObject.AddComponent<DungeonDefine>();
    }
	
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void Update () 
    {
	
	}
}
