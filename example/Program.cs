/*
 * Drives the demo: builds the scene, then feeds scripted user and tracker inputs (arm sliders,
 * head angles, a lowered root, hand positions, a video drag, an update check), running frames
 * between them and printing the results. It ends by reading back muscles, bone positions, foot IK
 * weights and the head rotation.
 */
using System;
using System.Threading;
using UnityEngine;

// The start: does the engine's part. It builds the scene, runs frames, and feeds the inputs that the
// user (sliders, buttons) and the trackers (body, face, hands) would give.
var scene = DemoScene.Build();
Animator animator = scene.animator;
Transform root = animator.transform;

void Frames(int count)
{
    for (int i = 0; i < count; i++) Player.RunFrame();
}

// The first frame runs every Awake and Start before any input; the range slider hooks its handles
// in Awake, so moving a handle earlier would raise nothing.
Frames(1);
Console.WriteLine("-- user: arm up/down slider to 90, front/back to 6, then range handle dragged to 0");
scene.armUI.SetArmUpDownValue(90f);
scene.armUI.armFrontBackSlider.value = 6f;
scene.armUpDownRange.minHandle.value = 0f;
scene.armUI.LogCurrentState();

Console.WriteLine("-- face tracker: yaw 0.5, pitch -0.2; body tracker: avatar 0.15 lower");
scene.face.values["HeadYaw"] = 0.5f;
scene.face.values["HeadPitch"] = -0.2f;
root.position = new Vector3(0f, -0.15f, 0f);
Frames(2);

Console.WriteLine("-- hand tracker: left wrist steady, then a jump");
Vector3 wrist = new Vector3(0.3f, 1.2f, 0.2f);
foreach (Vector3 p in new[] { wrist, wrist + new Vector3(0.01f, 0f, 0f), wrist + new Vector3(0.5f, 0f, 0f) })
{
    Console.WriteLine($"wrist in {p} out {scene.hands.UpdatePos(1, 0, p)}");
    Frames(1);
}
Console.WriteLine(scene.hands.GetFilterStatus(1, 0));

Console.WriteLine("-- user: video slider dragged to 42");
scene.videoSeek.OnSliderPointerDown();
scene.videoSeek.videoSlider.value = 42f;
scene.videoSeek.OnSliderPointerUp();
Frames(25);
Console.WriteLine($"video time {scene.videoPlayer.time:F2}, slider {scene.videoSeek.videoSlider.value:F2}");

Console.WriteLine("-- update check");
// Polls for up to 300 frames, sleeping 10 ms each (about 3 s), while the web request runs; it
// stops once the canvas turns active, and if it never does, nothing is printed.
for (int i = 0; i < 300 && !scene.updates.canvas.activeSelf; i++)
{
    Frames(1);
    Thread.Sleep(10);
}
if (scene.updates.canvas.activeSelf)
{
    Console.WriteLine($"update prompt: {scene.updates.updateTextVersion.text}: {scene.updates.updateTextNote.text}");
    scene.updates.GoToDownload();
}

Console.WriteLine("-- resulting pose");
var pose = new HumanPose();
new HumanPoseHandler(animator.avatar, root).GetHumanPose(ref pose);
foreach (int m in new[] { 39, 48, 40, 49, 42, 51 }) Console.WriteLine($"muscle {m}: {pose.muscles[m]:F3}");
foreach (var (bone, t) in scene.bones) Console.WriteLine($"{bone}: {t.position}");
Console.WriteLine($"foot IK weights: left {scene.bipedIK.GetIKPositionWeight(AvatarIKGoal.LeftFoot)}, right {scene.bipedIK.GetIKPositionWeight(AvatarIKGoal.RightFoot)}");
Quaternion h = scene.head.head.localRotation;
Console.WriteLine($"head rotation: ({h.x:F3}, {h.y:F3}, {h.z:F3}, {h.w:F3})");
