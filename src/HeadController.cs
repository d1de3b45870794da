/*
 * Each LateUpdate reads yaw, pitch and roll from fcr.values and applies them as extra local
 * rotations on top of the rest rotations captured in Start. The head rotation is scaled by -45
 * degrees and the neck by -10, so a yaw of 1 turns the head -45 degrees and the neck -10.
 */
using UnityEngine;
using FaceCap = Dollars;

public class HeadController : MonoBehaviour
{
    public FaceCap.FaceCapResult fcr;
    public Transform head;
    public Transform neck;

    float headyaw;
    float headpitch;
    float headroll;
    
    Quaternion headOrigin;
    Quaternion neckOrigin;

    private void Start()
    {
        headOrigin = head.localRotation;
        neckOrigin = neck.localRotation;
    }

    private void LateUpdate()
    {
        headyaw = fcr.values["HeadYaw"];
        headpitch = fcr.values["HeadPitch"];
        headroll = fcr.values["HeadRoll"];

        Quaternion headrotation = Quaternion.Euler(headpitch * -45f, headyaw * -45f, headroll * -45f);
        head.localRotation = headOrigin * headrotation;

        Quaternion neckrotation = Quaternion.Euler(headpitch * -10f, headyaw * -10f, headroll * -10f);
        neck.localRotation = neckOrigin * neckrotation;
    }
}
