/*
 * Round-trips a favorite through a separate server process over HTTP on loopback. A free port is
 * found, the server is started on it, and the FavoritesServer setting points the
 * download-favorites dialog at that address. Run drives the dialog without user input by pressing
 * OK once it is shown. A first download must succeed with an empty list. Then an uploaded
 * serialized shape must come back unchanged into a fresh FilterInfo.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using RenleZa;
using Xunit;

public class FavoritesTests
{
    // Shows the dialog with one of its two boxes ticked and presses OK; a dialog left open (failure status) is aborted.
    private static DialogResult Run(StaticVariables staticVariables, FilterInfo info, bool upload)
    {
        using (DownloadFavoritesForm form = new DownloadFavoritesForm(staticVariables, EffectType.Shape, info))
        {
            form.Init();
            form.chkUploadFavorites.Checked = upload;
            form.chkDownloadFavorites.Checked = !upload;
            form.Shown += (s, e) =>
            {
                ((Button)form.Controls["okButton"]).PerformClick();
                // Setting DialogResult closes a modal form. An OK that fails and leaves the dialog
                // open is therefore closed here as Abort, so ShowDialog returns instead of
                // blocking the test.
                if (form.DialogResult != DialogResult.OK) form.DialogResult = DialogResult.Abort;
            };
            return form.ShowDialog();
        }
    }

    [Fact]
    public void AnUploadedFavoriteIsDownloadedAgainFromTheStandIn()
    {
        // Binding to port 0 lets the system pick a free port; stopping the probe releases it so
        // the server can listen there.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FavoritesServer.exe");
        Process server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
        StaticVariables staticVariables = new StaticVariables(ProgramType.WA, ".");
        try
        {
            // ReadLine returns null if the server's output closes before it prints anything, which
            // fails the assertion instead of sending requests to nothing.
            Assert.NotNull(server.StandardOutput.ReadLine()); // a line once it listens
            staticVariables.settings.SetString("FavoritesServer", "http://127.0.0.1:" + port);
            FilterInfo none = new FilterInfo();
            Assert.Equal(DialogResult.OK, Run(staticVariables, none, false)); // nothing stored yet: the 404 is an empty list
            Assert.Empty(none.favorites);

            FilterInfo mine = new FilterInfo();
            string favorite = new Shape().Save();
            mine.AddToFavorites(true, favorite, null);
            Assert.Equal(DialogResult.OK, Run(staticVariables, mine, true));
            FilterInfo theirs = new FilterInfo();
            Assert.Equal(DialogResult.OK, Run(staticVariables, theirs, false));
            Assert.Equal(favorite, Assert.Single(theirs.favorites).serializedFilter);
        }
        finally
        {
            // The setting is removed so the key does not outlive the test, and the server is
            // killed only if it has not already exited.
            staticVariables.settings.Delete("FavoritesServer");
            if (!server.HasExited) server.Kill();
        }
    }
}
