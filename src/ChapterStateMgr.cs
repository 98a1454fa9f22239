using UnityEngine;


/// <summary>
/// 状态机 
/// </summary>
public class ChapterStateMgr : FSMBase
{
    void Awake()
    {
        // Set up in Awake so the machine is ready before any Start runs.
        Init();
    }

    void Start ()
    {
        // Started in Start, after every Awake has run.
        StartFSM();
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // Advances the state machine once per frame.
	    Tick();
	}

    /// <summary>
    /// 从初始状态重新开始
    /// </summary>
    public void RestartFSM()
    {
        StopFSM();
        StartFSM();
    }
}
