using System;
using System.Windows.Forms;
using Agilent.TMFramework.InternalUtils.WinForms;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]
public class Smoke
{
    [Fact]
    public void All()
    {
        foreach (Func<Control> f in new Func<Control>[] { () => new Wizard(), () => new StartPage(), () => new InteriorPage(),
            () => new ExceptionDialog("m", new Exception("x")), () => new ErrorReportContentsForm("a\nb"), () => new AboutBoxForm(),
            () => new ModuleVersionInfo(), () => new TaskGuideControl(), () => new ErrorReporterForm(new ErrorReporter("A:b", "s", "r")) })
        {
            try { var c = f(); Console.WriteLine("OK " + c.GetType().Name); }
            catch (Exception e) { Console.WriteLine("FAIL " + e); }
        }
    }
}
