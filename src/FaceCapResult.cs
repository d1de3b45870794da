using System.Collections.Generic;
using UnityEngine;

namespace Dollars
{
    /// <summary>
    /// The latest face-capture values by name (HeadYaw, HeadPitch, HeadRoll, ...), written by the
    /// face tracker.
    /// </summary>
    public class FaceCapResult : MonoBehaviour
    {
        public Dictionary<string, float> values = new Dictionary<string, float>();
    }
}
