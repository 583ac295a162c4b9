/*
 * Tests that settings and the recent-file list persist: values written through one Settings or
 * MostRecentFiles object are read back through a fresh one. The tests share the stored values
 * across instances, which is why each recent-file test clears the list first.
 */
using System.Drawing;
using System.Linq;
using RenleZa;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void ValuesWrittenByOneInstanceAreReadBackByANewOne()
    {
        // The second instance is built after every write, so every assertion below shows what was
        // stored, not what the first instance holds in memory.
        Settings first = new Settings(ProgramType.WA);
        first.SetInt32("TestInt", 42);
        // The tab, newline and " = " check that such characters survive storage unchanged.
        first.SetString("TestString", "a\tb\nc = d");
        first.SetColor("TestColor", Color.FromArgb(10, 20, 30));
        first.SetBoolean("TestBool", true);
        first.SetString("TestDeleted", "x");
        first.Delete("TestDeleted");

        Settings second = new Settings(ProgramType.WA);
        Assert.Equal(42, second.GetInt32("TestInt", 0));
        Assert.Equal("a\tb\nc = d", second.GetString("TestString"));
        // ToArgb compares only the colour value, since Color equality also compares how the colour
        // was created.
        Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), second.GetColor("TestColor", Color.Empty).ToArgb());
        Assert.True(second.GetBoolean("TestBool", false));
        Assert.Null(second.GetString("TestDeleted"));
        // A deleted key reads as null, or as the given default when one is passed.
        Assert.Equal("default", second.GetString("TestDeleted", "default"));
    }
}

public class MostRecentFilesTests
{
    [Fact]
    public void TheMenuShowsTheNewestFirstAndTheListKeepsItsLimit()
    {
        Settings settings = new Settings(ProgramType.WA);
        MostRecentFiles mru = new MostRecentFiles();
        // Clearing first keeps entries left by other tests out of the count.
        mru.ClearMru(settings);
        for (int i = 0; i < 12; i++)
            mru.AddMru(settings, "/tmp/file" + i + ".txt");
        // Re-adding file5 after twelve distinct files must move it to the top rather than add a
        // duplicate.
        mru.AddMru(settings, "/tmp/file5.txt");

        // Count equal to MaxCount after twelve distinct files shows the list stops at its limit,
        // dropping the oldest, file0.
        Assert.Equal(mru.MaxCount, mru.Count);
        System.Windows.Forms.ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem();
        mru.UpdateMRUMenuItem(item, 0);
        Assert.Equal("/tmp/file5.txt", item.Text);
        MostRecentFiles reloaded = null;
        // The test expects LoadMruList to fill in the null reference with a list read from
        // settings.
        MostRecentFiles.LoadMruList(ref reloaded, settings);
        Assert.DoesNotContain(reloaded.GetFileList(), f => f.FileName == "/tmp/file0.txt");
        reloaded.UpdateMRUMenuItem(item, 0);
        Assert.Equal("/tmp/file5.txt", item.Text);
    }

    [Fact]
    public void TwoRemovalsInARowAreKeptAfterReload()
    {
        Settings settings = new Settings(ProgramType.WA);
        MostRecentFiles mru = new MostRecentFiles();
        mru.ClearMru(settings);
        mru.AddMru(settings, "/tmp/a.txt");
        mru.AddMru(settings, "/tmp/b.txt");
        mru.AddMru(settings, "/tmp/c.txt");
        mru.RemoveMru(settings, "/tmp/a.txt");
        // Two removals in a row check that each removal is stored, so only b remains after reload.
        mru.RemoveMru(settings, "/tmp/c.txt");

        MostRecentFiles reloaded = null;
        MostRecentFiles.LoadMruList(ref reloaded, settings);
        Assert.Equal(new[] { "/tmp/b.txt" }, reloaded.GetFileList().Select(f => f.FileName).ToArray());
    }
}
