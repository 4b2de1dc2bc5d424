/*
 * Checks the report text that ErrorReporter builds, its handling of attachments and destination
 * addresses, and its network path. For the network tests, a PortalServer runs on a free loopback
 * port and WebRequest.DefaultWebProxy points at it, so requests for the destination URL end up as
 * files in that server's folder. Portal owns this setup: it saves the old proxy and starts the
 * server (or deliberately leaves it stopped). Its Dispose restores the proxy, stops the server and
 * deletes the folder. Field pulls one decoded form field back out of a saved file, so tests can
 * compare what was posted with what the reporter generates.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Agilent.TMFramework.InternalUtils.WinForms;
using DefectPortal;
using Xunit;

public class ErrorReporterTests
{
    /// <summary>
    /// The exception is actually thrown, so it carries a stack trace for the report's exception
    /// section.
    /// </summary>
    static Exception Thrown()
    {
        try
        {
            throw new InvalidOperationException("boom");
        }
        catch (Exception e)
        {
            return e;
        }
    }

    [Fact]
    public void ReportHoldsTheSetSectionsInOrder()
    {
        // The sections must appear in the order contact, additional, exception, each as a header
        // line followed by its text and "\n".
        ErrorReporter reporter = new ErrorReporter("Toolkit:a@b.example", "Parser", "additional", "contact", Thrown());
        string report = reporter.GenerateFullErrorReport();
        int contact = report.IndexOf("*** Contact Information ***\ncontact\n");
        int additional = report.IndexOf("*** Additional Information ***\nadditional\n");
        int exception = report.IndexOf("*** Exception Information ***\n");
        Assert.True(contact >= 0 && contact < additional && additional < exception, report);
        Assert.Contains("Message:  boom", report);
        Assert.Contains("*** Loaded Modules ***", report);
        long baseAddress = System.Diagnostics.Process.GetCurrentProcess().MainModule.BaseAddress.ToInt64();
        // X8 pads the base address to at least eight uppercase hex digits; a longer address prints
        // in full.
        Assert.Contains("  Base address: 0x" + baseAddress.ToString("X8"), report);

        ErrorReporter bare = new ErrorReporter("Toolkit:a@b.example", "Parser", "");
        // With empty report text, no contact and no exception, the report is just two newlines: no
        // section headers and no module list.
        Assert.Equal("\n\n", bare.GenerateFullErrorReport());
    }

    [Fact]
    public void AttachmentsAreEncodedOrExplained()
    {
        string dir = Path.Combine(Path.GetTempPath(), "attach-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        try
        {
            string small = Path.Combine(dir, "small.bin");
            byte[] bytes = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(small, bytes);
            string large = Path.Combine(dir, "large.bin");
            // 5 * 1024 * 1024 = 5242880 bytes must exceed the attachment limit, so this file is
            // described instead of encoded.
            File.WriteAllBytes(large, new byte[5 * 1024 * 1024]);
            string missing = Path.Combine(dir, "missing.txt");

            ErrorReporter reporter = new ErrorReporter("Toolkit:a@b.example", "s", "r");
            reporter.FileAttachments.Add(small);
            reporter.FileAttachments.Add(missing);
            reporter.FileAttachments.Add(large);
            string report = reporter.GenerateFullErrorReport();

            string base64 = Convert.ToBase64String(bytes);
            string header = "*** File attachment \"" + small + "\" encoded in Base64 ***\n";
            // 100 bytes give 136 Base64 characters. They are wrapped at 76 per line with CRLF, so
            // the lines hold 76 and then 60 characters, followed by a blank line.
            Assert.Contains(header + base64.Substring(0, 76) + "\r\n" + base64.Substring(76) + "\r\n\r\n", report);
            // A missing file gives a notice rather than an exception, and the attachment after it
            // is still processed.
            Assert.Contains("*** File attachment \"" + missing + "\" does not exist ***\n", report);
            Assert.Contains("File \"" + large + "\" is too long, 5242880 bytes", report);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void AddressWithoutColonIsRejected()
    {
        // Assert.Throws checks the exact type, so a null address must raise ArgumentNullException
        // itself, not just some ArgumentException.
        Assert.Throws<ArgumentException>(() => new ErrorReporter("a@b.example", "s", "r"));
        Assert.Throws<ArgumentNullException>(() => new ErrorReporter(null, "s", "r"));
    }

    // The defect portal stand-in on this machine, reached through the proxy setting.
    static int FreePort()
    {
        // Port 0 asks the OS for a free port, which is read back and released for PortalServer to
        // bind.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    sealed class Portal : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid());
        readonly PortalServer m_server;
        /// <summary>
        /// The field initializer captures the proxy before the constructor replaces it, so Dispose
        /// can put it back.
        /// </summary>
        readonly IWebProxy m_oldProxy = WebRequest.DefaultWebProxy;

        public Portal(bool listening)
        {
            int port = FreePort();
            m_server = new PortalServer(port, Folder);
            // Without Start nothing accepts on the port, so connections through the proxy are
            // refused.
            if (listening)
            {
                m_server.Start();
            }
            // Every request that uses the default proxy now goes to this port, including requests
            // for the destination URL.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public string[] Reports()
        {
            // Files are ordered by name, so with ten or more report-10.txt would sort before
            // report-2.txt; these tests keep at most two.
            return Directory.GetFiles(Folder).OrderBy(f => f).Select(File.ReadAllText).ToArray();
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = m_oldProxy;
            m_server.Stop();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Takes the text after "--- name\n" up to the next "\n--- ", or for the last field up to the
    /// final newline KeepReport appends. "--- subject\nError Report: Parser\n--- Problem" gives
    /// "Error Report: Parser".
    /// </summary>
    static string Field(string report, string name)
    {
        string marker = "--- " + name + "\n";
        int start = report.IndexOf(marker) + marker.Length;
        int end = report.IndexOf("\n--- ", start);
        return report.Substring(start, (end < 0 ? report.Length - 1 : end) - start);
    }

    [Fact]
    public void SendReportPostsTheReportToThePortal()
    {
        using (Portal portal = new Portal(true))
        {
            ErrorReporter reporter = new ErrorReporter("Toolkit:a@b.example", "Parser", "additional", "contact", null);
            // The first send uses the default subject, "Error Report: " plus the source; setting
            // EmailSubject changes only the second.
            reporter.SendReport();
            reporter.EmailSubject = "Crash on load";
            reporter.SendReport();

            string[] reports = portal.Reports();
            Assert.Equal(2, reports.Length);
            // The request line holds the full destination URL because the request went through the
            // proxy.
            Assert.StartsWith("POST " + reporter.DestinationUrl, reports[0]);
            Assert.Equal("Toolkit", Field(reports[0], "Product"));
            Assert.Equal("Toolkit:a@b.example", Field(reports[0], "product_email_to"));
            Assert.Equal("Error Report: Parser", Field(reports[0], "subject"));
            // The Problem field must match GenerateFullErrorReport exactly, so the posted text is
            // the generated report with nothing added.
            Assert.Equal(reporter.GenerateFullErrorReport(), Field(reports[0], "Problem"));
            Assert.Equal("Crash on load", Field(reports[1], "subject"));
        }
    }

    [Fact]
    public void ConnectionTestNeedsTheListeningPortal()
    {
        ErrorReporter reporter = new ErrorReporter("Toolkit:a@b.example", "s", "r");
        using (new Portal(true))
        {
            Assert.True(reporter.TestConnectionToDestinationUrl());
        }
        using (new Portal(false))
        {
            // With nothing listening, the test must return false rather than throw.
            Assert.False(reporter.TestConnectionToDestinationUrl(2000));
        }
    }

    /// <summary>
    /// The form is shown because Button.PerformClick does nothing while the button cannot be
    /// selected, for example on a hidden form.
    /// </summary>
    static string Send(ErrorReporterForm form)
    {
        form.Show();
        try
        {
            TestUtil.Find<TextBox>(form, "m_additionalTextBox").Text = "typed by the user";
            TestUtil.Find<Button>(form, "m_sendButton").PerformClick();
            return TestUtil.Find<Label>(form, "m_statusLabel").Text;
        }
        finally
        {
            form.Close();
        }
    }

    [Fact]
    public void FormSendTellsTheOutcome()
    {
        using (Portal portal = new Portal(true))
        {
            ErrorReporter reporter = new ErrorReporter("Toolkit:a@b.example", "Parser", "");
            Assert.Equal("The error report was sent. Thank you.", Send(new ErrorReporterForm(reporter)));
            // The typed text reaches the portal, which shows Send copies the text box into the
            // reporter before uploading.
            Assert.Contains("typed by the user", Field(portal.Reports().Single(), "Problem"));
        }
        using (new Portal(false))
        {
            string status = Send(new ErrorReporterForm(new ErrorReporter("Toolkit:a@b.example", "Parser", "")));
            // On a refused connection the two messages are joined with Environment.NewLine, the
            // way SendButton_Click builds the status.
            Assert.Equal("Could not connect to the defect portal." + Environment.NewLine + "The error report could not be sent.", status);
        }
    }
}

public class ThreadWorkerTests
{
    /// <summary>
    /// Started signals that PerformWork has begun, RunForever keeps it looping until it is aborted,
    /// and ToThrow is thrown when the loop ends.
    /// </summary>
    class Worker : ThreadWorker
    {
        public Exception ToThrow;
        public ManualResetEvent Started = new ManualResetEvent(false);
        public bool RunForever;

        public override void PerformWork()
        {
            Started.Set();
            while (RunForever)
            {
                Thread.Sleep(10);
            }
            if (ToThrow != null)
            {
                throw ToThrow;
            }
        }
    }

    static Thread Start(Worker worker)
    {
        Thread thread = new Thread(worker.ThreadProc);
        thread.Start();
        return thread;
    }

    [Fact]
    public void CompletesOrKeepsTheException()
    {
        Worker done = new Worker();
        Start(done).Join();
        Assert.True(done.IsComplete);
        Assert.Null(done.Exception);

        Worker failing = new Worker { ToThrow = new InvalidOperationException("work failed") };
        Start(failing).Join();
        // A failing worker is not complete and keeps the very instance that was thrown.
        Assert.False(failing.IsComplete);
        Assert.Same(failing.ToThrow, failing.Exception);
    }

    [Fact]
    public void CancelAbortsARunningWorker()
    {
        Worker worker = new Worker { RunForever = true };
        Thread thread = Start(worker);
        // Waiting for Started makes Cancel hit a worker that is already running, not one still
        // starting.
        Assert.True(worker.Started.WaitOne(5000));
        worker.Cancel();
        Assert.True(thread.Join(5000));
        Assert.True(worker.Cancelled);
        Assert.True(worker.Aborted);
        Assert.False(worker.IsComplete);
        // After the abort the worker no longer holds its thread.
        Assert.Null(worker.WorkerThread);

        Worker early = new Worker { RunForever = true };
        // A Cancel before the thread starts must end ThreadProc without ever calling PerformWork,
        // so Started is never set.
        early.Cancel();
        Assert.True(Start(early).Join(5000));
        Assert.True(early.Aborted);
        Assert.False(early.Started.WaitOne(0));
    }
}
