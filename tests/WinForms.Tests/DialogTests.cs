/*
 * Exercises the library's dialogs and controls through their designer fields, fetched by name with
 * TestUtil.Find, and drives their protected handlers with TestUtil.Raise instead of real input.
 * Forms whose visibility or layout is checked are shown first and closed or disposed afterwards,
 * because Visible and Height only mean something once a window exists. The FPU test calls the C
 * library's floating-point environment functions directly, to see whether Disable really clears an
 * enabled trap.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Agilent.TMFramework.InternalUtils.WinForms;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Throws and catches both exceptions so each has a non-empty StackTrace, which the details
    /// assertions need.
    /// </summary>
    static Exception Chain()
    {
        try
        {
            try
            {
                throw new IOException("disk");
            }
            catch (Exception inner)
            {
                throw new InvalidOperationException("load failed", inner);
            }
        }
        catch (Exception outer)
        {
            return outer;
        }
    }

    [Fact]
    public void ExceptionDialogShowsTheMessageAndTheChain()
    {
        Exception outer = Chain();
        ExceptionDialog dialog = new ExceptionDialog("Load failed", outer);
        // The message box holds the caller's text, then the outer exception's type and message on
        // a second line; the inner exception is not listed there.
        Assert.Equal(new[] { "Load failed", "System.InvalidOperationException: load failed" },
            TestUtil.Find<TextBox>(dialog, "m_messageTextBox").Lines);
        string details = TestUtil.Find<TextBox>(dialog, "m_stackTraceTextBox").Text;
        int outerAt = details.IndexOf("System.InvalidOperationException: load failed");
        int innerAt = details.IndexOf("System.IO.IOException: disk");
        // The outer exception must come before the inner one. If the inner text is missing,
        // innerAt is -1 and outerAt < innerAt fails too.
        Assert.True(outerAt >= 0 && outerAt < innerAt, details);
        // The trimmed first line of each stack trace must appear, which shows that both traces are
        // included; Trim also drops any '\r' left by Split('\n').
        Assert.Contains(outer.StackTrace.Split('\n')[0].Trim(), details);
        Assert.Contains(outer.InnerException.StackTrace.Split('\n')[0].Trim(), details);

        // A null exception gives the fixed text instead of empty details.
        ExceptionDialog noException = new ExceptionDialog("Just a message", null);
        Assert.Equal("No details are available.", TestUtil.Find<TextBox>(noException, "m_stackTraceTextBox").Text);
    }

    [Fact]
    public void ReportContentsAreSplitIntoLines()
    {
        // Bare "\n" separators must still give three lines in the text box.
        ErrorReportContentsForm form = new ErrorReportContentsForm("first\nsecond\nthird");
        Assert.Equal(new[] { "first", "second", "third" }, TestUtil.Find<TextBox>(form, "m_contentsTextBox").Lines);
    }

    [Fact]
    public void AboutBoxOpensAndClosesTheModuleList()
    {
        AboutBoxForm about = new AboutBoxForm();
        // A null VersionInfo must leave the version label empty rather than throw.
        about.VersionInfo = null;
        about.AboutText = "About text";
        Assert.Equal("", TestUtil.Find<Label>(about, "m_versionLabel").Text);
        Assert.Equal("About text", TestUtil.Find<Label>(about, "m_aboutTextLabel").Text);

        Button button = TestUtil.Find<Button>(about, "m_versionInfoButton");
        ModuleVersionInfo modules = TestUtil.Find<ModuleVersionInfo>(about, "m_moduleVersionInfo");
        Assert.Equal("&Version Info >>", button.Text);
        // The form is shown because a child's Visible stays false while its form is hidden, and
        // the heights are only meaningful after layout.
        about.Show();
        try
        {
            int closedHeight = about.Height;
            Assert.False(modules.Visible);

            button.PerformClick();
            Assert.True(modules.Visible);
            Assert.True(TestUtil.Find<Label>(about, "m_modulesLabel").Visible);
            // When open, the form must reach at least 230 pixels below the button, leaving room
            // for the module list.
            Assert.True(about.Height >= button.Bottom + 230, "opened height " + about.Height);
            Assert.Equal("<< &Version Info", button.Text);

            button.PerformClick();
            Assert.False(modules.Visible);
            // Closing the list must restore exactly the height measured before it was opened.
            Assert.Equal(closedHeight, about.Height);
            Assert.Equal("&Version Info >>", button.Text);
        }
        finally
        {
            about.Close();
        }
    }

    /// <summary>
    /// Shows the host before returning the list, because the tests expect the list to hold rows by
    /// then.
    /// </summary>
    static ListView LoadedList(ModuleVersionInfo info, Form host)
    {
        info.Dock = DockStyle.Fill;
        host.Controls.Add(info);
        host.Show();
        return TestUtil.Find<ListView>(info, "m_modulesListView");
    }

    static string[] Column(ListView list, int column)
    {
        return list.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
    }

    [Fact]
    public void ModuleListPutsThePrefixFirstAndSortsByColumn()
    {
        using (Form host = new Form())
        {
            ModuleVersionInfo info = new ModuleVersionInfo();
            // The mixed-case prefix checks that matching ignores case. Every prefixed module must
            // come first, as one unbroken block.
            info.ModulePrefix = "AGILENT.tmframework";
            ListView list = LoadedList(info, host);

            Assert.Equal(4, list.Columns.Count);
            Assert.True(list.Items.Count > 1);
            Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.Equal(4, i.SubItems.Count));
            string[] names = Column(list, 0);
            int prefixed = names.TakeWhile(n => n.StartsWith("agilent.tmframework", StringComparison.OrdinalIgnoreCase)).Count();
            Assert.True(prefixed > 0);
            Assert.DoesNotContain(names.Skip(prefixed), n => n.StartsWith("agilent.tmframework", StringComparison.OrdinalIgnoreCase));

            // The first click on column 3 sorts it ascending and a second click on the same column
            // reverses it, both in current-culture string order.
            TestUtil.Raise(list, "OnColumnClick", new ColumnClickEventArgs(3));
            string[] ascending = Column(list, 3);
            Assert.Equal(ascending.OrderBy(s => s, StringComparer.CurrentCulture), ascending);
            TestUtil.Raise(list, "OnColumnClick", new ColumnClickEventArgs(3));
            string[] descending = Column(list, 3);
            Assert.Equal(descending.OrderByDescending(s => s, StringComparer.CurrentCulture), descending);
            Assert.NotEqual(ascending, descending);

            // Valid column indices run from 0 to 3, so 4 and -1 must throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => info.SortColumn = 4);
            Assert.Throws<ArgumentOutOfRangeException>(() => info.SetColumnSortOrder(-1, SortOrder.Ascending));
        }
    }

    [Fact]
    public void ControlAAndControlCCopyTheRows()
    {
        using (Form host = new Form())
        {
            ModuleVersionInfo info = new ModuleVersionInfo();
            ListView list = LoadedList(info, host);
            // The clipboard is preset so that stale text cannot satisfy the line count below.
            Clipboard.SetText("before");

            TestUtil.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.A));
            Assert.Equal(list.Items.Count, list.SelectedItems.Count);
            TestUtil.Raise(list, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.C));

            string[] lines = Clipboard.GetText().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // The copy is a header line plus one CRLF-ended line per selected row. With 10 rows
            // that gives 11 lines, and each row has 4 comma-separated fields, hence 3 commas.
            Assert.Equal(list.Items.Count + 1, lines.Length);
            Assert.StartsWith("Module", lines[0]);
            Assert.Contains("Assembly Version", lines[0]);
            ListViewItem first = list.SelectedItems[0];
            Assert.StartsWith(first.Text + ",", lines[1]);
            Assert.Equal(3, lines[1].Count(c => c == ','));
        }
    }
}

public class FPUExceptionDisablerTests
{
    const int FE_INVALID = 1;

    [DllImport("libm.so.6")]
    static extern int feenableexcept(int excepts);

    [DllImport("libm.so.6")]
    static extern int fedisableexcept(int excepts);

    [DllImport("libm.so.6")]
    static extern int fegetexcept();

    [Fact]
    public void DisableMasksEveryTrap()
    {
        // The FE_INVALID trap is enabled first so Disable has something to clear; fegetexcept
        // returning 0 means no trap is left enabled.
        feenableexcept(FE_INVALID);
        try
        {
            FPUExceptionDisabler.Disable();
            Assert.Equal(0, fegetexcept());
        }
        finally
        {
            // The finally block turns the trap off again, so a failed assertion does not leave it
            // enabled for later tests in the same process.
            fedisableexcept(FE_INVALID);
        }
    }
}
