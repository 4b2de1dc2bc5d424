// Plays the caller's part for each dialog and control of the library: the IDE's for the wizard,
// an application's for the others.
using System;
using System.Windows.Forms;
using Agilent.TMFramework.InternalUtils.WinForms;

/// <summary>
/// Each first argument opens one dialog or control. Main returns 0 once it closes, and 2 for an
/// unknown command or missing arguments.
/// </summary>
static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        // With no arguments the command is "", which matches no case and falls through to the
        // usage line.
        string command = args.Length > 0 ? args[0] : "";
        switch (command)
        {
            case "wizard": RunWizard(); return 0;
            case "taskguide": return RunTaskGuide(args);
            case "about":
                AboutBoxForm about = new AboutBoxForm();
                about.AboutText = "Example application built on the WinForms helper library.";
                Application.Run(about);
                return 0;
            case "exception":
                // Caught supplies an exception that wraps an inner one, so the dialog has a
                // two-level chain to show.
                new ExceptionDialog("The example could not load its settings.", Caught()).ShowDialog();
                return 0;
            case "report":
                new ErrorReporterForm(new ErrorReporter(ErrorReportEmailAddress.TMToolkit, "Example", Caught())).ShowDialog();
                return 0;
            case "fpu":
                // The line below is printed only if Disable returns instead of throwing.
                FPUExceptionDisabler.Disable();
                Console.WriteLine("FPUExceptionDisabler.Disable() returned");
                return 0;
        }
        Console.Error.WriteLine("usage: Example.exe wizard | taskguide FILE PAGE [--validate] [name=value ...] | about | exception | report | fpu");
        return 2;
    }

    static void RunWizard()
    {
        StartPage start = new StartPage();
        start.TitleText = "Welcome to the Example Wizard";
        start.BodyText = new string[] { "This wizard creates an example project.", "", "Click Next to continue." };
        InteriorPage name = new InteriorPage();
        name.HeaderText = "Project name";
        name.SubHeaderText = "Choose the name of the new project.";
        InteriorPage options = new InteriorPage();
        options.HeaderText = "Options";
        options.SubHeaderText = "Choose the options of the new project, then click Finish.";

        Wizard wizard = new Wizard();
        wizard.Text = "Example Wizard";
        wizard.Pages.Add(start);
        wizard.Pages.Add(name);
        wizard.Pages.Add(options);

        // What the IDE does: no owner window and no automation object here.
        object[] contextParams = new object[0];
        object[] customParams = new object[0];
        // A ref argument must be assigned before the call; starting at failure means failure is
        // printed unless Execute writes another value.
        EnvDTE.wizardResult result = EnvDTE.wizardResult.wizardResultFailure;
        ((EnvDTE.IDTWizard)wizard).Execute(null, IntPtr.Zero, ref contextParams, ref customParams, ref result);
        Console.WriteLine(result);
    }

    static int RunTaskGuide(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: Example.exe taskguide FILE PAGE [--validate] [name=value ...]");
            return 2;
        }
        TaskGuideControl guide = new TaskGuideControl();
        guide.Dock = DockStyle.Fill;
        // "--validate" counts only at index 3 or later, after FILE and PAGE. For "taskguide g.xml
        // Start --validate" IndexOf gives 3, so validation is on.
        guide.AddPages(args[1], Array.IndexOf(args, "--validate") > 2);
        for (int i = 3; i < args.Length; i++)
        {
            int equals = args[i].IndexOf('=');
            // Arguments with no '=' (IndexOf -1, such as --validate) or with '=' first (0, an
            // empty name) are skipped.
            if (equals < 1)
            {
                continue;
            }
            string value = args[i].Substring(equals + 1);
            int number;
            // A value that parses as an int is stored as a boxed int, otherwise as the string.
            // "count=5" gives 5, "mode=fast" gives "fast", and "x=" gives "".
            guide.AddStateItem(new TaskGuideStateItem(args[i].Substring(0, equals),
                int.TryParse(value, out number) ? (object)number : value));
        }
        guide.LocalLinkClicked += delegate(object sender, TaskGuideLocalLinkClickEventArgs e)
        {
            Console.WriteLine("LocalLinkClicked: Action={0} HelpTopic={1} HelpKind={2} ItemNumber={3}", e.Action, e.HelpTopic, e.HelpKind, e.ItemNumber);
        };
        guide.UrlLinkClicked += delegate(object sender, TaskGuideUrlLinkClickEventArgs e)
        {
            Console.WriteLine("UrlLinkClicked: Url={0} Action={1} HelpTopic={2} HelpKind={3} ItemNumber={4}", e.Url, e.Action, e.HelpTopic, e.HelpKind, e.ItemNumber);
        };
        guide.CloseButtonClicked += delegate { Console.WriteLine("CloseButtonClicked"); };

        Form form = new Form();
        form.Text = "Task Guide";
        form.ClientSize = new System.Drawing.Size(300, 480);
        form.Controls.Add(guide);
        // The page is shown once the form's window exists.
        form.Load += delegate { guide.CurrentPage = args[2]; };
        Application.Run(form);
        return 0;
    }

    /// <summary>
    /// Reads a file expected to be absent and wraps the failure, so both exceptions are really
    /// thrown and carry stack traces. It returns null only if the read succeeds.
    /// </summary>
    static Exception Caught()
    {
        try
        {
            try
            {
                System.IO.File.ReadAllText("/nonexistent/example-settings.xml");
            }
            catch (Exception inner)
            {
                throw new InvalidOperationException("The settings file could not be read.", inner);
            }
        }
        catch (Exception outer)
        {
            return outer;
        }
        return null;
    }
}
