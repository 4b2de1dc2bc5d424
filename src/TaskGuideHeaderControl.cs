namespace Agilent.TMFramework.InternalUtils.WinForms
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// UI Element that shows a header of a task guide page.
    /// </summary>
    internal class TaskGuideHeaderControl : System.Windows.Forms.Label
    {
        internal TaskGuideHeaderControl()
        {
            this.BackColor = Color.Transparent;
        }

        internal void Define(HeaderType definition)
        {
            this.BackColor = Color.Transparent;

            // Cleared first so a header with no text does not keep a reused control's text.
            Text = string.Empty;

            if (definition.HeaderText != null)
            {
                Text = definition.HeaderText;
            }
        }
    }
}
