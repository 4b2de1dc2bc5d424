namespace Agilent.TMFramework.InternalUtils.WinForms
{
    /// <summary>
    /// Contains email address used to send error reports.
    /// </summary>
    public sealed class ErrorReportEmailAddress
    {
        /// <summary>
        /// Each value holds a label and an address separated by a colon.
        /// </summary>
        public const string IOLibs = "IO_Libraries:iolibs-errors@vendor.example";
        public const string TMToolkit = "Toolkit:toolkit-errors@vendor.example";
        public const string Vee = "VEE:vee-errors@vendor.example";

        /// <summary>
        /// Holds constants only and is never instantiated.
        /// </summary>
        private ErrorReportEmailAddress()
        {
        }
    }
}
