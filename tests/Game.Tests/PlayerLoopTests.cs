using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in holds one scene in static state, as Unity's main thread does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MessageRecorder : TimeShiftBaseObject
{
    public static readonly List<string> Log = new List<string>();
    public CloudAnimation cloud;

    protected override void Awake()
    {
        base.Awake();
        Log.Add("Awake");
    }

    protected override void Start()
    {
        base.Start();
        Log.Add("Start");
        StartCoroutine(Wait());
    }

    protected override void Update()
    {
        base.Update();
        Log.Add("Update");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Log.Add("OnDestroy");
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.1f);
        Log.Add("Waited");
    }
}

public class PlayerLoopTests
{
    public PlayerLoopTests()
    {
        Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "Assets"));
        MessageRecorder.Log.Clear();
    }

    [Fact]
    public void PrefabFromResourcesRunsAwakeStartUpdateAndCoroutineInOrder()
    {
        GameObject prefab = Resources.Load<GameObject>("Test/Cloud");
        Assert.Empty(MessageRecorder.Log);

        GameObject cloud = (GameObject)Object.Instantiate(prefab);
        Assert.Equal(new[] { "Awake" }, MessageRecorder.Log);
        for (int i = 0; i < 3; i++)
            PlayerLoop.RunFrame();
        Assert.Equal(new[] { "Awake", "Start", "Update", "Update", "Update" }, MessageRecorder.Log);
        PlayerLoop.RunFrame();
        Assert.Equal(new[] { "Awake", "Start", "Update", "Update", "Update", "Update", "Waited" }, MessageRecorder.Log);

        Assert.Equal(4f, cloud.transform.localPosition.x, 3);
        Assert.Equal(0f, prefab.transform.localPosition.x);
        Assert.Same(cloud.GetComponent<CloudAnimation>(), cloud.transform.Find("Recorder").GetComponent<MessageRecorder>().cloud);
        Object.DestroyImmediate(cloud);
    }

    [Fact]
    public void DestroyedObjectEqualsNullAfterTheFrame()
    {
        GameObject go = new GameObject("Doomed");
        MessageRecorder recorder = go.AddComponent<MessageRecorder>();
        Object.Destroy(go);
        Assert.True(go != null);
        PlayerLoop.RunFrame();

        Assert.True(go == null);
        Assert.True(recorder == null);
        Assert.False(recorder);
        Assert.Null(GameObject.Find("Doomed"));
        Assert.Equal(new[] { "Awake", "Start", "Update", "OnDestroy" }, MessageRecorder.Log);
    }

    [Fact]
    public void InstantiateCopiesTheChildTreeWithReferencesRemapped()
    {
        GameObject root = new GameObject("Sky");
        CloudAnimation anim = root.AddComponent<CloudAnimation>();
        anim.velocity = 5f;
        GameObject child = new GameObject("Recorder");
        child.transform.SetParent(root.transform);
        child.transform.localPosition = new Vector3(1f, 2f, 3f);
        child.AddComponent<MessageRecorder>().cloud = anim;

        GameObject copy = (GameObject)Object.Instantiate(root);
        MessageRecorder copied = copy.transform.Find("Recorder").GetComponent<MessageRecorder>();

        Assert.Equal("Sky(Clone)", copy.name);
        Assert.Equal(5f, copy.GetComponent<CloudAnimation>().velocity);
        Assert.Same(copy.GetComponent<CloudAnimation>(), copied.cloud);
        Assert.Same(anim, child.GetComponent<MessageRecorder>().cloud);
        Assert.Equal(new Vector3(1f, 2f, 3f), copied.transform.localPosition);
        Object.DestroyImmediate(root);
        Object.DestroyImmediate(copy);
    }
}
