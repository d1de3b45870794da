/*
 * Assembles a test scene in code: Build clears the scene and makes a humanoid skeleton of plain
 * transforms under one root, recording each bone in the bones map that becomes the Avatar. It then
 * creates the arm UI, video view, update prompt and hand filter, and wires them to each other
 * through public fields. BuildArmUI reads arms, so BuildAvatar must run first, and all wiring is
 * done before any frame runs Awake or Start.
 */
using System.Collections.Generic;
using CustomUI;
using Dollars;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds the scene as the scene file would: the avatar with its bones and scripts, the arm value
/// and range sliders, the video view, the update prompt, face capture and the hand filter.
/// </summary>
public class DemoScene
{
    public Animator animator;
    /// <summary>
    /// Filled by Bone as each transform is made, then handed to the Avatar, so the Animator's
    /// GetBoneTransform looks bones up in this same map.
    /// </summary>
    public readonly Dictionary<HumanBodyBones, Transform> bones = new Dictionary<HumanBodyBones, Transform>();
    public ArmSwingController arms;
    public UnifiedArmController armUI;
    public FixedDualHandleSlider armUpDownRange;
    public FeetGrounder feet;
    public BipedIK bipedIK;
    public HeadController head;
    public FaceCapResult face;
    public HandFilterManager hands;
    public AutoFit2 videoFit;
    public VideoPlayer videoPlayer;
    public VideoSliderController videoSeek;
    public DollarsManager dollars;
    public UpdateManager updates;

    public static DemoScene Build()
    {
        // Drops the objects and coroutines of any earlier scene, so a second Build does not leave
        // old behaviours running alongside the new ones.
        Player.NewScene();
        var scene = new DemoScene();
        scene.BuildAvatar();
        scene.BuildArmUI();
        scene.BuildVideo();
        scene.BuildUpdatePrompt();
        scene.hands = new GameObject("HandTracker").AddComponent<HandFilterManager>();
        return scene;
    }

    void BuildAvatar()
    {
        var root = new GameObject("Avatar");
        // Worked example: the hips sit at y 0.8787938, the upper leg 0.05 lower, and the lower leg
        // and foot 0.36 lower each, so each foot sits at about y 0.109 in the root's space.
        Transform hips = Bone(HumanBodyBones.Hips, root.transform, 0f, 0.8787938f, 0f);
        foreach (var (side, x) in new[] { ("Left", -0.09f), ("Right", 0.09f) })
        {
            Transform leg = Bone(Named(side + "UpperLeg"), hips, x, -0.05f, 0f);
            Transform foot = Bone(Named(side + "Foot"), Bone(Named(side + "LowerLeg"), leg, 0f, -0.36f, 0f), 0f, -0.36f, 0f);
            Bone(Named(side + "Toes"), foot, 0f, -0.05f, 0.12f);
        }
        Transform upperChest = Bone(HumanBodyBones.UpperChest,
            Bone(HumanBodyBones.Chest, Bone(HumanBodyBones.Spine, hips, 0f, 0.1f, 0f), 0f, 0.15f, 0f), 0f, 0.15f, 0f);
        Bone(HumanBodyBones.Head, Bone(HumanBodyBones.Neck, upperChest, 0f, 0.15f, 0f), 0f, 0.1f, 0f);
        foreach (var (side, x) in new[] { ("Left", -1f), ("Right", 1f) })
        {
            // Here x is a sign of ±1 that mirrors every offset; for the left arm the shoulder is
            // 0.05 out, the upper arm 0.1, and the lower arm and hand 0.25 each, so the left hand
            // ends at x -0.65.
            Transform arm = Bone(Named(side + "UpperArm"), Bone(Named(side + "Shoulder"), upperChest, 0.05f * x, 0.1f, 0f), 0.1f * x, 0f, 0f);
            Bone(Named(side + "Hand"), Bone(Named(side + "LowerArm"), arm, 0.25f * x, 0f, 0f), 0.25f * x, 0f, 0f);
        }

        animator = root.AddComponent<Animator>();
        animator.avatar = new Avatar(bones);
        arms = root.AddComponent<ArmSwingController>();
        arms.animator = animator;
        arms.hip = hips;
        var centre = root.AddComponent<HumanoidCenterOfMass>();
        root.AddComponent<HumanoidBoneAdjuster>().hcm = centre;

        bipedIK = root.AddComponent<BipedIK>();
        feet = root.AddComponent<FeetGrounder>();
        feet.bipedIK = bipedIK;
        feet.footTargetBipedLeft = new GameObject("FootTargetLeft").transform;
        feet.footTargetBipedRight = new GameObject("FootTargetRight").transform;
        // These lookups rely on the leg loop having made both feet; a missing key would throw
        // KeyNotFoundException.
        feet.leftFoot = bones[HumanBodyBones.LeftFoot];
        feet.rightFoot = bones[HumanBodyBones.RightFoot];
        feet.enabled = true;

        face = new GameObject("FaceCap").AddComponent<FaceCapResult>();
        foreach (string key in new[] { "HeadYaw", "HeadPitch", "HeadRoll" }) face.values[key] = 0f;
        head = root.AddComponent<HeadController>();
        head.fcr = face;
        head.head = bones[HumanBodyBones.Head];
        head.neck = bones[HumanBodyBones.Neck];
    }

    static HumanBodyBones Named(string bone) => System.Enum.Parse<HumanBodyBones>(bone);

    /// <summary>
    /// Creates a GameObject named after the bone, parents it, sets its local offset, stores it in
    /// bones and returns it, so calls can nest to build a chain; a repeated bone replaces the
    /// earlier entry.
    /// </summary>
    Transform Bone(HumanBodyBones bone, Transform parent, float x, float y, float z)
    {
        Transform t = new GameObject(bone.ToString()).transform;
        t.parent = parent;
        t.localPosition = new Vector3(x, y, z);
        return bones[bone] = t;
    }

    void BuildArmUI()
    {
        armUI = new GameObject("ArmUI").AddComponent<UnifiedArmController>();
        armUI.armController = arms;
        armUI.armUpDownSlider = Ui<Slider>("ArmUpDownSlider");
        armUI.armFrontBackSlider = Ui<Slider>("ArmFrontBackSlider");
        armUI.forearmStretchSlider = Ui<Slider>("ForearmStretchSlider");
        // The chained assignment also keeps the up/down range in armUpDownRange, so the demo can
        // drag its min handle.
        armUI.armUpDownRangeSlider = armUpDownRange = RangeSlider("ArmUpDownRange");
        armUI.armFrontBackRangeSlider = RangeSlider("ArmFrontBackRange");
        armUI.forearmStretchRangeSlider = RangeSlider("ForearmStretchRange");
    }

    static FixedDualHandleSlider RangeSlider(string name)
    {
        var range = Ui<FixedDualHandleSlider>(name);
        range.minHandle = Ui<Slider>(name + "Min");
        range.maxHandle = Ui<Slider>(name + "Max");
        return range;
    }

    /// <summary>
    /// The RectTransform replaces the object's Transform, so a given parent carries the UI object;
    /// with no parent it stays at the root.
    /// </summary>
    static T Ui<T>(string name, GameObject parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>().parent = parent?.transform;
        return go.AddComponent<T>();
    }

    void BuildVideo()
    {
        videoPlayer = new GameObject("Video Player").AddComponent<VideoPlayer>();
        Slider slider = Ui<Slider>("VideoSlider");
        slider.maxValue = 120f;
        slider.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
        videoSeek = slider.gameObject.AddComponent<VideoSliderController>();
        videoSeek.videoSlider = slider;
        slider.onValueChanged.AddListener(_ => videoSeek.OnSliderValueChanged());

        videoFit = Ui<AutoFit2>("VideoView");
        videoFit.slider = slider;
        var view = videoFit.GetComponent<RectTransform>();
        view.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1920f);
        view.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 1080f);
    }

    void BuildUpdatePrompt()
    {
        dollars = new GameObject("DollarsManager").AddComponent<DollarsManager>();
        dollars.ipSettings.checkupdate = 1;
        var canvas = new GameObject("UpdateCanvas");
        updates = new GameObject("UpdateManager").AddComponent<UpdateManager>();
        updates.canvas = canvas;
        updates.updateTextNote = Ui<Text>("UpdateNote", canvas);
        updates.updateTextVersion = Ui<Text>("UpdateVersion", canvas);
        // Starts hidden; the demo takes the canvas turning active as the sign that the update
        // prompt appeared, and the texts under it hide with it.
        canvas.SetActive(false);
    }
}
