/*
 * Runs the scene's update check against a local HTTP listener that serves a chosen release JSON.
 * The tests then check the prompt, the ignored-version record and the last-check time kept in
 * PlayerPrefs. Responses arrive on a background task, so the tests pump frames with short sleeps
 * until a condition holds. Rebuilding the scene within a test repeats the start-up check, using
 * whatever PlayerPrefs the earlier check left.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Localization;
using Xunit;

/// <summary>The update check against a release served here on the string table's port.</summary>
public class UpdateCheckTests : SceneTest
{
    private HttpListener server;
    private int requests;

    public UpdateCheckTests()
    {
        // Each test starts with no stored check time or ignored version, and the check is turned
        // back on after the base constructor turned it off.
        PlayerPrefs.DeleteAll();
        scene.dollars.ipSettings.checkupdate = 1;
    }

    private void Serve(string release)
    {
        // Listens on the scheme, host and port of the localized update URL, so the scene's request
        // reaches this listener.
        var url = new Uri(new LocalizedStringTable { TableReference = "Default" }.GetTable().GetEntry("updateurl").GetLocalizedString());
        server = new HttpListener();
        server.Prefixes.Add($"{url.Scheme}://{url.Authority}/");
        server.Start();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                // Closing the listener makes GetContext throw, which ends the loop when the test
                // is disposed.
                try { context = server.GetContext(); } catch (HttpListenerException) { return; }
                Interlocked.Increment(ref requests);
                byte[] body = Encoding.UTF8.GetBytes(release);
                // Every request gets the same body, and the connection is closed after each
                // response.
                context.Response.KeepAlive = false;
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        });
    }

    public override void Dispose()
    {
        server?.Close();
        base.Dispose();
    }

    private bool RunUntil(Func<bool> done)
    {
        // Tries up to 500 frames with 10 ms sleeps, about five seconds plus frame time, before
        // giving up.
        for (int i = 0; i < 500; i++)
        {
            Frames();
            if (done()) return true;
            Thread.Sleep(10);
        }
        return false;
    }

    private bool Shown => scene.updates.canvas.activeSelf;

    [Fact]
    public void ANewerVersionIsShownAndOnceIgnoredIsNotShownAgain()
    {
        Serve("{\"version\": \"1.1.0\", \"note\": \"Faster hands.\"}");
        Assert.True(RunUntil(() => Shown));
        Assert.Equal("1.1.0", scene.updates.updateTextVersion.text);
        Assert.Equal("Faster hands.", scene.updates.updateTextNote.text);
        scene.updates.ignore();
        Assert.False(Shown);

        // Backdating the last check by eight days lets the rebuilt scene check again. Two requests
        // and two Received logs show it fetched, yet the prompt stays hidden for the ignored
        // 1.1.0.
        PlayerPrefs.SetString("LastExecutionTime", DateTime.Now.AddDays(-8).ToString());
        scene = DemoScene.Build();
        Assert.True(RunUntil(() => requests == 2 && logs.FindAll(l => l == "Received").Count == 2));
        Assert.False(Shown);
    }

    [Fact]
    public void NoCheckWithinSevenDaysOfTheLastOne()
    {
        // Six days is inside the seven-day window, so no request is expected even after the wait.
        PlayerPrefs.SetString("LastExecutionTime", DateTime.Now.AddDays(-6).ToString());
        Serve("{\"version\": \"1.1.0\", \"note\": \"\"}");
        Frames(30);
        Thread.Sleep(200);
        Frames();
        Assert.Equal(0, requests);
        Assert.False(Shown);
    }

    [Fact]
    public void TheLastCheckIsReadUnderAnotherRegionalFormatThanItWasSavedIn()
    {
        var regional = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        // The trailing space makes Split return 13 names, the length .NET requires for month name
        // arrays.
        regional.DateTimeFormat.MonthNames = regional.DateTimeFormat.MonthGenitiveNames = "Januar Februar März April Mai Juni Juli August September Oktober November Dezember ".Split(' ');
        regional.DateTimeFormat.ShortDatePattern = "d. MMMM yyyy";
        CultureInfo.CurrentCulture = regional;
        Serve("{\"version\": \"1.0.0\", \"note\": \"\"}");
        Assert.True(RunUntil(() => PlayerPrefs.HasKey("LastExecutionTime")));

        // The saved time is read back under the invariant culture. A single request in total and
        // no FormatException log mean the time was parsed and fell inside the window.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        scene = DemoScene.Build();
        Frames(30);
        Thread.Sleep(200);
        Assert.Equal(1, requests);
        Assert.DoesNotContain(logs, l => l.StartsWith("FormatException"));
    }

    [Fact]
    public void VersionsSkippedUnderAnEarlierInstallAreCleared()
    {
        // After the check, this stored ignored-version string is expected to be replaced by just
        // 1.0.0, with the 1.1.0 prompt still shown.
        PlayerPrefs.SetString("ignoredVersion", "0.9.01.1.0");
        Serve("{\"version\": \"1.1.0\", \"note\": \"\"}");
        Assert.True(RunUntil(() => Shown));
        Assert.Equal("1.0.0", PlayerPrefs.GetString("ignoredVersion"));
    }

    [Fact]
    public void ARefusedConnectionIsLoggedWithoutThePrompt()
    {
        // Serve is not called here, so nothing listens on the port, and the check should only log
        // the error.
        Assert.True(RunUntil(() => logs.Exists(l => l.StartsWith("Error While Checking Update: "))));
        Assert.False(Shown);
    }
}
