using UnityEngine;
using System.Collections;

/// <summary>
/// Replays the skill effect hitTestCount times and counts hits reported through Enemy_Hited. It
/// needs a SkillEffectTester on the same object.
/// </summary>
public class HitTestAI : MonoBehaviour
{
    private Vector3 BeginPos = Vector3.zero;

    public int hitedCount;
    public int hitTestCount = 1000;
    private SkillEffectTester skillEffectTester;
    private bool hitted = false;

    private bool testing = false;

    // Seconds a replay may run without a hit before it counts as a miss.
    public float hitTimeout = 5f;

    // Use this for initialization
    void Start()
    {
	
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(50, 100, 100, 20), "开始测试"))
        {
            hitedCount = 0;
            testing = false;
            // StopCoroutine with a string only stops coroutines started with a string, so both
            // calls use the name.
            StopCoroutine("AutoTest");
            StartCoroutine("AutoTest");
        }
    }

    IEnumerator AutoTest()
    {
        // i advances only while no HitTest is running, so runs happen one after another.
        for (int i = 0; i < hitTestCount; )
        {
            if (!testing)
            {
                StartCoroutine("HitTest");
                i++;
            }
            
            yield return null;
        }
    }

    IEnumerator HitTest()
    {
        testing = true;
        hitted = false;
        if (skillEffectTester == null)
        {
            skillEffectTester = GetComponent<SkillEffectTester>();

        }

        skillEffectTester.MainActor.position = BeginPos;
        yield return null;
        skillEffectTester.SendMessage("RePlay");

        // A replay that reports no hit within hitTimeout seconds ends this loop as a miss.
        float waited = 0f;
        while (!hitted && waited < hitTimeout)
        {
            waited += Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(1);
        skillEffectTester.MainActor.position = BeginPos;

        testing = false;
    }

    public void Enemy_Hited()
    {
        hitedCount++;
        CatDebugger.Log(string.Format("{0}/{1}", hitedCount, hitTestCount));
        hitted = true;
        // The summary is logged only when hits reach the test count exactly.
        if (hitedCount == hitTestCount)
        {
            CatDebugger.LogWarning(string.Format("Attack count: {0}, hit count: {1}", hitTestCount, hitedCount));
        }
    }
}
