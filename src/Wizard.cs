/*
 * Runs a multi-page wizard dialog that Visual Studio starts through the IDTWizard automation
 * interface. Pages live in a WizardPageCollection, and only the current one is placed in the
 * client area above the separator. The Back, Next and Finish handlers first ask the current page,
 * through its OnLeavingPage hooks, whether to leave and where to go; they then swap the page
 * controls, update which buttons are enabled, and refresh the step text in the title. Execute
 * shows the form modally, owned by the IDE window, and turns the closing DialogResult into a
 * wizardResult. m_currentPageIndex links these steps, so pages must be in the collection before
 * the form loads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Resources;
using EnvDTE;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	public class Wizard 
		: Form, IDTWizard
	{
        #region Constructors
		public Wizard()
		{
			InitializeComponent();
            // The resource manager reads the "Res" resources from this assembly, in the same
            // namespace as this type; it supplies only the "StepStatus" format that is used for
            // the title text.
            Type t = typeof(Wizard);
            string name = t.Namespace + ".Res";
            m_rm = new ResourceManager(name, t.Module.Assembly);

            // The collection gets this wizard as its parent, so every page added through it has
            // its ParentWizard set.
            m_pages = new WizardPageCollection(this);

            m_sessionState = new Hashtable();

            // safeguard agains having this too small and thus pages overlapping.
            this.MinimumSize = new Size(500, 375 + 12);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Windows Form code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Wizard));
            this.m_backButton = new System.Windows.Forms.Button();
            this.m_nextButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_separatorGroupBox = new System.Windows.Forms.GroupBox();
            this.m_finishButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_backButton
            // 
            this.m_backButton.AccessibleDescription = ((string)(resources.GetObject("m_backButton.AccessibleDescription")));
            this.m_backButton.AccessibleName = ((string)(resources.GetObject("m_backButton.AccessibleName")));
            this.m_backButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_backButton.Anchor")));
            this.m_backButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_backButton.BackgroundImage")));
            this.m_backButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_backButton.Dock")));
            this.m_backButton.Enabled = ((bool)(resources.GetObject("m_backButton.Enabled")));
            this.m_backButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_backButton.FlatStyle")));
            this.m_backButton.Font = ((System.Drawing.Font)(resources.GetObject("m_backButton.Font")));
            this.m_backButton.Image = ((System.Drawing.Image)(resources.GetObject("m_backButton.Image")));
            this.m_backButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_backButton.ImageAlign")));
            this.m_backButton.ImageIndex = ((int)(resources.GetObject("m_backButton.ImageIndex")));
            this.m_backButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_backButton.ImeMode")));
            this.m_backButton.Location = ((System.Drawing.Point)(resources.GetObject("m_backButton.Location")));
            this.m_backButton.Name = "m_backButton";
            this.m_backButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_backButton.RightToLeft")));
            this.m_backButton.Size = ((System.Drawing.Size)(resources.GetObject("m_backButton.Size")));
            this.m_backButton.TabIndex = ((int)(resources.GetObject("m_backButton.TabIndex")));
            this.m_backButton.Text = resources.GetString("m_backButton.Text");
            this.m_backButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_backButton.TextAlign")));
            this.m_backButton.Visible = ((bool)(resources.GetObject("m_backButton.Visible")));
            this.m_backButton.Click += new System.EventHandler(this.OnBackButtonClick);
            // 
            // m_nextButton
            // 
            this.m_nextButton.AccessibleDescription = ((string)(resources.GetObject("m_nextButton.AccessibleDescription")));
            this.m_nextButton.AccessibleName = ((string)(resources.GetObject("m_nextButton.AccessibleName")));
            this.m_nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_nextButton.Anchor")));
            this.m_nextButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_nextButton.BackgroundImage")));
            this.m_nextButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_nextButton.Dock")));
            this.m_nextButton.Enabled = ((bool)(resources.GetObject("m_nextButton.Enabled")));
            this.m_nextButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_nextButton.FlatStyle")));
            this.m_nextButton.Font = ((System.Drawing.Font)(resources.GetObject("m_nextButton.Font")));
            this.m_nextButton.Image = ((System.Drawing.Image)(resources.GetObject("m_nextButton.Image")));
            this.m_nextButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_nextButton.ImageAlign")));
            this.m_nextButton.ImageIndex = ((int)(resources.GetObject("m_nextButton.ImageIndex")));
            this.m_nextButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_nextButton.ImeMode")));
            this.m_nextButton.Location = ((System.Drawing.Point)(resources.GetObject("m_nextButton.Location")));
            this.m_nextButton.Name = "m_nextButton";
            this.m_nextButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_nextButton.RightToLeft")));
            this.m_nextButton.Size = ((System.Drawing.Size)(resources.GetObject("m_nextButton.Size")));
            this.m_nextButton.TabIndex = ((int)(resources.GetObject("m_nextButton.TabIndex")));
            this.m_nextButton.Text = resources.GetString("m_nextButton.Text");
            this.m_nextButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_nextButton.TextAlign")));
            this.m_nextButton.Visible = ((bool)(resources.GetObject("m_nextButton.Visible")));
            this.m_nextButton.Click += new System.EventHandler(this.OnNextButtonClick);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AccessibleDescription = ((string)(resources.GetObject("m_cancelButton.AccessibleDescription")));
            this.m_cancelButton.AccessibleName = ((string)(resources.GetObject("m_cancelButton.AccessibleName")));
            this.m_cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_cancelButton.Anchor")));
            this.m_cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.BackgroundImage")));
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_cancelButton.Dock")));
            this.m_cancelButton.Enabled = ((bool)(resources.GetObject("m_cancelButton.Enabled")));
            this.m_cancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_cancelButton.FlatStyle")));
            this.m_cancelButton.Font = ((System.Drawing.Font)(resources.GetObject("m_cancelButton.Font")));
            this.m_cancelButton.Image = ((System.Drawing.Image)(resources.GetObject("m_cancelButton.Image")));
            this.m_cancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.ImageAlign")));
            this.m_cancelButton.ImageIndex = ((int)(resources.GetObject("m_cancelButton.ImageIndex")));
            this.m_cancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_cancelButton.ImeMode")));
            this.m_cancelButton.Location = ((System.Drawing.Point)(resources.GetObject("m_cancelButton.Location")));
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_cancelButton.RightToLeft")));
            this.m_cancelButton.Size = ((System.Drawing.Size)(resources.GetObject("m_cancelButton.Size")));
            this.m_cancelButton.TabIndex = ((int)(resources.GetObject("m_cancelButton.TabIndex")));
            this.m_cancelButton.Text = resources.GetString("m_cancelButton.Text");
            this.m_cancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_cancelButton.TextAlign")));
            this.m_cancelButton.Visible = ((bool)(resources.GetObject("m_cancelButton.Visible")));
            // 
            // m_separatorGroupBox
            // 
            this.m_separatorGroupBox.AccessibleDescription = ((string)(resources.GetObject("m_separatorGroupBox.AccessibleDescription")));
            this.m_separatorGroupBox.AccessibleName = ((string)(resources.GetObject("m_separatorGroupBox.AccessibleName")));
            this.m_separatorGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_separatorGroupBox.Anchor")));
            this.m_separatorGroupBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_separatorGroupBox.BackgroundImage")));
            this.m_separatorGroupBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_separatorGroupBox.Dock")));
            this.m_separatorGroupBox.Enabled = ((bool)(resources.GetObject("m_separatorGroupBox.Enabled")));
            this.m_separatorGroupBox.Font = ((System.Drawing.Font)(resources.GetObject("m_separatorGroupBox.Font")));
            this.m_separatorGroupBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_separatorGroupBox.ImeMode")));
            this.m_separatorGroupBox.Location = ((System.Drawing.Point)(resources.GetObject("m_separatorGroupBox.Location")));
            this.m_separatorGroupBox.Name = "m_separatorGroupBox";
            this.m_separatorGroupBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_separatorGroupBox.RightToLeft")));
            this.m_separatorGroupBox.Size = ((System.Drawing.Size)(resources.GetObject("m_separatorGroupBox.Size")));
            this.m_separatorGroupBox.TabIndex = ((int)(resources.GetObject("m_separatorGroupBox.TabIndex")));
            this.m_separatorGroupBox.TabStop = false;
            this.m_separatorGroupBox.Text = resources.GetString("m_separatorGroupBox.Text");
            this.m_separatorGroupBox.Visible = ((bool)(resources.GetObject("m_separatorGroupBox.Visible")));
            // 
            // m_finishButton
            // 
            this.m_finishButton.AccessibleDescription = ((string)(resources.GetObject("m_finishButton.AccessibleDescription")));
            this.m_finishButton.AccessibleName = ((string)(resources.GetObject("m_finishButton.AccessibleName")));
            this.m_finishButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_finishButton.Anchor")));
            this.m_finishButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_finishButton.BackgroundImage")));
            // No DialogResult of its own: OnFinishButtonClick sets OK once the page lets it finish.
            this.m_finishButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_finishButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_finishButton.Dock")));
            this.m_finishButton.Enabled = ((bool)(resources.GetObject("m_finishButton.Enabled")));
            this.m_finishButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_finishButton.FlatStyle")));
            this.m_finishButton.Font = ((System.Drawing.Font)(resources.GetObject("m_finishButton.Font")));
            this.m_finishButton.Image = ((System.Drawing.Image)(resources.GetObject("m_finishButton.Image")));
            this.m_finishButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_finishButton.ImageAlign")));
            this.m_finishButton.ImageIndex = ((int)(resources.GetObject("m_finishButton.ImageIndex")));
            this.m_finishButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_finishButton.ImeMode")));
            this.m_finishButton.Location = ((System.Drawing.Point)(resources.GetObject("m_finishButton.Location")));
            this.m_finishButton.Name = "m_finishButton";
            this.m_finishButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_finishButton.RightToLeft")));
            this.m_finishButton.Size = ((System.Drawing.Size)(resources.GetObject("m_finishButton.Size")));
            this.m_finishButton.TabIndex = ((int)(resources.GetObject("m_finishButton.TabIndex")));
            this.m_finishButton.Text = resources.GetString("m_finishButton.Text");
            this.m_finishButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_finishButton.TextAlign")));
            this.m_finishButton.Visible = ((bool)(resources.GetObject("m_finishButton.Visible")));
            this.m_finishButton.Click += new System.EventHandler(this.OnFinishButtonClick);
            // 
            // Wizard
            // 
            this.AcceptButton = this.m_nextButton;
            this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
            this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.m_finishButton,
                                                                          this.m_separatorGroupBox,
                                                                          this.m_cancelButton,
                                                                          this.m_nextButton,
                                                                          this.m_backButton});
            this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximizeBox = false;
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "Wizard";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.Visible = ((bool)(resources.GetObject("$this.Visible")));
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties
        [Browsable(false)]
        public virtual WizardPageCollection Pages
        {
            get
            {
                return m_pages;
            }

            set
            {
                // A null value is replaced with an empty collection bound to this wizard, so
                // m_pages is not left null and code that reads Count or indexes pages keeps
                // working.
                if (value == null)
                {
                    m_pages = new WizardPageCollection(this);
                }
                else
                {
                    m_pages = value;
                }
            }
        }

        /// <summary>
        /// There is one table per wizard, created in the constructor and never replaced, so values
        /// stored in it last for the whole run.
        /// </summary>
        [Browsable(false)]
        public virtual Hashtable SessionState
        {
            get
            {
                return m_sessionState;
            }
        }

        [Browsable(false)]
        public WizardPage CurrentPage
        {
            get
            {
                // With no pages this returns null instead of indexing. Before OnLoad runs,
                // m_currentPageIndex still holds its default of 0.
                if (m_pages.Count == 0)
                {
                    return null;
                }
                return m_pages[m_currentPageIndex];
            }
        }

        [Browsable(false)]
        public int CurrentPageIndex
        {
            get
            {
                return m_currentPageIndex;
            }
        }

        /// <summary>
        /// OnLoad reads this once to choose the first page shown. Back still stops at index 0, not
        /// at this index.
        /// </summary>
        [Browsable(false)]
        public virtual int StartingPageIndex
        {
            get
            {
                return 0;
            }
        }

        [
        Category("Wizard"),
        Description("Gets or sets a boolean indicating whether the WizardBase class " +
        "should automatically resize each page to fit the size of the wizard window.")
        ]
        public bool AutoSizePages
        {
            get
            {
                return m_autoSizePages;
            }

            set
            {
                m_autoSizePages = value;
            }
        }

        [
        Category("Wizard"),
        Description("Gets or sets a boolean indicating whether the text ' - Step n of m' " +
        "is appendedto the wizard's title bar text.")
        ]
        public bool AppendStepStatus
        {
            get
            {
                return m_appendStepStatus;
            }

            set
            {
                m_appendStepStatus = value;
            }
        }

        [Browsable(false)]
        public virtual Button BackButton
        {
            get
            {
                return m_backButton;
            }
        }

        [Browsable(false)]
        public virtual Button NextButton
        {
            get
            {
                return m_nextButton;
            }
        }

        [Browsable(false)]
        public virtual Button FinishButton
        {
            get
            {
                return m_finishButton;
            }
        }

        [Browsable(false)]
        public virtual Button WizardCancelButton
        {
            get
            {
                return m_cancelButton;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The first two characters of stepStatus act as a marker. If the title contains that
        /// marker and its last character matches the last character of stepStatus, the old suffix
        /// is cut off before the new one is added. For example, if the format gives " - Step 2 of
        /// 3", the title "Setup - Step 1 of 3" is cut at " -" because both end in '3', and it
        /// becomes "Setup - Step 2 of 3".
        /// </summary>
        protected virtual void AppendStepStatusToTitle(string stepStatus)
        {
            string thisStepText = this.Text;
            string thisStepPrefix = stepStatus.Substring(0, 2);

            int lastStepIndex = thisStepText.LastIndexOf(thisStepPrefix);
            if (
                lastStepIndex != -1 &&
                thisStepText[thisStepText.Length - 1] == stepStatus[stepStatus.Length - 1])
            {
                thisStepText = thisStepText.Substring(0, lastStepIndex);
            }

            this.Text = thisStepText + stepStatus;
        }

        #endregion Methods

        #region FormEvents
        protected override void OnLoad(EventArgs e)
		{
            base.OnLoad(e);
            // In the designer, no page navigation or button setup is done.
            if (this.Site != null && this.Site.DesignMode)
            {
                return;
            }

            m_currentPageIndex = StartingPageIndex;

            // The page is indexed directly, so the collection must hold a page at
            // StartingPageIndex by the time the form loads.
            WizardPage page = m_pages[m_currentPageIndex];
            // The argument is null because no page was shown before this one.
            page.OnEnteringPageForward(null);

            this.SuspendLayout();
            page.Location = new Point(0, 0);
            if (m_autoSizePages)
            {
                // The height stops at the separator's top, so the page fills the area above the
                // buttons. The anchors then let it resize with the form.
                page.Size = new Size(ClientSize.Width, m_separatorGroupBox.Top);
                page.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
            Controls.Add(page);
            ResumeLayout(true);

            // finish up initializing the current page controls
            m_backButton.Enabled = false;

            // Three cases. If the page disables Next, Next and Finish are both off. With more than
            // one page, Next is on and Finish is off. With a single page, Finish is on at once
            // because there is nowhere to go next.
            if (!page.NextButtonInitiallyEnabled)
            {
                m_nextButton.Enabled = false;
                m_finishButton.Enabled = false;
            }
            else if (m_pages.Count > 1)
            {
                m_nextButton.Enabled = true;
                m_finishButton.Enabled = false;
            }
            else
            {
                m_nextButton.Enabled = false;
                m_finishButton.Enabled = true;
            }

            page.Focus();

            // Append page status
            if (m_appendStepStatus)
            {
                string stepStatusFormat = m_rm.GetString("StepStatus");
                string stepStatus = string.Format(
                    stepStatusFormat,
                    m_currentPageIndex + 1,
                    m_pages.Count);
                AppendStepStatusToTitle(stepStatus);
            }
		}

        protected virtual void OnBackButtonClick(object sender, System.EventArgs e)
        {
            WizardPage currentPage = m_pages[m_currentPageIndex];
            // Math.Max keeps the index at 0 or above. On the first page this gives the current
            // page itself, so the method returns below unless the page redirects.
            WizardPage newPage = m_pages[Math.Max(m_currentPageIndex - 1, 0)];

            bool cancelLeave = false;
            // The page may cancel by setting cancelLeave, or may redirect by replacing newPage.
            currentPage.OnLeavingPageBackward(ref newPage, ref cancelLeave);

            if (cancelLeave)
            {
                return;
            }

            // Staying on the same page leaves the controls and buttons unchanged.
            if (newPage == currentPage)
            {
                return;
            }

            // Going back always leaves a later page behind, so Next is turned back on and Enter is
            // sent to it again, while Finish is turned off.
            m_nextButton.Enabled = true;
            AcceptButton = m_nextButton;
            m_finishButton.Enabled = false;

            if (!newPage.NextButtonInitiallyEnabled)
            {
                m_nextButton.Enabled = false;
            }

            // The index comes from the chosen page, not from the arithmetic above, so a redirect
            // to any page in the collection keeps the index correct.
            m_currentPageIndex = m_pages.IndexOf(newPage);
            if (m_currentPageIndex == 0)
            {
                m_backButton.Enabled = false;
            }

            SuspendLayout();
            newPage.Location = new Point(0, 0);
            if (m_autoSizePages)
            {
                newPage.Size =
                    new Size(ClientSize.Width, m_separatorGroupBox.Top);
                newPage.Anchor =
                    AnchorStyles.Top | AnchorStyles.Bottom |
                    AnchorStyles.Left | AnchorStyles.Right;
            }
            // The old page is removed before the new one is added, so only one page is ever shown.
            // The new page is told which page it came from while layout is still suspended.
            Controls.Remove(currentPage);
            Controls.Add(newPage);
            newPage.OnEnteringPageBackward(currentPage);
            ResumeLayout(true);
            newPage.Focus();

            // Append page status
            if (m_appendStepStatus)
            {
                string stepStatusFormat = m_rm.GetString("StepStatus");
                string stepStatus = string.Format(
                    stepStatusFormat,
                    m_currentPageIndex + 1,
                    m_pages.Count);
                AppendStepStatusToTitle(stepStatus);
            }
        }

        protected virtual void OnNextButtonClick(object sender, System.EventArgs e)
        {
            WizardPage currentPage = m_pages[m_currentPageIndex];
            // Indexing one past the current page throws if the current page is the last one.
            WizardPage newPage = m_pages[m_currentPageIndex + 1];

            bool cancelLeave = false;
            currentPage.OnLeavingPageForward(ref newPage, ref cancelLeave);

            if (cancelLeave)
            {
                return;
            }

            if (newPage == currentPage)
            {
                return;
            }

            // As in Back, the index comes from IndexOf, so a page redirected by
            // OnLeavingPageForward decides the new position.
            m_currentPageIndex = m_pages.IndexOf(newPage);

            m_backButton.Enabled = true;

            // On the last page Finish replaces Next, and Enter now triggers Finish.
            if (m_currentPageIndex == m_pages.Count - 1)
            {
                m_finishButton.Enabled = true;
                m_nextButton.Enabled = false;
                AcceptButton = m_finishButton;
            }

            // This runs after the last-page check, so a page that starts with Next disabled also
            // turns Finish off, even when it is the last page.
            if (!newPage.NextButtonInitiallyEnabled)
            {
                m_finishButton.Enabled = false;
                m_nextButton.Enabled = false;
            }

            SuspendLayout();

            newPage.Location = new Point(0, 0);
            if (m_autoSizePages)
            {
                newPage.Size =
                    new Size(ClientSize.Width, m_separatorGroupBox.Top);
                newPage.Anchor =
                    AnchorStyles.Top | AnchorStyles.Bottom |
                    AnchorStyles.Left | AnchorStyles.Right;
            }
            Controls.Remove(currentPage);
            Controls.Add(newPage);
            newPage.OnEnteringPageForward(currentPage);
            ResumeLayout(true);
            newPage.Focus();

            // Append page status
            if (m_appendStepStatus)
            {
                string stepStatusFormat = m_rm.GetString("StepStatus");
                string stepStatus = string.Format(
                    stepStatusFormat,
                    m_currentPageIndex + 1,
                    m_pages.Count);
                AppendStepStatusToTitle(stepStatus);
            }
        }

        protected virtual void OnFinishButtonClick(object sender, System.EventArgs e)
        {
            WizardPage currentPage = m_pages[m_currentPageIndex];
            // A null newPage tells the page there is no following page. Any replacement page it
            // returns is ignored here.
            WizardPage newPage = null;

            bool cancelLeave = false;
            currentPage.OnLeavingPageForward(ref newPage, ref cancelLeave);

            // A cancelled leave keeps the wizard open, so the page can be fixed.
            if (cancelLeave)
            {
                return;
            }

            // prevent flicker on close
            Hide();

            // For a modal form, setting DialogResult ends ShowDialog with OK, which Execute turns
            // into wizardResultSuccess.
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        #region IDTWizard impl

        [CLSCompliant(false)]
        public virtual void Execute(
            object application,
            IntPtr hwndOwner,
            ref object[] contextParams,
            ref object[] customParams,
            ref wizardResult retval)
        {
            // The cast throws if the host passes an object that is not a DTE.
            m_dte = (EnvDTE.DTE)application;
            m_ownerWindow = hwndOwner;
            m_contextParams = contextParams;
            m_customParams = customParams;
            // This saves retval as it was passed in, before it is overwritten below. The
            // WizardResult property returns this saved value.
            m_wizardResult = retval;

            // Failure is the starting value, so only a result that the switch below recognises
            // replaces it.
            retval = EnvDTE.wizardResult.wizardResultFailure;

            DialogResult result = DialogResult.Cancel;

            try
            {
                // Show the dialog either as a modal dialog as shown from the environment or
                //  (in the case of debugging..) using the standard Win32 API.
                if (hwndOwner != IntPtr.Zero)
                {
                    // The IDE's raw window handle is wrapped so the dialog is owned by the IDE
                    // window.
                    IWin32Window win32Window = new Win32WindowImpl(hwndOwner);

                    result = ShowDialog(win32Window);
                }
                else
                {
                    result = ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // A failure inside the dialog is shown in an error report form. result stays
                // Cancel, so retval ends as wizardResultCancel.
                ErrorReporter errReporter = new ErrorReporter(
                    "Toolkit:ErrorReport@support.example",
                    this.Text,
                    ex);

                ErrorReporterForm errForm = new ErrorReporterForm(errReporter);
                errForm.ShowDialog();
                errForm.Dispose();
            }

            // Cancel, whether from the Cancel button or closing the form, maps to cancel, and OK
            // from Finish maps to success. Any other DialogResult keeps wizardResultFailure.
            switch (result)
            {
                default:
                    // do nothing
                    return;
                case DialogResult.Cancel:
                    retval = EnvDTE.wizardResult.wizardResultCancel;
                    return;
                case DialogResult.OK:
                    retval = EnvDTE.wizardResult.wizardResultSuccess;
                    return;
            }
        }

        [CLSCompliant(false)]
        public DTE DTE
        {
            get
            {
                return m_dte;
            }
        }

        public object[] ContextParams
        {
            get
            {
                return m_contextParams;
            }
        }

        public object[] CustomParams
        {
            get
            {
                return m_customParams;
            }
        }

        [CLSCompliant(false)]
        public EnvDTE.wizardResult WizardResult
        {
            get
            {
                return m_wizardResult;
            }
            set
            {
                m_wizardResult = value;
            }
        }
        #endregion

        #region Private classes/structs
        /// <summary>
        /// Adapts the raw window handle from the IDE to IWin32Window so ShowDialog can use it
        /// as owner.
        /// </summary>
        private class Win32WindowImpl
            : IWin32Window
        {
            internal Win32WindowImpl(IntPtr windowHandle)
            {
                m_windowHandle = windowHandle;
            }

            public System.IntPtr Handle
            {
                get
                {
                    return m_windowHandle;
                }
            }

            private IntPtr m_windowHandle;
        }
        #endregion

        private System.ComponentModel.Container components;

        private System.Windows.Forms.Button m_backButton = null;
        private System.Windows.Forms.Button m_nextButton = null;
        private System.Windows.Forms.Button m_cancelButton = null;
        private System.Windows.Forms.Button m_finishButton = null;
        private System.Windows.Forms.GroupBox m_separatorGroupBox = null;

        private System.Resources.ResourceManager m_rm = null;

        private EnvDTE.DTE m_dte = null;
        private IntPtr m_ownerWindow;
        private object[] m_contextParams = null;
        private object[] m_customParams = null;
        private wizardResult m_wizardResult;

        private WizardPageCollection m_pages = null;
        private Hashtable m_sessionState = null; // each wizard instance gets its own wizard state

        /// <summary>
        /// This is the position in m_pages of the page on screen. It is set in OnLoad and updated
        /// only after a page change is accepted.
        /// </summary>
        private int m_currentPageIndex;

        /// <summary>
        /// Both options are on by default and are read only when the form loads or a page changes.
        /// </summary>
        private bool m_appendStepStatus = true;
        private bool m_autoSizePages = true;
    }
}
