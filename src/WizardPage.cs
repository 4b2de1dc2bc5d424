using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
/// <summary>
/// A standard page for use in a Wizard.
/// </summary>

[ToolboxItem(false)]
public class WizardPage : UserControl
{

    #region Private Data

    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Null until the Wizard assigns ParentWizard. Every button property below goes through this
    /// field, so using one before the page is attached throws NullReferenceException.
    /// </summary>
    private Wizard m_parentWizard;

    /// <summary>
    /// Defaults to true. This class only stores the value and never applies it to a button itself.
    /// </summary>
    private bool m_nextButtonInitiallyEnabled = true;

    #endregion

    #region Construction

	/// <summary>
	/// Construct a WizardPage
	/// </summary>
	public WizardPage()
	{
    	// Layout values are unboxed from the WizardPage resources. A missing value-type entry
    	// comes back as null, and unboxing that null throws.
    	InitializeComponent();
    }


    /// <summary>
    /// Clean up resources.
    /// <para>
    /// Only calls base version - no need to override in subclass.
    /// </para>
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    	// Stays null unless designer code creates a container, so the check is needed.
    	if (disposing && components != null)
    	{
    	    components.Dispose();
    	}
    	base.Dispose(disposing);
    }


    /// <summary>
    /// Designer-generated method to initialize this control.
    /// </summary>
    private void InitializeComponent()
    {

    	ResourceManager resources =
    	        new ResourceManager(typeof(WizardPage));

    	this.AccessibleDescription  =
    	        (string)resources.GetObject("$this.AccessibleDescription");
    	this.AccessibleName         =
    	        (string)resources.GetObject("$this.AccessibleName");
    	this.Anchor         =
    	        (AnchorStyles)resources.GetObject("$this.Anchor");
    	this.AutoScroll     =
    	        (bool)resources.GetObject("$this.AutoScroll");
    	this.AutoScrollMargin       =
    	        (Size)resources.GetObject("$this.AutoScrollMargin");
    	this.AutoScrollMinSize      =
    	        (Size)resources.GetObject("$this.AutoScrollMinSize");
    	this.BackColor      =    Color.White;
    	this.BackgroundImage        =
    	        (Image)resources.GetObject("$this.BackgroundImage");
    	this.Dock       =
    	        (DockStyle)resources.GetObject("$this.Dock");
    	this.Enabled        =
    	        (bool)resources.GetObject("$this.Enabled");
    	this.Font       =
    	        (Font)resources.GetObject("$this.Font");
    	this.ImeMode        =
    	        (ImeMode)resources.GetObject("$this.ImeMode");
    	this.Location       =
    	        (Point)resources.GetObject("$this.Location");
    	this.Name       = "WizardPage";
    	this.RightToLeft        =
    	        (RightToLeft)resources.GetObject("$this.RightToLeft");
    	this.Size       =
    	        (Size)resources.GetObject("$this.Size");
    	this.TabIndex       =
    	        (int)resources.GetObject("$this.TabIndex");
    	this.Visible        =
    	        (bool)resources.GetObject("$this.Visible");
    }
    #endregion

    #region Properties

    /// <summary>
	/// The parent Wizard.
	/// <para>
	/// Set by the Wizard.
	/// </para>
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public Wizard ParentWizard
	{
	    get {
	        return m_parentWizard;
	    }

        set {
            m_parentWizard = value;
        }
	}

	/// <summary>
	/// Controls the parent's Cancel button.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public bool CancelButtonEnabled
	{
	    get {
	        // The cast assumes the wizard's CancelButton is a Button at runtime. Any other type
	        // throws InvalidCastException.
	        return ((Button)m_parentWizard.CancelButton).Enabled;
	    }

	    set {
            ((Button)m_parentWizard.CancelButton).Enabled = value;
	    }
	}

	/// <summary>
	/// Controls the parent's Back button.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool BackButtonEnabled
	{
	    get {
	        return m_parentWizard.BackButton.Enabled;
	    }

	    set {
	        m_parentWizard.BackButton.Enabled = value;
	    }
	}

	/// <summary>
	/// Controls the parent's Next OR Finish button, depending on which one
	/// is currently showing.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool NextButtonEnabled
	{
	    get {
            // Reads the button that the setter writes.
            if (m_parentWizard.CurrentPageIndex >= m_parentWizard.Pages.Count-1)
                return m_parentWizard.FinishButton.Enabled;
	        return m_parentWizard.NextButton.Enabled;
	    }

	    set {
	        int pageCount = m_parentWizard.Pages.Count;
	        int currPageNum = m_parentWizard.CurrentPageIndex;
            // From the last page on, the Finish button is set instead of Next. With 4 pages, index
            // 3 sets Finish. With no pages, Count-1 is -1, so Finish is always used.
            if (currPageNum >= pageCount-1)
                m_parentWizard.FinishButton.Enabled = value;
            else
	            m_parentWizard.NextButton.Enabled = value;
	    }
	}

	/// <summary>
	/// Controls the parent's Finish button.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public bool FinishButtonEnabled
	{
	    get {
	        return m_parentWizard.FinishButton.Enabled;
	    }

	    set {
	        m_parentWizard.FinishButton.Enabled = value;
	    }
	}

	/// <summary>
	/// Indicates whether wizard's "Next" button is initially enabled or not
	/// for this page.
	/// </summary>
	public bool NextButtonInitiallyEnabled
	{
	    get {
	        return m_nextButtonInitiallyEnabled;
	    }

	    set {
	        m_nextButtonInitiallyEnabled = value;
	    }
	}
	#endregion


    #region Methods

    /// <summary>
    /// Called "forward" when user is about to leave this page.
    /// </summary>
    /// <param name="toPage"></param>
    /// <param name="cancelLeave">
    /// Set to true to cancel moving to the other page
    /// </param>
    protected internal virtual void OnLeavingPageForward (
        ref WizardPage toPage,
        ref bool       cancelLeave)
    {}


    /// <summary>
    /// Called "backward" when user is about to leave this page.
    /// </summary>
    /// <param name="toPage"></param>
    /// <param name="cancelLeave">
    /// Set to true to cancel moving to the other page
    /// </param>
    protected internal virtual void OnLeavingPageBackward (
        ref WizardPage toPage,
        ref bool       cancelLeave)
    {}


    /// <summary>
    /// Called "forward" when user is entering this page.
    /// </summary>
    /// <param name="fromPage"></param>
    protected internal virtual void OnEnteringPageForward(
        WizardPage fromPage)
    {}


    /// <summary>
    /// Called "backward" when user is entering this page.
    /// </summary>
    /// <param name="fromPage"></param>
    protected internal virtual void OnEnteringPageBackward(
        WizardPage fromPage)
    {}
    #endregion

}
}
