/*
 * Checks a remote JSON endpoint for a newer release at most once every seven days, and only when
 * the DollarsManager's ipSettings.checkupdate is 1. The response's version and note fill two Text
 * fields, and the canvas is shown unless that version appears in the "ignoredVersion" PlayerPrefs
 * string, which joins the running version with versions the user chose to ignore. The time of the
 * check is saved only when nothing is shown or the user ignores the offer, so request errors and
 * the download button leave the next launch free to check again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization;
using System;
using System.Globalization;


public class UpdateManager : MonoBehaviour
{
    private StringTable stringTable;
    public Text updateTextNote;
    public Text updateTextVersion;
    [System.Serializable]
    public class ReleaseInfo
    {
        public string version;
        public string note;
    }
    string version;
    /// <summary>
    /// Cap in characters for the ignoredVersion string; AddtoPrefs keeps only its last 1024
    /// characters.
    /// </summary>
    int lengthToKeep = 1024;
    public bool debug;
    public GameObject canvas;

    private const string LastExecutionKey = "LastExecutionTime";

    void Start()
    {
        // Any value other than 1 stops here, before the ignored-list reset below.
        if (GameObject.Find("DollarsManager").GetComponent<DollarsManager>().ipSettings.checkupdate != 1) return;

        var stringTableReference = new LocalizedStringTable { TableReference = "Default" };
        stringTable = stringTableReference.GetTable();
        string CurrentVersion = stringTable.GetEntry("version").GetLocalizedString();

        // The list must begin with the running version; when it does not, as on a first run or a
        // new build, it is reset to that version alone, dropping versions ignored earlier. Keeping
        // the running version in the list makes ShouldShowCanvas hide an offer for the version
        // already installed.
        if (!PlayerPrefs.HasKey("ignoredVersion") || PlayerPrefs.GetString("ignoredVersion").IndexOf(CurrentVersion) != 0)
        {
            PlayerPrefs.SetString("ignoredVersion", CurrentVersion);
            PlayerPrefs.Save(); // PlayerPrefsの変更を保存
        }

        if (ShouldExecuteFunction())
        {
            CheckUpdate();
        }
    }

    private bool ShouldExecuteFunction()
    {
        string lastExecution = PlayerPrefs.GetString(LastExecutionKey, "");

        if (string.IsNullOrEmpty(lastExecution))
        {
            return true;
        }
        else
        {
            // Parsed with the invariant culture, as written by DateTime.ToString in
            // SaveLastExecutionTime; a time saved in another culture's format counts as none.
            DateTime lastExecutionTime;
            if (!DateTime.TryParse(lastExecution, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastExecutionTime))
            {
                return true;
            }
            DateTime nextAllowedExecution = lastExecutionTime.AddDays(7);
            // Both sides use local time, as saved by SaveLastExecutionTime.
            return DateTime.Now >= nextAllowedExecution;
        }
    }

    private void SaveLastExecutionTime()
    {
        PlayerPrefs.SetString(LastExecutionKey, DateTime.Now.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    private void CheckUpdate()
    {
        string url;
        if (debug)
        {
            url = stringTable.GetEntry("updateurldebug").GetLocalizedString();
        }
        else
        {
            url = stringTable.GetEntry("updateurl").GetLocalizedString();
        }
        // The debug flag picks a separate URL entry from the same localized table.
        StartCoroutine(PostRequest(url));
    }

    IEnumerator PostRequest(string url)
    {
        using (UnityWebRequest www = new UnityWebRequest(url, "GET"))
        {
            www.useHttpContinue = false;

            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log("Error While Checking Update: " + www.error);
            }
            else
            {
                try
                {
                    Debug.Log("Received");
                    // JsonUtility fills only the version and note fields; a malformed body throws
                    // into the catch below, and no time is saved.
                    ReleaseInfo releaseInfo = JsonUtility.FromJson<ReleaseInfo>(www.downloadHandler.text);
                    updateTextNote.text = releaseInfo.note;
                    updateTextVersion.text = releaseInfo.version;
                    version = releaseInfo.version;
                    if (ShouldShowCanvas(version))
                    {
                        canvas.SetActive(true);
                    }
                    else
                    {
                        // The seven-day wait starts here only when there was nothing new to show.
                        SaveLastExecutionTime();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError($"Exception caught: {e.Message}");
                }
            }
        }
    }

    public void GoToDownload()
    {
        canvas.SetActive(false);
        // The canvas closes without saving the time, so the check runs again on the next launch.
        Application.OpenURL(stringTable.GetEntry("updatedownloadurl").GetLocalizedString());
    }

    public void ignore()
    {
        canvas.SetActive(false);
        SaveLastExecutionTime();
        AddtoPrefs(version);
    }

    private void AddtoPrefs(string version)
    {
        if (PlayerPrefs.HasKey("ignoredVersion"))
        {
            string existingValue = PlayerPrefs.GetString("ignoredVersion");

            // Versions are appended with no separator, so "1.0" followed by "1.1" is stored as
            // "1.01.1".
            existingValue += version;

            if (existingValue.Length > lengthToKeep)
            {
                // Cutting from the front keeps the most recently appended 1024 characters.
                existingValue = existingValue.Substring(existingValue.Length - lengthToKeep);
            }

            PlayerPrefs.SetString("ignoredVersion", existingValue);

            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetString("ignoredVersion", version);
            PlayerPrefs.Save();
        }
    }

    private bool ShouldShowCanvas(string version)
    {
        // A substring check on that joined string.
        if (PlayerPrefs.HasKey("ignoredVersion") && PlayerPrefs.GetString("ignoredVersion").Contains(version))
        {
            return false;
        }

        return true;
    }
}
