using UnityEngine;

/// <summary>
/// Holds the app's settings on the game object "DollarsManager"; ipSettings.checkupdate 1 turns
/// the update check on.
/// </summary>
public class DollarsManager : MonoBehaviour
{
    [System.Serializable]
    public class IpSettings
    {
        public int checkupdate;
    }

    public IpSettings ipSettings = new IpSettings();
}
