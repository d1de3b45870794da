using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one set of PlayerPrefs: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs on the scene as the start builds it, with the update check off.</summary>
public abstract class SceneTest : IDisposable
{
    protected DemoScene scene = DemoScene.Build();
    protected readonly List<string> logs = new List<string>();

    protected SceneTest()
    {
        scene.dollars.ipSettings.checkupdate = 0;
        Application.logMessageReceived += Record;
    }

    private void Record(string text, string stackTrace, LogType type) => logs.Add(text);

    public virtual void Dispose() => Application.logMessageReceived -= Record;

    protected static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++) Player.RunFrame();
    }

    protected Transform Bone(HumanBodyBones bone) => scene.bones[bone];

    protected float[] Muscles()
    {
        var pose = new HumanPose();
        new HumanPoseHandler(scene.animator.avatar, scene.animator.transform).GetHumanPose(ref pose);
        return pose.muscles;
    }
}
