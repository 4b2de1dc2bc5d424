namespace Agilent.TMFramework.InternalUtils.WinForms
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Resources;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents a control that manages the display of a task guide.
    /// </summary>
    public class TaskGuideControl : System.Windows.Forms.UserControl
    {
        //------------------
        // Local Data Types
        //------------------
        #region Local Data Types

        #endregion

        //-----------------
        // Local Constants
        //-----------------
        #region Local Constants

        #region Task Guide Constants

        private const string c_title = "Task Guide";
        private const string c_schemaFileName = "GuideDefinition.xsd";
        private const string c_definitionFileName = "GuideDefinition.xml";
        private const int c_firstControlVerticalOffset = 4;
        private const int c_headerVerticalOffset = 5;
        private const int c_labelVerticalOffset = 2;
        private const int c_linkVerticalOffset = 2;
        private const int c_headerHorizontalOffset = 2;
        private const int c_labelHorizontalOffset = 2;
        private const int c_linkHorizontalOffset = 2;
        private const int c_widthScrollPad = 5;


        #endregion

        #endregion

        //----------------------------
        // Public Instance Data Types
        //----------------------------

        #region Public Instance Data Types

        #endregion

        //---------------------
        // Private Static Data
        //---------------------
        #region Private Static Data

        #endregion

        //----------------------
        // Private Instance Data
        //----------------------
        #region Private Instance Data

        private string                          m_backButtonToolTipText = string.Empty;
        private System.Windows.Forms.BorderStyle    m_captionBorderStyle = System.Windows.Forms.BorderStyle.None;
        private System.Drawing.Color            m_captionBorderColor = System.Drawing.SystemColors.ActiveCaptionText;
        private double                          m_captionHeightRatio=1.7;
        private bool                            m_captionVisible=true;
        private bool                            m_decorateCaption=true;
        private bool                            m_pageNavigatorVisible=true;
        private bool                            m_showToolTips=true;
        private TaskGuideRenderMode             m_renderMode = TaskGuideRenderMode.System;
        private System.Collections.ArrayList    m_activeControls;
        private System.Collections.ArrayList    m_stateItems;
        private System.Collections.ArrayList    m_headerCache;
        private System.Collections.ArrayList    m_labelCache;
        private System.Collections.ArrayList    m_localLinkCache;
        private System.Collections.ArrayList    m_urlLinkCache;
        private string                          m_captionText = c_title;
        private System.Collections.Hashtable    m_contextPages;
        private System.Collections.Stack        m_backPageStack;
        private System.Collections.Stack        m_forwardPageStack;
        private System.Xml.Schema.XmlSchemaCollection m_schemaCollection=null;
        private System.Windows.Forms.ImageList      m_imageList;
        private string[]                            m_imageNames=null;
        private string                          m_closeButtonToolTipText = string.Empty;
        private bool                            m_closeButtonVisible=true;
        private Color                           m_closeButtonForeColor = System.Drawing.SystemColors.ActiveCaptionText;
        private string                          m_taskButtonToolTipText = string.Empty;
        private string                          m_forwardButtonToolTipText = string.Empty;
        private string                          m_currentPageName = string.Empty;
        private Font                            m_headerFont;
        private Color                           m_headerColor;
        private Font                            m_labelFont;
        private Color                           m_labelColor;
        private Font                            m_localLinkFont;
        private Color                           m_localLinkColor;
        private Font                            m_urlLinkFont;
        private Color                           m_urlLinkColor;
        private Pen                             m_captionForePen = null;
        private SolidBrush                      m_captionForeBrush = null;
        private Pen                             m_captionBackPen = null;
        private LinearGradientBrush             m_captionBackBrush = null;
        private LinearGradientBrush             m_closeButtonBackBrush = null;
        private Pen                             m_captionBorderPen = null;
        private Pen                             m_closeButtonForePen = null;

        // Designer Variables

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button m_closeTaskGuideButton;
        private System.Windows.Forms.Label m_captionLabel;
        private System.Windows.Forms.ToolTip m_toolTip;
        private System.Windows.Forms.Panel m_pageNavigatorPanel;
        private System.Windows.Forms.ContextMenu m_pageMenu;
        private System.Windows.Forms.ImageList m_pageNavigatorImageList;
        private System.Windows.Forms.ToolBar m_pageToolBar;
        private System.Windows.Forms.ToolBar m_navigationToolBar;
        private System.Windows.Forms.ToolBarButton m_backPageButton;
        private System.Windows.Forms.ToolBarButton m_forwardPageButton;
        private System.Windows.Forms.ToolBarButton m_taskPageButton;

        private Panel m_taskPanel = null;
        #endregion

        //---------
        // Events 
        //---------
        #region Events

        #endregion

        //--------------------
        // Protected Data
        //--------------------
        #region Protected Data

        #endregion

        //-------------------------
        // Private Instance Members
        //-------------------------
        #region Private Instance Members

        private int m_minimumCaptionLabelWidth;
        private bool m_mouseOverClose = false;
        #endregion

        //-----------------------
        // Public Instance areas
        //-----------------------

        #region Public Instance Constructor(s)

        /// <summary>
        /// Initializes an instance of the <see cref="TaskGuideControl"/> class.
        /// </summary>
        public TaskGuideControl()
        {
            // Initialize member data.
            Initialize();

            // Initialize component.
            InitializeComponent();

            // Initialize tooltips to preserve default text.
            InitializeToolTips();

            InitializePages(null, false);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TaskGuideControl"/> class.
        /// </summary>
        /// <param name="dataStream">The definition defined as a stream.</param>
        public TaskGuideControl(Stream dataStream)
        {
            // Initialize member data.
            Initialize();

            // Initialize component.
            InitializeComponent();

            // Initialize tooltips to preserve default text.
            InitializeToolTips();

            // The null check comes after InitializeComponent, so child controls already exist when
            // the exception is thrown.
            if (dataStream == null)
            {
                throw new System.ArgumentNullException("dataStream");
            }

            InitializePages(dataStream, false);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TaskGuideControl"/> class.
        /// </summary>
        /// <param name="dataStream">The definition defined as a stream.</param>
        /// <param name="validating">Indicates if current definition is validated before load.</param>
        public TaskGuideControl(Stream dataStream, bool validating)
        {
            // Initialize member data.
            Initialize();

            // Initialize component.
            InitializeComponent();

            // Initialize tooltips to preserve default text.
            InitializeToolTips();

            if (dataStream == null)
            {
                throw new System.ArgumentNullException("dataStream");
            }
            InitializePages(dataStream, validating);
        }

        /// <summary>
        /// Helper method to initialize this object
        /// </summary>
        private void Initialize()
        {
            // Caption properties

            m_captionVisible = true;
            m_captionBorderColor = System.Drawing.SystemColors.ActiveCaptionText;
            m_captionBorderStyle = System.Windows.Forms.BorderStyle.None;

            // Navigator properties
            m_pageNavigatorVisible = true;

            // Navigation Stacks
            m_backPageStack = new Stack();
            m_forwardPageStack = new Stack();

            // Caption colors and sizes

            m_captionForePen = null;
            m_captionForeBrush = null;

            m_captionBackPen = null;
            m_captionBackBrush = null;

            m_closeButtonBackBrush = null;

            m_captionBorderPen = null;

            // Close button properties

            m_closeButtonForeColor = System.Drawing.SystemColors.ControlText;
            m_closeButtonForePen = null;
            m_closeButtonVisible = true;

            // Headers
            m_headerFont = new Font("Tahoma", 9.75f, FontStyle.Bold, GraphicsUnit.Point);
            m_headerColor = System.Drawing.SystemColors.ControlText;

            // Labels
            m_labelFont = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point);
            m_labelColor = System.Drawing.SystemColors.ControlText;

            // Local Links
            m_localLinkFont = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point);
            m_localLinkColor = Color.Blue;

            // Universal Links
            m_urlLinkFont = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point);
            m_urlLinkColor = Color.Blue;

            // Initialize collection of current active controls to empty.
            m_activeControls = new ArrayList();

            // Initialize collection of StateItems
            m_stateItems = new ArrayList();

            // Initialize the navigator pages
            m_contextPages = new Hashtable();
            m_currentPageName = string.Empty;

            // Reset cache of deactivated controls
            m_headerCache = new ArrayList();
            m_labelCache = new ArrayList();
            m_localLinkCache = new ArrayList();
            m_urlLinkCache = new ArrayList();

        }

        /// <summary>
        /// Initializes tooltips.
        /// </summary>
        void InitializeToolTips()
        {
            // Tooltips
            m_showToolTips = true;
            // The designer's tooltip texts are captured as the defaults that ClearPage restores.
            m_closeButtonToolTipText = m_toolTip.GetToolTip(m_closeTaskGuideButton);
            m_taskButtonToolTipText = m_taskPageButton.ToolTipText;
            m_backButtonToolTipText = m_backPageButton.ToolTipText;
            m_forwardButtonToolTipText = m_forwardPageButton.ToolTipText;
        }

        void InitializePages(Stream dataStream, bool validating)
        {
            // Add the task guide definition to the taskguide if it is not
            // there already and it is available
            try
            {
                if (dataStream != null)
                {
                    AddPages(dataStream, validating);
                }
            }
            catch
            {
                // A failed load clears every page, including any added earlier, so the control
                // starts empty rather than half loaded.
                m_contextPages.Clear();
            }
            
            // Layout the header for real now.

            SuspendLayout();
            try
            {
                LayoutHeader();
                LayoutControls();

            }
            finally
            {
                ResumeLayout();
            }
        }

        #endregion

        #region Public Instance Methods

        #region IDisposable Implementation

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.ScrollableControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; otherwise, <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The content and state items are cleared while the tooltip that ClearContent updates
                // still lives; then drawing resources and child components are released.
                ClearContent();
                ClearStateItems();
                ReleaseDrawingResources();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable Implementation

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TaskGuideControl));
            this.m_closeTaskGuideButton = new System.Windows.Forms.Button();
            this.m_captionLabel = new System.Windows.Forms.Label();
            this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_pageToolBar = new System.Windows.Forms.ToolBar();
            this.m_taskPageButton = new System.Windows.Forms.ToolBarButton();
            this.m_pageMenu = new System.Windows.Forms.ContextMenu();
            this.m_pageNavigatorImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_pageNavigatorPanel = new System.Windows.Forms.Panel();
            this.m_navigationToolBar = new System.Windows.Forms.ToolBar();
            this.m_backPageButton = new System.Windows.Forms.ToolBarButton();
            this.m_forwardPageButton = new System.Windows.Forms.ToolBarButton();
            this.m_taskPanel = new System.Windows.Forms.Panel();
            this.m_pageNavigatorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_closeTaskGuideButton
            // 
            this.m_closeTaskGuideButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_closeTaskGuideButton.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.m_closeTaskGuideButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_closeTaskGuideButton.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.m_closeTaskGuideButton.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_closeTaskGuideButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_closeTaskGuideButton.Location = new System.Drawing.Point(232, 4);
            this.m_closeTaskGuideButton.Name = "m_closeTaskGuideButton";
            this.m_closeTaskGuideButton.Size = new System.Drawing.Size(18, 18);
            this.m_closeTaskGuideButton.TabIndex = 4;
            this.m_toolTip.SetToolTip(this.m_closeTaskGuideButton, "Click to close the task guide");
            this.m_closeTaskGuideButton.Click += new System.EventHandler(this.CloseButton_Click);
            this.m_closeTaskGuideButton.Paint += new System.Windows.Forms.PaintEventHandler(this.CloseTaskGuideButton_Paint);
            this.m_closeTaskGuideButton.MouseEnter += new System.EventHandler(this.CloseTaskGuideButton_MouseEnter);
            this.m_closeTaskGuideButton.MouseLeave += new System.EventHandler(this.CloseTaskGuideButton_MouseLeave);
            // 
            // m_captionLabel
            // 
            this.m_captionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_captionLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.m_captionLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_captionLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_captionLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_captionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_captionLabel.Location = new System.Drawing.Point(0, 0);
            this.m_captionLabel.Name = "m_captionLabel";
            this.m_captionLabel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_captionLabel.Size = new System.Drawing.Size(256, 24);
            this.m_captionLabel.TabIndex = 0;
            this.m_captionLabel.Text = c_title;
            this.m_captionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_captionLabel.Paint += new System.Windows.Forms.PaintEventHandler(this.CaptionLabel_Paint);
            // 
            // m_toolTip
            // 
            this.m_toolTip.ShowAlways = true;
            // 
            // m_pageToolBar
            // 
            this.m_pageToolBar.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_pageToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.m_pageToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_taskPageButton});
            this.m_pageToolBar.ButtonSize = new System.Drawing.Size(20, 20);
            this.m_pageToolBar.Divider = false;
            this.m_pageToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.m_pageToolBar.DropDownArrows = true;
            this.m_pageToolBar.ImageList = this.m_pageNavigatorImageList;
            this.m_pageToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_pageToolBar.Location = new System.Drawing.Point(0, 0);
            this.m_pageToolBar.Name = "m_pageToolBar";
            this.m_pageToolBar.ShowToolTips = true;
            this.m_pageToolBar.Size = new System.Drawing.Size(72, 26);
            this.m_pageToolBar.TabIndex = 2;
            this.m_pageToolBar.TabStop = true;
            this.m_pageToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.m_toolTip.SetToolTip(this.m_pageToolBar, "Select task guide page");
            this.m_pageToolBar.Wrappable = false;
            this.m_pageToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
            // 
            // m_taskPageButton
            // 
            this.m_taskPageButton.DropDownMenu = this.m_pageMenu;
            this.m_taskPageButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.m_taskPageButton.Text = "Task";
            this.m_taskPageButton.ToolTipText = "Click to select task page";
            // 
            // m_pageMenu
            // 
            this.m_pageMenu.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // m_pageNavigatorImageList
            // 
            this.m_pageNavigatorImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.m_pageNavigatorImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_pageNavigatorImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_pageNavigatorImageList.ImageStream")));
            this.m_pageNavigatorImageList.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(0)))), ((int)(((byte)(254)))));
            // 
            // m_pageNavigatorPanel
            // 
            this.m_pageNavigatorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pageNavigatorPanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.m_pageNavigatorPanel.Controls.Add(this.m_navigationToolBar);
            this.m_pageNavigatorPanel.Controls.Add(this.m_pageToolBar);
            this.m_pageNavigatorPanel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.m_pageNavigatorPanel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_pageNavigatorPanel.Location = new System.Drawing.Point(112, 0);
            this.m_pageNavigatorPanel.Name = "m_pageNavigatorPanel";
            this.m_pageNavigatorPanel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_pageNavigatorPanel.Size = new System.Drawing.Size(120, 24);
            this.m_pageNavigatorPanel.TabIndex = 1;
            this.m_pageNavigatorPanel.Visible = false;
            // 
            // m_navigationToolBar
            // 
            this.m_navigationToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.m_navigationToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_backPageButton,
            this.m_forwardPageButton});
            this.m_navigationToolBar.ButtonSize = new System.Drawing.Size(20, 20);
            this.m_navigationToolBar.Divider = false;
            this.m_navigationToolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.m_navigationToolBar.DropDownArrows = true;
            this.m_navigationToolBar.ImageList = this.m_pageNavigatorImageList;
            this.m_navigationToolBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_navigationToolBar.Location = new System.Drawing.Point(72, 0);
            this.m_navigationToolBar.Name = "m_navigationToolBar";
            this.m_navigationToolBar.ShowToolTips = true;
            this.m_navigationToolBar.Size = new System.Drawing.Size(48, 26);
            this.m_navigationToolBar.TabIndex = 3;
            this.m_navigationToolBar.TabStop = true;
            this.m_navigationToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_navigationToolBar_ButtonClick);
            // 
            // m_backPageButton
            // 
            this.m_backPageButton.ImageIndex = 1;
            this.m_backPageButton.ToolTipText = "Click arrow for previous task page";
            // 
            // m_forwardPageButton
            // 
            this.m_forwardPageButton.ImageIndex = 0;
            this.m_forwardPageButton.ToolTipText = "Click arrow for next task page";
            // 
            // m_taskPanel
            // 
            this.m_taskPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_taskPanel.AutoScroll = true;
            this.m_taskPanel.AutoScrollMinSize = new System.Drawing.Size(150, 0);
            this.m_taskPanel.Location = new System.Drawing.Point(0, 24);
            this.m_taskPanel.Name = "m_taskPanel";
            this.m_taskPanel.Size = new System.Drawing.Size(256, 368);
            this.m_taskPanel.TabIndex = 5;
            // 
            // TaskGuideControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_pageNavigatorPanel);
            this.Controls.Add(this.m_closeTaskGuideButton);
            this.Controls.Add(this.m_captionLabel);
            this.Controls.Add(this.m_taskPanel);
            this.Name = "TaskGuideControl";
            this.Size = new System.Drawing.Size(256, 392);
            this.m_pageNavigatorPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Public Instance Properties

        /// <summary>
        /// Gets or sets the value indicating whether tooltips shall be shown.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Browsable(true)]
        [Description("Indicates whether tool tips will be shown.")]
        public bool ShowToolTips
        {
            get { return m_showToolTips; }

            set
            {
                if (m_showToolTips == value)
                {
                    // Setting the same value raises no event. A new value does not refresh
                    // existing tooltips until the page is cleared.
                    return;
                }
                m_showToolTips = value;
                OnShowToolTipsChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the ShowToolTips property on the task guide changes.")]
        public event System.EventHandler ShowToolTipsChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnShowToolTipsChanged(System.EventArgs e)
        {
            if (ShowToolTipsChanged != null)
            {
                ShowToolTipsChanged(this, e);
            }
        }


        /// <summary>
        /// Sets or gets the task guide top caption visibility.
        /// </summary>
        [Category("Display")]
        [DefaultValue(true)]
        [Browsable(true)]
        [Description("Indicates whether the top caption is visible.")]
        public bool CaptionVisible
        {

            get
            {
                return m_captionVisible;
            }
            set
            {
                if (m_captionVisible != value)
                {
                    m_captionVisible = value;
                    LayoutHeader();
                    AdjustControls();
                    OnCaptionVisibleChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionVisible property on the task guide changes.")]
        public event System.EventHandler CaptionVisibleChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionVisibleChanged(System.EventArgs e)
        {
            if (CaptionVisibleChanged != null)
            {
                CaptionVisibleChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the text displayed in the caption area.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(c_title)]
        [Description("Indicates the text displayed in the top caption.")]
        public string CaptionText
        {
            get
            {
                return m_captionText;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("CaptionText", string.Format(ResMgr.ArgumentStringCannotBeNull, "Caption Text"));
                }
                // This check lets UpdateCaption run, and the caption be relaid out, only when the
                // text changes.
                if (m_captionText != value)
                {
                    m_captionText = value;

                    // Update the caption with the new text.

                    if (m_captionText != null)
                    {
                        UpdateCaption(m_currentPageName);
                    }
                    OnCaptionTextChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionText property on the task guide changes.")]
        public event System.EventHandler CaptionTextChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionTextChanged(System.EventArgs e)
        {
            if (CaptionTextChanged != null)
            {
                CaptionTextChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets whether the caption text includes the current page name.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether the text displayed in the top caption will include the current page name.")]
        public bool DecorateCaption
        {
            get
            {
                return m_decorateCaption;
            }
            set
            {
                if (m_decorateCaption != value)
                {
                    m_decorateCaption = value;
                    UpdateCaption(m_currentPageName);
                    OnDecorateCaptionChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the DecorateCaption property on the task guide changes.")]
        public event System.EventHandler DecorateCaptionChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnDecorateCaptionChanged(System.EventArgs e)
        {
            if (DecorateCaptionChanged != null)
            {
                DecorateCaptionChanged(this, e);
            }
        }


        /// <summary>
        /// Sets or gets the font used in the caption area.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Font), "Microsoft Sans Serif, 8.25pt, style=Bold")]
        [Description("Indicates the Font used for the top caption.")]
        public System.Drawing.Font CaptionFont
        {
            get
            {
                return m_captionLabel.Font;
            }
            set
            {
                // The caption font is copied in regular style to the navigator and page toolbar so
                // they follow the caption's family and size.
                if (!m_captionLabel.Font.Equals(value))
                {

                    // Update the caption font...

                    m_captionLabel.Font = value;

                    // Update the page navigator font...

                    m_pageNavigatorPanel.Font = new System.Drawing.Font(
                        value.FontFamily, value.SizeInPoints,
                        FontStyle.Regular, GraphicsUnit.Point);

                    // Update the page selection tool bar font...

                    m_pageToolBar.Font = new System.Drawing.Font(
                        value.FontFamily, value.SizeInPoints,
                        FontStyle.Regular, GraphicsUnit.Point);

                    // Release allocated brushes and pens...
                    ReleaseDrawingResources();

                    // Adjust the size of all elements
                    LayoutHeader();
                    AdjustControls();

                    // Have the label redraw itself
                    m_captionLabel.Invalidate();
                    m_closeTaskGuideButton.Invalidate();
                    m_pageToolBar.Invalidate();

                    OnCaptionFontChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionFont property on the task guide changes.")]
        public event System.EventHandler CaptionFontChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionFontChanged(System.EventArgs e)
        {
            if (CaptionFontChanged != null)
            {
                CaptionFontChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the background color used in the caption area.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "ActiveCaption")]
        [Description("Indicates the background color of the top caption area")]
        public System.Drawing.Color CaptionBackColor
        {
            get
            {
                return m_captionLabel.BackColor;
            }
            set
            {
                // Colours are compared by ARGB value, so a named colour and an equal unnamed
                // colour count as the same.
                if (m_captionLabel.BackColor.ToArgb() != value.ToArgb())
                {
                    
                    // Caption Label
                    m_captionLabel.BackColor = value;

                    // Page Navigator
                    m_pageNavigatorPanel.BackColor = CaptionBackColor;
                    m_pageToolBar.BackColor = CaptionBackColor;
                    m_navigationToolBar.BackColor = CaptionBackColor;

                    // Close Task Guide
                    m_closeTaskGuideButton.BackColor = CaptionBackColor;

                    // Indicate that the graphing resources need to change
                    ReleaseDrawingResources();

                    // Force the controls to be redrawn

                    m_closeTaskGuideButton.Invalidate();
                    m_captionLabel.Invalidate();

                    // Signal the event that the color changed
                    OnCaptionBackColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionBackColor property on the task guide changes.")]
        public event System.EventHandler CaptionBackColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionBackColorChanged(System.EventArgs e)
        {
            if (CaptionBackColorChanged != null)
            {
                CaptionBackColorChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the foreground color used in the caption area.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "ActiveCaptionText")]
        [Description("Indicates the foreground color of the top caption area.")]
        public System.Drawing.Color CaptionForeColor
        {
            get
            {
                return m_captionLabel.ForeColor;
            }
            set
            {
                if (m_captionLabel.ForeColor.ToArgb() != value.ToArgb())
                {
                    m_captionLabel.ForeColor = value;
                    m_pageNavigatorPanel.ForeColor = CaptionForeColor;
                    m_pageToolBar.ForeColor = CaptionForeColor;
                    m_navigationToolBar.ForeColor = CaptionForeColor;
                    m_closeTaskGuideButton.ForeColor = CaptionForeColor;

                    // Setting the caption foreground also sets this control's own ForeColor.
                    this.ForeColor = CaptionForeColor;

                    ReleaseDrawingResources();
                    // Force the controls to be redrawn
                    m_captionLabel.Invalidate();
                    m_closeTaskGuideButton.Invalidate();
                    m_pageToolBar.Invalidate();

                    // Signal the event that the color changed
                    OnCaptionForeColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionForeColor property on the task guide changes.")]
        public event System.EventHandler CaptionForeColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionForeColorChanged(System.EventArgs e)
        {
            if (CaptionForeColorChanged != null)
            {
                CaptionForeColorChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the boundary color of the caption displayed in the top caption area.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "ActiveCaptionText")]
        [Description("Indicates the border line color of the top caption area for the fixed single border style.")]
        public System.Drawing.Color CaptionBorderColor
        {
            get
            {
                return m_captionBorderColor;
            }
            set
            {
                if (m_captionBorderColor.ToArgb() != value.ToArgb())
                {
                    m_captionBorderColor = value;
                    // Indicate that the graphing resources need to change
                    // and change the foreground color.
                    ReleaseDrawingResources();

                    // Force the caption label to be redrawn
                    m_captionLabel.Invalidate();

                    // Signal the event that the color changed
                    OnCaptionBorderColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionBorderColor property on the task guide changes.")]
        public event System.EventHandler CaptionBorderColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionBorderColorChanged(System.EventArgs e)
        {
            if (CaptionBorderColorChanged != null)
            {
                CaptionBorderColorChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the border style used in the caption area.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(System.Windows.Forms.BorderStyle.None)]
        [Description("Indicates the border style for the caption area of the task guide")]
        public System.Windows.Forms.BorderStyle CaptionBorderStyle
        {
            get
            {
                return m_captionBorderStyle;
            }
            set
            {
                if (m_captionBorderStyle != value)
                {
                    m_captionBorderStyle = value;

                    // We are going to have to explicitly draw the border since the boarder in the
                    // label control is slanted and un-symetric.

                    if (m_captionBorderStyle == System.Windows.Forms.BorderStyle.None || m_captionBorderStyle == System.Windows.Forms.BorderStyle.FixedSingle)
                    {
                        m_captionLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    }
                    else
                    {
                        m_captionLabel.BorderStyle = m_captionBorderStyle;
                    }

                    // Force the caption label to be invalidated.
                    m_captionLabel.Invalidate();
                    m_closeTaskGuideButton.Invalidate();
                    OnCaptionBorderStyleChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionBorderStyle property on the task guide.")]
        public event System.EventHandler CaptionBorderStyleChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionBorderStyleChanged(System.EventArgs e)
        {
            if (CaptionBorderStyleChanged != null)
            {
                CaptionBorderStyleChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the relative height of the top annotation.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(1.7)]
        [Description("Indicates the ratio of the header height to the caption text height.")]
        public double CaptionHeightRatio
        {
            get
            {
                return m_captionHeightRatio;
            }
            set
            {
                // The ratio is clamped to 1 through 10 before it is compared, so out-of-range
                // values are stored as the nearest bound.
                if (value < 1)
                {
                    value = 1;
                }
                if (value > 10)
                {
                    value = 10;
                }
                if (m_captionHeightRatio != value)
                {
                    m_captionHeightRatio = value;

                    // Release allocated brushes and pens
                    ReleaseDrawingResources();

                    // Adjust the size of all elements
                    LayoutHeader();
                    AdjustControls();

                    // Redraw the caption label
                    m_captionLabel.Invalidate();
                    m_closeTaskGuideButton.Invalidate();

                    OnCaptionHeightRatioChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CaptionHeightRatio property on the task guide.")]
        public event System.EventHandler CaptionHeightRatioChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCaptionHeightRatioChanged(System.EventArgs e)
        {
            if (CaptionHeightRatioChanged != null)
            {
                CaptionHeightRatioChanged(this, e);
            }
        }

        #region Caption Closing Style
        /// <summary>
        /// Gets or sets the flag indicating that rendering is proccessed in the System or Professional style.
        /// </summary>
        [Category("Display")]
        [Browsable(true)]
        [DefaultValue(TaskGuideRenderMode.System)]
        [Description("Indicates whether the caption renders in system or professional (XP) mode.")]
        public TaskGuideRenderMode RenderMode
        {
            get
            {
                return m_renderMode;
            }

            // This setter has no equality check, so assigning the same mode still relays out,
            // repaints and raises RenderModeChanged.
            set
            {
                m_renderMode = value;

                // Release allocated brushes and pens
                ReleaseDrawingResources();

                // Adjust the size of all elements
                LayoutHeader();
                AdjustControls();

                // Redraw the caption label
                m_captionLabel.Invalidate();
                m_closeTaskGuideButton.Invalidate();
                OnRenderModeChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the RenderMode property on the task guide.")]
        public event System.EventHandler RenderModeChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnRenderModeChanged(System.EventArgs e)
        {
            if (RenderModeChanged != null)
            {
                RenderModeChanged(this, e);
            }
        }

        /// <summary>
        /// Indicates whether the navigator is visible or not.
        /// </summary>
        [Category("Display")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether the page selector is visible.")]
        public bool NavigatorVisible
        {
            get
            {
                return m_pageNavigatorVisible;
            }

            set
            {
                if (m_pageNavigatorVisible != value)
                {
                    m_pageNavigatorVisible = value;

                    LayoutHeader();
                    AdjustControls();

                    OnPageNavigatorVisibleChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the PageNavigatorVisible property on the task guide changes.")]
        public event System.EventHandler PageNavigatorVisibleChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnPageNavigatorVisibleChanged(System.EventArgs e)
        {
            if (PageNavigatorVisibleChanged != null)
            {
                PageNavigatorVisibleChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the back button tooltip text shown when ShowToolTips is enabled.
        /// </summary>
        [Category("Display")]
        [Browsable(true)]
        [DefaultValue("Click arrow for previous task")]
        [Description("Specifies the back button tool tip text used when ShowToolTips is true.")]
        public string BackButtonToolTipText
        {
            get
            {
                return m_backButtonToolTipText;
            }
            set
            {
                if(value == null)
                {
                    throw new System.ArgumentNullException ("NavigatorToolTipText");
                }
                if (m_backButtonToolTipText != value)
                {
                    m_backButtonToolTipText = value;
                    // The new text is pushed to the button only when tooltips are shown; otherwise
                    // it is stored for the next ClearPage.
                    if(m_showToolTips)
                    {
                        m_backPageButton.ToolTipText = m_backButtonToolTipText;
                    }
                    OnBackButtonToolTipTextChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the BackButtonToolTipText property on the task guide changes.")]
        public event System.EventHandler BackButtonToolTipTextChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnBackButtonToolTipTextChanged(System.EventArgs e)
        {
            if (BackButtonToolTipTextChanged != null)
            {
                BackButtonToolTipTextChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the forward button tooltip text shown when ShowToolTips is enabled.
        /// </summary>
        [Category("Display")]
        [Browsable(true)]
        [DefaultValue("Click arrow for next task")]
        [Description("Specifies the forward button tool tip text used when ShowToolTips is true.")]
        public string ForwardButtonToolTipText
        {
            get
            {
                return m_forwardButtonToolTipText;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("NavigatorToolTipText");
                }
                if (m_forwardButtonToolTipText != value)
                {
                    m_forwardButtonToolTipText = value;
                    if (m_showToolTips)
                    {
                        m_forwardPageButton.ToolTipText = m_forwardButtonToolTipText;
                    }
                    OnForwardButtonToolTipTextChanged(new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the ForwardButtonToolTipText property on the task guide changes.")]
        public event System.EventHandler ForwardButtonToolTipTextChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnForwardButtonToolTipTextChanged(System.EventArgs e)
        {
            if (ForwardButtonToolTipTextChanged != null)
            {
                ForwardButtonToolTipTextChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the task button tooltip text shown when ShowToolTips is enabled.
        /// </summary>
        [Category("Display")]
        [Browsable(true)]
        [DefaultValue("Click to select task page")]
        [Description("Specifies the task button tool tip text used when ShowToolTips is true.")]
        public string TaskButtonToolTipText
        {
            get
            {
                return m_taskButtonToolTipText;
            }
            set
            {
                if(value == null)
                {
                    throw new System.ArgumentNullException ("NavigatorToolTipText");
                }
                if (m_taskButtonToolTipText != value)
                {
                    m_taskButtonToolTipText = value;
                    if(m_showToolTips)
                    {
                        m_taskPageButton.ToolTipText = m_taskButtonToolTipText;
                    }
                    OnTaskButtonToolTipTextChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the TaskButtonToolTipText property on the task guide changes.")]
        public event System.EventHandler TaskButtonToolTipTextChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnTaskButtonToolTipTextChanged(System.EventArgs e)
        {
            if (TaskButtonToolTipTextChanged != null)
            {
                TaskButtonToolTipTextChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the close button tool tip text shown when ShowToolTips is enabled.
        /// </summary>
        [Category("Display")]
        [Browsable(true)]
        [DefaultValue("Click to close the task guide")]
        [Description("Specifies the close button tool tip text used when ShowToolTips is true.")]
        public string CloseButtonToolTipText
        {
            get
            {
                return m_closeButtonToolTipText;
            }
            set
            {
                if(value == null)
                {
                    throw new System.ArgumentNullException ("CloseButtonToolTipText");
                }
                if (m_closeButtonToolTipText != value)
                {
                    m_closeButtonToolTipText = value;
                    
                    // Update the close button tool tip text if currently used.

                    if(m_showToolTips)
                    {
                        // The close button tooltip is updated immediately only while tooltips are
                        // shown.
                        m_toolTip.SetToolTip (m_closeTaskGuideButton, m_closeButtonToolTipText);
                    }
                    OnCloseButtonToolTipTextChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CloseButtonToolTipText property on the task guide changes.")]
        public event System.EventHandler CloseButtonToolTipTextChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCloseButtonToolTipTextChanged(System.EventArgs e)
        {
            if (CloseButtonToolTipTextChanged != null)
            {
                CloseButtonToolTipTextChanged(this, e);
            }
        }
        /// <summary>
        /// Gets or sets the flag indicating whether the close button is visible.
        /// </summary>
        [Category("Display")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether the close button is visible.")]
        public bool CloseButtonVisible
        {
            get
            {
                return m_closeButtonVisible;
            }

            set
            {
                if (m_closeButtonVisible != value)
                {
                    m_closeButtonVisible = value;
                    LayoutHeader();
                    AdjustControls();
                    OnCloseButtonVisibleChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CloseButtonVisible property on the task guide changes.")]
        public event System.EventHandler CloseButtonVisibleChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCloseButtonVisibleChanged(System.EventArgs e)
        {
            if (CloseButtonVisibleChanged != null)
            {
                CloseButtonVisibleChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the foreground color of the close button.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "ControlText")]
        [Description("Indicates the color of the Close button for the task guide page.")]
        public System.Drawing.Color CloseButtonForeColor
        {
            get
            {
                return m_closeButtonForeColor;
            }
            set
            {
                if (m_closeButtonForeColor.ToArgb() != value.ToArgb())
                {
                    m_closeButtonForeColor = value;
                    // Indicate that the graphing resources need to change
                    // and change the foreground color.
                    ReleaseDrawingResources();

                    // Force the close button to be redrawn
                    m_closeTaskGuideButton.Invalidate();

                    // Signal the event that the color changed
                    OnCloseButtonForeColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CloseButtonForeColor property on the task guide changes.")]
        public event System.EventHandler CloseButtonForeColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCloseButtonForeColorChanged(System.EventArgs e)
        {
            if (CloseButtonForeColorChanged != null)
            {
                CloseButtonForeColorChanged(this, e);
            }
        }

        #endregion

        #region Header Appearance Methods

        /// <summary>
        /// Sets or gets the text color used for headers.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "ControlText")]
        [Description("Indicates the text color of the headers labels displayed in a task guide page.")]
        public System.Drawing.Color HeaderColor
        {
            get
            {
                return m_headerColor;
            }
            set
            {
                if (m_headerColor.ToArgb() != value.ToArgb())
                {
                    m_headerColor = value;
                    Invalidate();
                    OnHeaderColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the HeaderColor property on the task guide changes.")]
        public event System.EventHandler HeaderColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnHeaderColorChanged(System.EventArgs e)
        {
            if (HeaderColorChanged != null)
            {
                HeaderColorChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the font used for headers.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Font), "Tahoma, 9.75pt, style=Bold")]
        [Description("Indicates the Font used for header labels in a task guide page")]
        public System.Drawing.Font HeaderFont
        {
            get
            {
                return m_headerFont;
            }
            set
            {
                // The new header font is used for headers created on the next page layout.
                // Existing headers keep their font until then.
                if (m_headerFont.Equals(value))
                {
                    return;
                }
                m_headerFont = value;
                LayoutHeader();
                AdjustControls();
                OnHeaderFontChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the HeaderFont property on the task guide changes.")]
        public event System.EventHandler HeaderFontChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnHeaderFontChanged(System.EventArgs e)
        {
            if (HeaderFontChanged != null)
            {
                HeaderFontChanged(this, e);
            }
        }

        #endregion

        #region Page body methods
        /// <summary>
        /// Sets or gets whether the control automatically adds scroll bars when the content is taller than the control.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Determines whether scroll bars will automatically appear when page content exceeds display area")]
        public override bool AutoScroll
        {
            get
            {
                // The outer control is forced to stay non-scrolling every time this is read, so
                // only the inner task panel scrolls.
                base.AutoScroll = false;
                if (m_taskPanel == null)
                {
                    // During construction, before InitializeComponent creates the panel, the
                    // getter reports true and the setter does nothing.
                    return true;
                }
                return m_taskPanel.AutoScroll;
            }
            set
            {
                if (m_taskPanel == null)
                {
                    return;
                }
                m_taskPanel.AutoScroll = value;
            }
        }

        /// <summary>
        /// Sets or gets the minimum width (or height) that a task guide page can show.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Size), "150,0")]
        [Description("The minimum logical size of the auto scroll region")]
        public System.Drawing.Size AutoScrollMinSize
        {
            get
            {
                if (m_taskPanel == null)
                {
                    return new System.Drawing.Size(150, 0);
                }
                return m_taskPanel.AutoScrollMinSize;
            }
            set
            {
                if (m_taskPanel == null)
                {
                    return;
                }
                m_taskPanel.AutoScrollMinSize = value;
            }
        }

        /// <summary>
        /// Sets or gets the margin that the control adds to its client area when it calculates the scroll bars.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Size), "0,0")]
        [Description("The margin around the page content during auto-scroll.")]
        public System.Drawing.Size AutoScrollMargin
        {
            get
            {
                if (m_taskPanel == null)
                {
                    return new System.Drawing.Size(0, 0);
                }
                return m_taskPanel.AutoScrollMargin;
            }
            set
            {
                if (m_taskPanel == null)
                {
                    return;
                }
                m_taskPanel.AutoScrollMargin = value;
            }
        } 

        #endregion

        #region Label Appearance Methods

        /// <summary>
        /// Sets or gets the text color used for labels.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "ControlText")]
        [Description("Indicates the text color of the labels in a task guide page.")]
        public System.Drawing.Color LabelColor
        {
            get
            {
                return m_labelColor;
            }
            set
            {
                if (m_labelColor.ToArgb() != value.ToArgb())
                {
                    m_labelColor = value;
                    Invalidate();
                    OnLabelColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the LabelColor property on the task guide changes.")]
        public event System.EventHandler LabelColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnLabelColorChanged(System.EventArgs e)
        {
            if (LabelColorChanged != null)
            {
                LabelColorChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the font used for labels.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Font), "Tahoma, 8.25pt")]
        [Description("Indicates the Font used for labels in a task guide page.")]
        public System.Drawing.Font LabelFont
        {
            get
            {
                return m_labelFont;
            }
            set
            {
                if (m_labelFont.Equals(value))
                {
                    return;
                }

                // The font is applied when labels are next created; AdjustControls only resizes
                // the existing ones.
                m_labelFont = value;
                AdjustControls();

                OnLabelFontChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the LabelFont property on the task guide changes.")]
        public event System.EventHandler LabelFontChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnLabelFontChanged(System.EventArgs e)
        {
            if (LabelFontChanged != null)
            {
                LabelFontChanged(this, e);
            }
        }
        #endregion

        #region Local Link Appearance methods

        /// <summary>
        /// Sets or gets the text color used for local links.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "Blue")]
        [Description("Indicates the text color of the local links in a task guide page.")]
        public System.Drawing.Color LocalLinkColor
        {
            get
            {
                return m_localLinkColor;
            }
            set
            {
                if (m_localLinkColor.ToArgb() != value.ToArgb())
                {
                    m_localLinkColor = value;
                    Invalidate();
                    OnLocalLinkColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the LocalLinkColor property on the task guide changes.")]
        public event System.EventHandler LocalLinkColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnLocalLinkColorChanged(System.EventArgs e)
        {
            if (LocalLinkColorChanged != null)
            {
                LocalLinkColorChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the font used in local links.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Font), "Tahoma, 8.25pt")]
        [Description("Indicates the Font used for local links in a task guide page")]
        public System.Drawing.Font LocalLinkFont
        {
            get
            {
                return m_localLinkFont;
            }
            set
            {
                if (m_localLinkFont.Equals(value))
                {
                    return;
                }

                // This follows the LabelFont rule: existing links keep their font until the page
                // is rebuilt.
                m_localLinkFont = value;
                AdjustControls();

                OnLocalLinkFontChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the LocalLinkFont property on the task guide changes.")]
        public event System.EventHandler LocalLinkFontChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnLocalLinkFontChanged(System.EventArgs e)
        {
            if (LocalLinkFontChanged != null)
            {
                LocalLinkFontChanged(this, e);
            }
        }
        #endregion

        #region Universal Resource Text link appearance methods
        /// <summary>
        /// Sets or gets the text color used for universal resource locator links.
        /// </summary>
        [Category("Color")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Color), "Blue")]
        [Description("Indicates the text color of the universal resource locator links in a task guide page.")]
        public System.Drawing.Color UrlLinkColor
        {
            get
            {
                return m_urlLinkColor;
            }
            set
            {
                if (m_urlLinkColor.ToArgb() != value.ToArgb())
                {
                    m_urlLinkColor = value;
                    Invalidate();
                    OnUrlLinkColorChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the UrlLinkColor property on the task guide changes.")]
        public event System.EventHandler UrlLinkColorChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnUrlLinkColorChanged(System.EventArgs e)
        {
            if (UrlLinkColorChanged != null)
            {
                UrlLinkColorChanged(this, e);
            }
        }

        /// <summary>
        /// Sets or gets the font used for universal resource locator links.
        /// </summary>
        [Category("Appearance")]
        [Browsable(true)]
        [DefaultValue(typeof(System.Drawing.Font), "Tahoma, 8.25pt")]
        [Description("Indicates the Font used for universal resource locator links in a task guide page.")]
        public System.Drawing.Font UrlLinkFont
        {
            get
            {
                return m_urlLinkFont;
            }
            set
            {
                if (m_urlLinkFont.Equals(value))
                {
                    return;
                }
                m_urlLinkFont = value;
                AdjustControls();

                OnUrlLinkFontChanged(new EventArgs());
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the UrlLinkFont property on the task guide changes.")]
        public event System.EventHandler UrlLinkFontChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnUrlLinkFontChanged(System.EventArgs e)
        {
            if (UrlLinkFontChanged != null)
            {
                UrlLinkFontChanged(this, e);
            }
        }
        #endregion

        #region Icon Methods
        /// <summary>
        /// Sets or gets the image list used by the headers to display icons.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [DefaultValue((string)null)]
        [Description("The image list used to provide icons for a task guide page.")]
        public System.Windows.Forms.ImageList ImageList
        {
            get
            {
                return m_imageList;
            }
            set
            {
                // NOTE: There is no way to notify anyone that indexing has changed during
                // the life of this object - because there is no notifications provided when an
                // imagelist image indexes have changed.

                // Save the image list
                m_imageList = value;
            }
        }

        /// <summary>
        /// Sets or gets the image key string table used to associate icons.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Defines names associated with the image list.")]
        public string[] ImageNames
        {
            get
            {
                if (m_imageNames == null)
                {
                    // A null name table is replaced with an empty array on read, so callers never
                    // get null.
                    m_imageNames = new string[0];
                }
                return m_imageNames;
            }
            set
            {
                // NOTE: There is no way to notify anyone that indexing has changed during
                // the life of this object - because there is no notifications provided when an
                // imagelist indexes have changed.

                // Save the string table
                m_imageNames = value;
            }
        }
        #endregion

        #region Pages
        /// <summary>
        /// Sets or gets the current page shown.
        /// </summary>
        [Browsable(false)]
        [Description("Gets or sets the name of the current page displayed.")]
        public string CurrentPage
        {
            get
            {
                return m_currentPageName;
            }
            set
            {
                if(value == null)
                {
                    throw new System.ArgumentNullException ("CurrentPage");
                }
                // Remove any leading or trailing white space
                value = value.Trim();

                // Setting to the same value, don't do anything
                if(value == m_currentPageName)
                {
                    return;
                }

                // Get handle to current page - we have to have one - if it exists
                string oldCurrentPage = m_currentPageName;

                // Set the new page
                m_currentPageName = value;

                // The page is shown and CurrentPageChanged is raised before the back stack
                // changes. Handlers therefore still see the previous BackPage and ForwardPage.
                SelectCurrentContextPage();
                
                // Call the virtual method to indicate that this value has changed.
                OnCurrentPageChanged(new EventArgs());
                
                // Add this page to the back stack
                if(oldCurrentPage == null)
                {
                    return;
                }
                if(oldCurrentPage.Length < 1)
                {
                    return;
                }

                // If the old page is the "back page" then we are in the middle of processing
                // a backward navigation event. Leave the forward page stack alone.

                if(oldCurrentPage != BackPage)
                {
                    // If we got here then we are setting the page - independent from backward or
                    // forward navigation. Remove and throw away all pages on the forward stack and
                    // then add the old current to the top of the back stack.

                    ClearForwardPages();
                    BackPage = oldCurrentPage;
                }

                UpdateNavigationButtonState();
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the CurrentPage property on the task guide changes.")]
        public event System.EventHandler CurrentPageChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnCurrentPageChanged(System.EventArgs e)
        {
            if (CurrentPageChanged != null)
            {
                CurrentPageChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when the current page is changed to a page that is not loaded.
        /// </summary>
        [Category("Behavior")]
        [Browsable(true)]
        [Description("Occurs when the current context page is changed to a missing page.")]
        public event System.EventHandler LoadPage;
        /// <summary>
        /// Called when current context page is changed to a missing page..
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnLoadPage(System.EventArgs e)
        {
            if (LoadPage != null)
            {
                LoadPage(this, e);
            }
        }

        /// <summary>
        /// Gets a list of the names of the pages in the TaskGuide.
        /// </summary>
        /// <returns>An array of strings.</returns>
        public string[] GetPageNames()
        {
            // Create a local array list
            System.Collections.ArrayList items = new System.Collections.ArrayList();

            // Get an enumerator which we will use to load the array list.
            System.Collections.IEnumerator enumerator = m_contextPages.Keys.GetEnumerator();

            // Walk the enumerator list and load the result output array
            while(enumerator.MoveNext())
            {
                // Names come from Hashtable keys, so their order is unspecified.
                items.Add((string)enumerator.Current);
            }

            // Copy to the output array
            string[] result = (string[])items.ToArray(typeof(string));

            // Return the output array
            return result;
        }

        /// <summary>
        /// Sets or gets the back page name.
        /// </summary>
        [Category("Behavior")]
        [Browsable(false)]
        [DefaultValue("")]
        [Description ("Provides for 'go back' functionality found on the navigator bar.")]
        public string BackPage
        {
            get
            {
                if(m_backPageStack.Count == 0)
                {
                    return "";
                }
                return m_backPageStack.Peek().ToString();
            }
            set
            {
                if(value == null)
                {
                    throw new System.ArgumentNullException ("BackPage");
                }
                // Remove leading or trailing white space
                value = value.Trim();
                if(value.Length == 0)
                {
                    throw new System.ArgumentException(string.Format(ResMgr.ArgumentStringCannotBeEmpty, "page name"), "BackPage");
                }

                // Get the top element of the stack for comparison
                string top_item = "";
                if(m_backPageStack.Count > 0)
                {
                    top_item = m_backPageStack.Peek().ToString();
                }

                // If we do not already have this item, or it is not the element at the top of the
                // stack, then push it onto the stack.

                if (top_item != value)
                {
                    m_backPageStack.Push(value);

                    // Signal the event that the back page changed
                    OnBackPageChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the name of the 'go back' page changes.")]
        public event System.EventHandler BackPageChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnBackPageChanged(System.EventArgs e)
        {
            if (BackPageChanged != null)
            {
                BackPageChanged(this, e);
            }
        }

        /// <summary>
        /// The forward page name we can go to.
        /// </summary>
        [Category("Behavior")]
        [Browsable(false)]
        [DefaultValue("")]
        [Description("Provides for 'go forward' functionality found on the navigator bar.")]
        public string ForwardPage
        {
            get
            {
                if(m_forwardPageStack.Count == 0)
                {
                    return "";
                }
                return m_forwardPageStack.Peek().ToString();
            }
            set
            {
                if(value == null)
                {
                    throw new System.ArgumentNullException ("ForwardPage");
                }
                // Remove leading or trailing white space
                value = value.Trim();
                if(value.Length == 0)
                {
                    throw new System.ArgumentException(string.Format(ResMgr.ArgumentStringCannotBeEmpty, "page name"), "ForwardPage");
                }

                // Get the top element of the stack for comparison
                string topItem = "";
                if(m_forwardPageStack.Count > 0)
                {
                    topItem = m_forwardPageStack.Peek().ToString();
                }
                // If we do not already have this item, or it is not the element at the top of the
                // stack, then push it onto the stack.

                if (topItem != value)
                {
                    m_forwardPageStack.Push(value);

                    // Signal the event that the forward page changed
                    OnForwardPageChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Occurs when task guide property value changes.
        /// </summary>
        [Category("Property Changed")]
        [Browsable(true)]
        [Description("Occurs when the name of the 'go forward' page changes.")]
        public event System.EventHandler ForwardPageChanged;
        /// <summary>
        /// Called when task guide property value changes.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnForwardPageChanged(System.EventArgs e)
        {
            if (ForwardPageChanged != null)
            {
                ForwardPageChanged(this, e);
            }
        }
        #endregion

        #region Task Guide State Item Methods
        /// <summary>
        /// Adds a state item to the task guide state item collection.
        /// </summary>
        /// <param name="stateItem">The state item to add.</param>
        public void AddStateItem(TaskGuideStateItem stateItem)
        {
            if (stateItem == null)
            {
                throw new ArgumentNullException("stateItem");
            }

            // Maps a collection of keys to the state items for 
            // visibility/sensitivity management
            m_stateItems.Add(stateItem);

            // Subscribe to the state item for future updates
            stateItem.ValueChanged += new System.EventHandler(StateValueChanged);
        }

        /// <summary>
        /// Removes the state items from the collection the task guide manages.
        /// </summary>
        public void ClearStateItems()
        {
            // Handlers are unsubscribed so that cleared state items no longer reach this control.
            foreach (TaskGuideStateItem item in m_stateItems)
            {
                item.ValueChanged -= new System.EventHandler(StateValueChanged);
            }
            m_stateItems.Clear();
        }
        #endregion

        #region Control content methods
        /// <summary>
        /// Clears all task guide contents.
        /// </summary>
        public void ClearContent()
        {
            // The name is reset before ClearPage so nothing refers to the old page while its
            // controls go back to the caches.
            m_currentPageName = "";
            // Clear all controls from the page panel
            ClearPage();

            // Content
            m_contextPages.Clear();

            // Navigator
            ClearBackPages();
            ClearForwardPages();
            UpdateNavigationButtonState();
            return;
        }

        /// <summary>
        /// Method used only by clear content to remove all back pages.
        /// </summary>
        private void ClearBackPages()
        {
            if(m_backPageStack.Count == 0)
            {
                return;
            }

            m_backPageStack.Clear();

            // Signal the event that the back page changed
            OnBackPageChanged(new EventArgs());
        }

        /// <summary>
        /// Removes all forward pages.
        /// </summary>
        private void ClearForwardPages()
        {
            if(m_forwardPageStack.Count == 0)
            {
                return;
            }

            m_forwardPageStack.Clear();

            // Signal the event that the forward page changed
            OnForwardPageChanged(new EventArgs());
        }

        /// <summary>
        /// Pops the last navigator page from the back stack.
        /// </summary>
        public void Back()
        {
            // If we can move back...

            if(m_backPageStack.Count <= 0)
            {
                return;
            }

            // Get the previous item as though the back button was pressed
            string previous_item = m_backPageStack.Pop().ToString();

            // Validate the string
            if(previous_item == null)
            {
                return;
            }
            if(previous_item.Length <= 0)
            {
                return;
            }

            // We are already there - nothing to do
            if(previous_item == m_currentPageName)
            {
                return;
            }

            // Save off the name of the page we are going to navigate to.
            string old_page_name = m_currentPageName;

            // Going back to whatever is on the stack, make this the current page.
            m_currentPageName = previous_item;

            SelectCurrentContextPage();
            
            // Call the virtual method to indicate that this value has changed.
            OnCurrentPageChanged(new EventArgs());

            // Call the event handler indicating the back stack has changed
            OnBackPageChanged(new EventArgs());

            // Put the old current page back on to the forward page stack
            if(old_page_name != null && old_page_name.Length > 0)
            {
                // The page being left goes onto the forward stack through the ForwardPage setter.
                // That setter skips the push when the same name is already on top.
                ForwardPage = old_page_name;
            }

            UpdateNavigationButtonState();
        }

        /// <summary>
        /// Pops the next navigator page from the forward stack.
        /// </summary>
        public void Forward()
        {
            // If we can move forward...

            if(m_forwardPageStack.Count <= 0)
            {
                return;
            }

            // Get the element at the top of the stack, use this as the new page
            // because the user has pressed the forward button.

            string forward_item = m_forwardPageStack.Pop().ToString();

            // Validate
            if(forward_item == null)
            {
                return;
            }
            if(forward_item.Length <= 0)
            {
                return;
            }

            // We are already there - nothing to do
            if(forward_item == m_currentPageName)
            {
                return;
            }

            // Get a hold of the old page name
            string old_page_name = m_currentPageName;

            // Set the new page name to the contents of the forward stack.
            m_currentPageName = forward_item;

            SelectCurrentContextPage();
            
            // Call the virtual method to indicate that this value has changed.
            OnCurrentPageChanged(new EventArgs());

            // Call the event handler indicating the forward stack has changed
            OnForwardPageChanged(new EventArgs());

            // Put the old current page onto the back page stack because
            // the user went forward.
            if(old_page_name != null && old_page_name.Length > 0)
            {
                BackPage = old_page_name;
            }

            UpdateNavigationButtonState();
        }
        /// <summary>
        /// Adds new Task Guide contexts to the Task Guide control
        /// </summary>
        /// <param name="fileName">Full path to file or just the file name of the content to add.</param>
        public void AddPages(string fileName)
        {
            AddPages(fileName, false);
        }

        /// <summary>
        /// Adds new Task Guide contexts to the Task Guide control
        /// </summary>
        /// <param name="fileName">Full path to file containing content to add.</param>
        /// <param name="validating">If load time validation is requested.</param>
        public void AddPages(string fileName, bool validating)
        {
            if(fileName == null)
            {
                throw new System.ArgumentNullException ("fileName");
            }

            // Load the data
            Stream data = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            AddPages(data, validating);
        }

        /// <summary>
        /// Adds a set of contexts defining a Task Guide control's content.
        /// </summary>
        /// <param name="dataStream">The task guide definition containing the content define for the TaskGuide</param>
        public void AddPages(Stream dataStream)
        {
            AddPages(dataStream, false);
        }

        /// <summary>
        /// Adds a set of contexts defining a Task Guide control's content.
        /// </summary>
        /// <param name="dataStream">The task guide definition containing the content define for the TaskGuide</param>
        /// <param name="validating">If validation is requested.</param>
        public void AddPages(Stream dataStream, bool validating)
        {
            // Add the content as a context in the navigator's navigation chain - default is no selection.
            if (validating)
            {
                ValidatingDeserialize(dataStream);
            }
            else
            {
                FastReader(dataStream);
            }

            // The page menu is rebuilt from the whole table after each load, not only from the
            // pages just added.
            LoadPageMenu();
        }

        // This method does not provide any schema validation for the data.
        //
        // This function does perform better than the serialization method but not enough to justify
        // using validation all the time.

        private void FastReader(Stream dataStream)
        {
            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(dataStream);

                // Do not resolve external resources
                reader.XmlResolver = null;

                // Strip the white space - unless the XML element is preserving it
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

                // Parse the file and display each of the nodes.
                reader.MoveToContent();

                // The root element must be TaskGuide. Any other root raises a
                // SerializationException, which the catch below wraps in an ApplicationException.
                if(!reader.IsStartElement("TaskGuide"))
                {
                    throw new System.Runtime.Serialization.SerializationException
                        (ResMgr.ElementNotExpected(reader.Name, "TaskGuide", reader.LineNumber, reader.LinePosition));
                }
                // Step to next element.
                reader.ReadStartElement("TaskGuide");

                // Read all the outer content
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    // Move past comments, processing instructions, and whitespace.
                    reader.MoveToContent();

                    ContextType context = ReadContext(reader);

                    if (context != null)
                    {
                        // Pages are keyed by contextName, so a later Context with the same name
                        // replaces the earlier one. This also applies across several AddPages
                        // calls.
                        m_contextPages[context.contextName] = context;
                    }
                }

                // Step to next element.
                reader.MoveToContent();
                reader.ReadEndElement();
            }
            catch(Exception e)
            {
                // Every parse error reaches callers as an ApplicationException wrapping the
                // original exception.
                throw new ApplicationException(ResMgr.ErrorConstructingTaskGuideContext, e);
            }
            finally
            {
                // Always close the stream
                if(reader != null)
                {
                    // Closing the reader also closes the stream that was passed in, so a caller
                    // cannot reuse it.
                    reader.Close();
                }
            }
        }

        private ContextType ReadContext(System.Xml.XmlTextReader reader)
        {
            string elementName = reader.Name;
            if(elementName != "Context")
            {
                throw new System.Runtime.Serialization.SerializationException
                    (ResMgr.ElementNotExpected(elementName, "Context", reader.LineNumber, reader.LinePosition));
            }

            // IsEmptyElement must be read before ReadStartElement moves the reader past the
            // element.
            bool isEmpty = reader.IsEmptyElement;

            // Read the attributes
            string contextName = reader.GetAttribute("contextName");
            // contextName is the table key and is required. A missing navBack is stored as an
            // empty string.
            if(contextName == null)
            {
                throw new System.Runtime.Serialization.SerializationException(ResMgr.AttributeMissing("contextName", reader.LineNumber, reader.LinePosition));
            }

            string navBack = reader.GetAttribute("navBack");
            if(navBack == null)
            {
                navBack = string.Empty;
            }

            // Read the descriptor start element
            reader.ReadStartElement();

            // Create the context type
            ContextType context = new ContextType();
            context.contextName = contextName;
            context.navBack = navBack;

            // Read content if not an empty element

            if(!isEmpty)
            {
                // Create a local array list
                ArrayList contentItems = new ArrayList();

                // Read all items
                
                reader.MoveToContent();

                while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    // Move past comments, processing instructions, and whitespace.
                    reader.MoveToContent();

                    // Only element nodes are read as items. ReadPageItem may return null for an
                    // unrecognised element, and that null is still added to Items.
                    if(reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        object item = ReadPageItem(reader);
                        contentItems.Add(item);
                    }
                    else if(reader.NodeType != System.Xml.XmlNodeType.EndElement)
                    {
                        // Stray text between the items is passed over.
                        reader.Read();
                    }
                }

                // Step to next element
                reader.ReadEndElement();

                // Copy from array list to context
                context.Items = contentItems.ToArray();
            }

            return context;
        }

        /// <summary>
        /// Reads a single context page item
        /// </summary>
        /// <remarks><para>The caller must ensure that the reader is located at the proper
        /// item before calling this function.</para></remarks>
        /// <param name="reader">The XML Text reader</param>
        private object ReadPageItem(System.Xml.XmlTextReader reader)
        {
            object result = null;

            // Read the opening name
            string nodeName = reader.Name;

            // Decode the element name.
            string verbatimName = System.Xml.XmlConvert.DecodeName(nodeName);

            // Read the header attribute
            string icon = reader.GetAttribute("icon");

            // A missing icon attribute becomes an empty string, so iconSpecified is false for it
            // below.
            if(icon == null)
            {
                icon = "";
            }

            // Read the descriptor start element; an empty one has no children and no end tag.
            bool isEmptyItem = reader.IsEmptyElement;
           reader.ReadStartElement();

            // Pickup the text
            reader.MoveToContent();

            string text = "";
            string tip = "";
            string help = "";
            string navigateContext = "";
            HelpType showHelpContext = HelpType.none;
            string deviceDescriptor = "";
            string selectWhen = "";
            string url = "";
            bool isEmpty = false;

            // Read until the element

            while(!isEmptyItem && reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                // Move past comments, processing instructions, and whitespace.
                reader.MoveToContent();

                // Get a handle to the current element
                if(reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    // Get the sub element name
                    string subNodeName = reader.Name;

                    // IsEmptyElement is captured per child element so that an empty text or tip
                    // element is not read as having content.
                    isEmpty = reader.IsEmptyElement;

                    // Store the string if it is the expected LinkText, LabelText, HeaderText, and read
                    // passed the element - if it is not empty

                    if(subNodeName == "LinkText" || subNodeName == "LabelText" || subNodeName == "HeaderText")
                    {
                        // Try and read the string
                        reader.ReadStartElement();
                        if(!isEmpty)
                        {
                             reader.MoveToContent();
                            // Only the last text and last tip seen are kept if a child element
                            // appears more than once.
                            text = reader.ReadString();
                            // Step to next element
                            reader.ReadEndElement();
                        }
                    }
                    else if(subNodeName == "LinkTip" || subNodeName =="LabelTip" || subNodeName == "HeaderTip")
                    {
                        reader.ReadStartElement();
                        if(!isEmpty)
                        {
                            reader.MoveToContent();
                            tip = reader.ReadString();
                            // Step to next element
                            reader.ReadEndElement();
                        }
                    }
                    else if(subNodeName == "URL")
                    {
                        reader.ReadStartElement();
                        if(!isEmpty)
                        {
                            reader.MoveToContent();
                            // Kept for the UrlLink built below.
                            url = reader.ReadString();
                            // Step to next element
                            reader.ReadEndElement();
                        }
                    }
                    else if(subNodeName == "Action")
                    {
                        navigateContext = reader.GetAttribute("actionName");
                        if(navigateContext == null)
                        {
                            navigateContext = "";
                        }
                        help = reader.GetAttribute("helpTopic");
                        if(help == null)
                        {
                            help = "";
                        }
                        string tmpShowHelpContext = reader.GetAttribute("showHelpContext");
                        if (tmpShowHelpContext != null)
                        {
                            // The parse is case-insensitive, and a value that is not a HelpType
                            // name throws. When the attribute is absent, the value stays
                            // HelpType.none.
                            showHelpContext = (HelpType)Enum.Parse(typeof(HelpType), tmpShowHelpContext, true);
                        }

                        deviceDescriptor = reader.GetAttribute("deviceDescriptor");
                        if(deviceDescriptor == null)
                        {
                            deviceDescriptor = "";
                        }

                        selectWhen = reader.GetAttribute("selectWhen");
                        if(selectWhen == null)
                        {
                            selectWhen = "";
                        }

                        // Read to expose empty element attribute
                        reader.ReadStartElement();
                        if(!isEmpty)
                        {
                            reader.MoveToContent();
                            // Step to next element
                            reader.ReadEndElement();
                        }
                    }
                    else
                    {
                        // Throw a serialization exception with appropriate context
                        throw new System.Runtime.Serialization.SerializationException(ResMgr.ElementNotExpected(nodeName, "Header", reader.LineNumber, reader.LinePosition));
                    }
                }
                else if(reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    // Stray text between the children is passed over.
                    reader.Read();
                }
            }

            // Step to end element
            if(!isEmptyItem)
            {
                reader.ReadEndElement();
            }

            // Produce a result object
            // Attach styles to result object

            if (verbatimName == "Header")
            {
                // Attach the corresponding result object
                HeaderType header = new HeaderType();

                header.icon = icon;
                header.iconSpecified = (icon.Length > 0);

                header.HeaderText = text;
                header.HeaderTip = tip;

                result = header;
            }
            else if (verbatimName == "Label")
            {
                // Attach the corresponding result object
                LabelType label = new LabelType();
                label.LabelText = text;
                result = label;
            }
            else if (verbatimName == "LocalLink")
            {
                // Attach the corresponding result object
                LocalLinkType localLink = new LocalLinkType();
                localLink.LinkText = text;
                localLink.LinkTip = tip;
                localLink.icon = icon;
                localLink.iconSpecified = (icon.Length > 0);
                localLink.Action = NewActionType(navigateContext, help, showHelpContext, selectWhen, deviceDescriptor);
                result = localLink;
            }
            else if (verbatimName == "UrlLink")
            {
                // Attach the corresponding result object
                UrlLinkType urlLink = new UrlLinkType();
                urlLink.LinkText = text;
                urlLink.LinkTip = tip;
                urlLink.URL = url;
                urlLink.icon = icon;
                urlLink.iconSpecified = (icon.Length > 0);
                urlLink.Action = NewActionType(navigateContext, help, showHelpContext, selectWhen, deviceDescriptor);
                result = urlLink;
            }
            else
            {
                // An unrecognised item element yields null rather than an error. Its children were
                // still read and checked above.
                return null;
            }


            return result;
        }

        private ActionType NewActionType(string actionName, string helpTopic, HelpType helpContext, string selectWhen, string deviceDescriptor)
        {
            ActionType action = new ActionType();
            action.actionName = actionName;
            // Each Specified flag is set only for a non-empty value, mirroring how the serializer
            // marks optional attributes. For showHelpContext, the flag is set only for a value
            // other than none.
            action.actionNameSpecified = actionName.Length > 0;
            action.helpTopic = helpTopic;
            action.selectWhen = selectWhen;
            action.selectWhenSpecified = selectWhen.Length > 0;
            action.deviceDescriptor = deviceDescriptor;
            action.showHelpContext = helpContext;
            action.showHelpContextSpecified = (helpContext != HelpType.none);
            return action;
        }

        // This function will validate the input file - it is a lot slower then fast reader.
        private void ValidatingDeserialize(Stream dataStream)
        {
            // Check inputs
            if(dataStream == null)
            {
                throw new System.ArgumentNullException("data");
            }

            // A TaskGuideControl to hold the object
            TaskGuide taskGuide = null;
            // Load the schema if it has not done an already
            if(m_schemaCollection == null)
            {
                try
                {
                    // Get a handle to the schema
                    string schemaFilename = this.GetType().Namespace + "." + c_schemaFileName;
                    // The stream is closed once the schema is read, or when the read fails.
                    using (Stream schemaStream = this.GetType().Assembly.GetManifestResourceStream(schemaFilename))
                    {
                        if(schemaStream == null)
                        {
                            throw new ApplicationException(ResMgr.ErrorLoadingSchemaDefinition);
                        }
                
                        // Create schema collection
                        XmlSchemaCollection schemaCollection = new XmlSchemaCollection();

                        // Read schema
                        XmlSchema schema = XmlSchema.Read(schemaStream, new ValidationEventHandler(SchemaValidationEventHandler));

                        // Add schema to collection
                        schemaCollection.Add(schema);

                        // Store schema collection
                        m_schemaCollection = schemaCollection;
                    }
                }
                catch(Exception ex)
                {
                    throw new ApplicationException(ResMgr.ErrorLoadingSchemaDefinition, ex);
                }
            }

            // Create a reader to assist in the load process - to make the data readable through a serializer
            // we have to create a validating reader since the serializer has no output style argument to the
            // read function.

            XmlValidatingReader reader = null;
            try
            {
                // First, create a text reader from the input stream (which contains the output of the reader.)
                XmlTextReader sourceReader = new XmlTextReader(dataStream);

                // Do not resolve external resources. The resolver resolves nothing; a null one
                // would also keep the validating reader from using the schemas added below.
                XmlResolver noResolver = new System.Xml.Resolvers.XmlPreloadedResolver(System.Xml.Resolvers.XmlKnownDtds.None);
                sourceReader.XmlResolver = noResolver;

                // Create a validating reader - default validation type is none.
                reader = new XmlValidatingReader(sourceReader);
                reader.XmlResolver = noResolver;
                reader.ValidationEventHandler += new ValidationEventHandler(ReaderValidationEventHandler);
                // Schema validation is chosen explicitly; the comment above notes that the
                // reader's default is none.
                reader.ValidationType = ValidationType.Schema;

                // Add the schema to the validating reader 
                reader.Schemas.Add(m_schemaCollection);

                // Create a serializer for task guide
                XmlSerializer taskGuideSerializer = new XmlSerializer(typeof(TaskGuide));

                // Deserialize from the data stream
                taskGuide = (TaskGuide)taskGuideSerializer.Deserialize(reader);
            }
            catch(Exception e)
            {
                throw new ApplicationException(ResMgr.ErrorConstructingTaskGuideContext, e);
            }
            finally
            {
                if(reader != null)
                {
                    reader.Close();
                }
            }

            // If we don't have a task guide, jump out
            if(taskGuide == null)
            {
                return;
            }

            // Map into hash map - creating new entry if it did not already exist...

            foreach (ContextType definition in taskGuide.Items)
            {
                if(definition != null)
                {
                    m_contextPages[definition.contextName] = definition;
                } 
            }
        }


        // Validation
        private void SchemaValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Throw an application exception
            throw new ApplicationException(string.Format(ResMgr.SchemaValidationEventHandlerError, e.Message));
        }

        // Validation
        private void ReaderValidationEventHandler(object sender, ValidationEventArgs eventArg)
        {
            // Validation warnings are ignored; only errors stop the load.
            if (eventArg.Severity == XmlSeverityType.Error)
            {
                throw new ApplicationException(string.Format(ResMgr.ValidationEventHandlerError, eventArg.Message));
            }
        }
        #endregion
        #endregion

        //-------------------------
        // Protected Instance Members
        //-------------------------
        #region Protected Instance Members

        // Event Handlers

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The base class raises Resize first; the page items are then refitted to the new
            // panel width.
            AdjustControls();
        }
        #endregion

        //-------------------------
        // Private Instance Members
        //-------------------------
        #region Private Instance Members

        void CloseTaskGuideButton_MouseEnter(object sender, EventArgs e)
        {
            m_mouseOverClose = true;
        }

        void CloseTaskGuideButton_MouseLeave(object sender, EventArgs e)
        {
            m_mouseOverClose = false;
        }

        /// <summary>
        /// Called when paining the close button on the task guide.
        /// </summary>
        /// <param name="sender">The event's object.</param>
        /// <param name="e">The paint event arguments</param>
        void CloseTaskGuideButton_Paint(object sender, PaintEventArgs e)
        {
            // Width - 1 and Height - 1 keep the right and bottom lines inside the client area,
            // because DrawLine paints the end pixel.
            Rectangle clientRect = new Rectangle(0, 0, m_closeTaskGuideButton.Width - 1, m_closeTaskGuideButton.Height - 1);

            // When the mouse is not over the button, the outer frame is filled with the caption
            // gradient in Professional mode with a visible caption. Otherwise it is outlined in
            // the caption back colour.
            if ((!m_mouseOverClose))
            {
                if (m_renderMode == TaskGuideRenderMode.Professional && m_captionVisible)
                {
                    RectangleF rc = m_closeTaskGuideButton.ClientRectangle;
                    e.Graphics.FillRectangle(CloseButtonBackBrush, rc);
                }
                else
                {
                    e.Graphics.DrawLine(CaptionBackPen, clientRect.Left, clientRect.Top, clientRect.Right, clientRect.Top);
                    e.Graphics.DrawLine(CaptionBackPen, clientRect.Right, clientRect.Top, clientRect.Right, clientRect.Bottom);
                    e.Graphics.DrawLine(CaptionBackPen, clientRect.Right, clientRect.Bottom, clientRect.Left, clientRect.Bottom);
                    e.Graphics.DrawLine(CaptionBackPen, clientRect.Left, clientRect.Bottom, clientRect.Left, clientRect.Top);
                }
            }

            clientRect.Inflate(-4, -4);

            // The inner frame is drawn in the back colour while hovering, without a caption, or
            // outside Professional mode.
            if (m_mouseOverClose || !m_captionVisible || m_renderMode != TaskGuideRenderMode.Professional)
            {
                e.Graphics.DrawLine(CaptionBackPen, clientRect.Left, clientRect.Top, clientRect.Right, clientRect.Top);
                e.Graphics.DrawLine(CaptionBackPen, clientRect.Right, clientRect.Top, clientRect.Right, clientRect.Bottom);
                e.Graphics.DrawLine(CaptionBackPen, clientRect.Right, clientRect.Bottom, clientRect.Left, clientRect.Bottom);
                e.Graphics.DrawLine(CaptionBackPen, clientRect.Left, clientRect.Bottom, clientRect.Left, clientRect.Top);
            }

            // Draw the inner X
            Pen drawPen = CloseButtonForePen;
            // The X is sized from the inner box width. For the designer's 18x18 button, the box is
            // 17x17, inflating by -4 leaves 9 wide, and diff = 10 - 9 = 1 becomes -1. That shrinks
            // the box to 7 wide. For a 12-wide box, diff = -2 shrinks it by 2 per side to 8 wide,
            // so a larger box gives a smaller X.
            int diff = 10 - clientRect.Width;
            if (diff > 0)
            {
                diff = -1;
            }
            int diffH = 10 - clientRect.Height;
            if (diffH > 0)
            {
                diffH = -1;
            }

            clientRect.Inflate(diff, diffH);

            e.Graphics.DrawLine(drawPen, clientRect.Left, clientRect.Top, clientRect.Right, clientRect.Bottom);
            e.Graphics.DrawLine(drawPen, clientRect.Left, clientRect.Bottom, clientRect.Right, clientRect.Top);
            // The same two diagonals are drawn at X-1, X and X+1, which gives the cross a stroke
            // three pixels wide with a one-pixel pen.
            clientRect.X--;
            e.Graphics.DrawLine(drawPen, clientRect.Left, clientRect.Top, clientRect.Right, clientRect.Bottom);
            e.Graphics.DrawLine(drawPen, clientRect.Left, clientRect.Bottom, clientRect.Right, clientRect.Top);
            clientRect.X += 2;
            e.Graphics.DrawLine(drawPen, clientRect.Left, clientRect.Top, clientRect.Right, clientRect.Bottom);
            e.Graphics.DrawLine(drawPen, clientRect.Left, clientRect.Bottom, clientRect.Right, clientRect.Top);
        }

        /// <summary>
        /// Releases all brushes and pens created for drwaing.
        /// </summary>
        private void ReleaseDrawingResources()
        {
            ReleaseCaptionForeground();
            ReleaseCaptionBackGround();
        }

        /// <summary>
        /// Releases the foreground brushes and pens used to draw in the caption region foreground.
        /// </summary>
        private void ReleaseCaptionForeground()
        {
            // Each field is set to null after disposal so the lazy getters create a fresh object
            // instead of using a disposed one.
            if (m_captionForePen != null)
            {
                m_captionForePen.Dispose();
            }
            m_captionForePen = null;

            if (m_captionForeBrush != null)
            {
                m_captionForeBrush.Dispose();
            }
            m_captionForeBrush = null;

            if (m_captionBorderPen != null)
            {
                m_captionBorderPen.Dispose();
            }
            m_captionBorderPen = null;

            if (m_closeButtonForePen != null)
            {
                m_closeButtonForePen.Dispose();
            }
            m_closeButtonForePen = null;
        }

        /// <summary>
        /// Releases the background brushes and pens used to draw in the caption region.
        /// </summary>
        private void ReleaseCaptionBackGround()
        {
            if (m_captionBackPen != null)
            {
                m_captionBackPen.Dispose();
            }
            m_captionBackPen = null;

            if (m_captionBackBrush != null)
            {
                m_captionBackBrush.Dispose();
            }
            m_captionBackBrush = null;

            if (m_closeButtonBackBrush != null)
            {
                m_closeButtonBackBrush.Dispose();
            }
            m_closeButtonBackBrush = null;
        }

        /// <summary>
        /// Retrieves a foreground pen for the caption text.
        /// </summary>
        private Pen CaptionForePen
        {
            get
            {

                // Create a foreground pen for drawing text for the caption.

                if (m_captionForePen == null)
                {
                    m_captionForePen = new Pen(CaptionForeColor, 1);
                }
                return m_captionForePen;
            }
        }

        /// <summary>
        /// Retrieves a foreground brush for the caption text.
        /// </summary>
        private Brush CaptionForeBrush
        {
            get
            {

                // Create a foreground brush for drawing text for the caption.

                if (m_captionForeBrush == null)
                {
                    m_captionForeBrush = new SolidBrush(CaptionForeColor);
                }
                return m_captionForeBrush;
            }
        }

        /// <summary>
        /// Retrieves a background pen for the caption.
        /// </summary>
        private Pen CaptionBackPen
        {
            get
            {

                // Create a background pen for drawing the background for the caption.

                if (m_captionBackPen == null)
                {
                    m_captionBackPen = new Pen(CaptionBackColor, 1);
                }
                return m_captionBackPen;
            }
        }

        /// <summary>
        /// Create a background brush for the caption.
        /// </summary>
        /// <param name="location">The location of the enclosing control.</param>
        /// <returns>A linear gradient brush.</returns>
        private LinearGradientBrush CreateCaptionBackBrush(Point location)
        {
            // The gradient runs from a lightened to a slightly darkened caption colour, at 90
            // degrees, so it is vertical.
            Color startColor = ControlPaint.Light(m_captionLabel.BackColor);
            Color endColor = ControlPaint.Dark(m_captionLabel.BackColor, 0.05f);

            // Create input rectangle for brush use
            Rectangle rc = m_captionLabel.ClientRectangle;

            // Compute x and y offset - between the captionlabel and the background.
            int deltax = m_captionLabel.Location.X - location.X;
            int deltay = m_captionLabel.Location.Y - location.Y;

            // Move local drawing rectangle into the caption label position that it has relative
            // to its device context.
            rc.Offset(deltax, deltay);

            // Create the brush with a vertical gradient
            return new LinearGradientBrush(rc, startColor, endColor, 90);
        }

        /// <summary>
        /// Gets a background brush for the caption text.
        /// </summary>
        private Brush CaptionBackBrush
        {
            get
            {
                if (m_captionBackBrush == null)
                {
                    m_captionBackBrush = CreateCaptionBackBrush(m_captionLabel.Location);
                }
                return m_captionBackBrush;
            }
        }

        /// <summary>
        /// Gets a background brush for the close button.
        /// </summary>
        private Brush CloseButtonBackBrush
        {
            get
            {
                if (m_closeButtonBackBrush == null)
                {
                    m_closeButtonBackBrush = CreateCaptionBackBrush(m_closeTaskGuideButton.Location);
                }
                return m_closeButtonBackBrush;
            }
        }

        /// <summary>
        /// Gets a border pen for the caption.
        /// </summary>
        private Pen CaptionBorderPen
        {
            get
            {

                // Create a pen for drawing the caption border.

                if (m_captionBorderPen == null)
                {
                    m_captionBorderPen = new Pen(CaptionBorderColor, 1);
                }
                return m_captionBorderPen;
            }
        }

        /// <summary>
        /// Get a close button foreground pen.
        /// </summary>
        private Pen CloseButtonForePen
        {
            get
            {
                if (m_closeButtonForePen == null)
                {
                    m_closeButtonForePen = new Pen(CloseButtonForeColor, 1);
                }
                return m_closeButtonForePen;
            }
        }

        /// <summary>
        /// Updates the caption text according to the given page name.
        /// </summary>
        /// <param name="pageName">The name of the page shown.</param>
        private void UpdateCaption(string pageName)
        {
            string oldCaption = m_captionLabel.Text;

            // The page name is added only when decoration is on and a page is current. With empty
            // CaptionText, the page name is shown alone instead of being formatted with an empty
            // title.
            if (m_decorateCaption && pageName != null && pageName.Length > 0)
            {
                if (CaptionText.Length == 0)
                {
                    m_captionLabel.Text = pageName;
                }
                else
                {
                    m_captionLabel.Text = string.Format(ResMgr.TaskguideCaptionFormat, CaptionText, pageName);
                }
            }
            else
            {
                m_captionLabel.Text = CaptionText;
            }

            // Re-layout the header if the caption changed
            if (!oldCaption.Equals(m_captionLabel.Text))
            {
                LayoutHeader();
            }
        }

        /// <summary>
        /// Displays the current context page, requesting it to be loaded if it is missing.
        /// </summary>
        private void SelectCurrentContextPage()
        {
            // The old page is cleared before the lookup, so a missing page leaves the panel empty.
            ClearPage();
            UpdateCaption(m_currentPageName);

            if (m_currentPageName == null || m_currentPageName.Length == 0)
            {
                return;
            }

            ContextType page = (ContextType)m_contextPages[m_currentPageName];
            if (page == null)
            {
                // Give listeners a chance to load the missing page
                OnLoadPage(new EventArgs());

                page = (ContextType)m_contextPages[m_currentPageName];
                if (page == null)
                {
                    return;
                }
            }

            LayoutControls();
            UpdateNavigationButtonState();
        }

        /// <summary>
        /// Removes and destroys all controls in the client area.
        /// </summary>
        private void ClearPage()
        {
            if (m_activeControls == null)
            {
                return;
            }

            // Walk the active controls table
            for (int i = 0; i < m_activeControls.Count; i++)
            {

                // Header, label and link controls are hidden and pooled by type for reuse rather
                // than disposed. Only controls of other types are removed from the panel and
                // disposed.
                System.Windows.Forms.Control current = (Control)m_activeControls[i];

                // Remove from the ActiveControls collection
                current.Visible = false;

                // Move the controls back into the reuse pool 
                // Dispose the rest of the controls
                if (current is TaskGuideHeaderControl)
                {
                    current.Visible = false;
                    m_headerCache.Add(current);
                    continue;
                }

                if (current is TaskGuideLabelControl)
                {
                    current.Visible = false;
                    m_labelCache.Add(current);
                    continue;
                }

                if (current is TaskGuideLocalLinkControl)
                {
                    current.Visible = false;
                    m_localLinkCache.Add(current);
                    continue;
                }

                if (current is TaskGuideUrlLinkControl)
                {
                    current.Visible = false;
                    m_urlLinkCache.Add(current);
                    continue;
                }

                // Remove currrent link from task panel's controls collection
                m_taskPanel.Controls.Remove(current);

                // Dispose control
                current.Dispose();

            }

            // Clear the ActiveControls collection
            m_activeControls.Clear();

            // Remove tool tips from all the active controls before clearing
            // the collection.
            m_toolTip.RemoveAll();

            // The toolbar tooltips are blanked first so they stay empty when ShowToolTips is
            // false.
            m_taskPageButton.ToolTipText = string.Empty;
            m_backPageButton.ToolTipText = string.Empty;
            m_forwardPageButton.ToolTipText = string.Empty;

            if (m_showToolTips)
            {
                m_toolTip.SetToolTip(m_closeTaskGuideButton, m_closeButtonToolTipText);
                m_taskPageButton.ToolTipText = m_taskButtonToolTipText;
                m_backPageButton.ToolTipText = m_backButtonToolTipText;
                m_forwardPageButton.ToolTipText = m_forwardButtonToolTipText;
            }
        }

        /// <summary>
        /// Loads the popup context menu used to display pages in the menu based navigator.
        /// </summary>
        private void LoadPageMenu()
        {
            m_pageMenu.MenuItems.Clear();

            // Walk the context pages adding them to the navigator page collection so
            // that the user could access various pages in the collection regardless of
            // the navigation chain.

            foreach (System.Collections.DictionaryEntry item in m_contextPages)
            {
                // Hashtable enumeration order is unspecified, so menu order need not match the
                // order of pages in the definition.
                m_pageMenu.MenuItems.Add(new MenuItem(item.Key.ToString(), new EventHandler(PageMenuItem_Clicked)));
            }
        }

        /// <summary>
        /// Called when the user clicks on a page item from the navigator page menu.
        /// </summary>
        /// <param name="sender">The event's object.</param>
        /// <param name="e">The event arguments.</param>
        private void PageMenuItem_Clicked(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            // Select this item...

            CurrentPage = item.Text;
        }

        /// <summary>
        /// Creates a new TaskGuideHeaderControl and activates it in the display.
        /// </summary>
        /// <param name="definition">The element defining this object</param>
        /// <param name="currentYPosition">Y position in panel.</param>
        /// <returns>The control that was produced as a result of the input.</returns>
        private TaskGuideHeaderControl NewTaskGuideHeaderControl(HeaderType definition, int currentYPosition)
        {
            TaskGuideHeaderControl retCtrl = null;

            if (m_headerCache.Count == 0)
            {
                // Create a new header control
                // Add the control to the page panel but default to invisible

                retCtrl = new TaskGuideHeaderControl();

                retCtrl.Visible = false;
                m_taskPanel.Controls.Add(retCtrl);
            }
            else
            {
                // The cache is used last in, first out. A reused control is still in the task
                // panel's Controls, so it is not added again.
                retCtrl = (TaskGuideHeaderControl)m_headerCache[m_headerCache.Count - 1];
                m_headerCache.RemoveAt(m_headerCache.Count - 1);
            }

            // Set the defining value on this control
            retCtrl.Define(definition);

            // Set the y location of the control
            retCtrl.Top = currentYPosition;

            // Set fonts, colors, and event handlers
            retCtrl.Font = m_headerFont;
            retCtrl.BackColor = this.BackColor;
            retCtrl.ForeColor = m_headerColor;

            // Anchor to left top meaning scroll down or up as the page changes, stretch left to right as the panel width
            // changes.

            retCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // Add the control to the active controls collection

            m_activeControls.Add(retCtrl);

            return retCtrl;
        }

        /// <summary>
        /// Creates a new TaskGuideLabelControl and activates it in the display.
        /// </summary>
        /// <param name="definition">The element defining this object</param>
        /// <param name="currentYPosition">Y position in panel.</param>
        /// <param name="width">Width of control.</param>
        /// <returns>The control that was produced as a result of the input.</returns>
        private TaskGuideLabelControl NewTaskGuideLabelControl(LabelType definition, int currentYPosition, int width)
        {
            TaskGuideLabelControl retCtrl = null;

            // First attempt to re-use this object

            if (m_labelCache.Count == 0)
            {

                // Create a new label control
                // Add the control to the page panel but default to invisible

                retCtrl = new TaskGuideLabelControl();

                retCtrl.Visible = false;
                m_taskPanel.Controls.Add(retCtrl);

            }
            else
            {
                retCtrl = (TaskGuideLabelControl)m_labelCache[m_labelCache.Count - 1];
                m_labelCache.RemoveAt(m_labelCache.Count - 1);
            }

            // Set the defining value on this control
            retCtrl.Define(definition);
            // The text is reset first so a null LabelText leaves a reused label empty instead of
            // showing the previous page's text.
            retCtrl.Text = string.Empty;
            if (definition.LabelText != null)
            {
                retCtrl.Text = definition.LabelText;
            }

            // Set the y location of the control
            retCtrl.Top = currentYPosition;

            // Set fonts, colors, and event handlers
            retCtrl.Font = m_labelFont;
            retCtrl.ForeColor = m_labelColor;

            // Anchor to left top meaning scroll down or up as the page changes, stretch left to right as the panel width
            // changes.
            retCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // Push the auto-size attribute...

            retCtrl.AutoSize = false;
            retCtrl.Width = width;
            retCtrl.Height = retCtrl.RecommendedHeight;

            // Add the control to the active controls collection

            m_activeControls.Add(retCtrl);

            return retCtrl;

        }

        /// <summary>
        /// Creates a new TaskGuideLinkControl.
        /// </summary>
        /// <param name="definition">The element defining this object</param>
        /// <param name="imageList">The image list used to draw this control.</param>
        /// <param name="imageNames">The names (indices) of the image list to draw.</param>
        /// <param name="currentYPosition">Y position in panel.</param>
        /// <param name="width">Width of control.</param>
        /// <returns>The control that was produced as a result of the input.</returns>
        private TaskGuideLocalLinkControl NewTaskGuideLocalLinkControl(LocalLinkType definition, System.Windows.Forms.ImageList imageList, string[] imageNames, int currentYPosition, int width)
        {
            TaskGuideLocalLinkControl retCtrl = null;

            // First attempt to re-use this object

            if (m_localLinkCache.Count == 0)
            {
                // Create a new link control
                // Add the control to the page panel but default to invisible

                retCtrl = new TaskGuideLocalLinkControl();
                // The click handler is attached only when the control is created, so a reused
                // control never gets a second subscription.
                retCtrl.LinkClicked += new System.EventHandler(LocalLink_Clicked);

                retCtrl.Visible = false;
                m_taskPanel.Controls.Add(retCtrl);
            }
            else
            {
                retCtrl = (TaskGuideLocalLinkControl)m_localLinkCache[m_localLinkCache.Count - 1];
                m_localLinkCache.RemoveAt(m_localLinkCache.Count - 1);
                // The old tooltip text is cleared before Define so that a stale tip does not carry
                // over to the new definition.
                retCtrl.ToolTipText = "";
            }

            // Set the defining value on this control
            retCtrl.Define(definition, imageList, imageNames);

            // Set the y location of the control
            retCtrl.Top = currentYPosition;

            // Set fonts, colors, and event handlers
            retCtrl.Font = m_localLinkFont;
            retCtrl.ForeColor = m_localLinkColor;

            // Anchor to left top meaning scroll down or up as the page changes, stretch left to right as the panel width
            // changes.
            retCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // Push the auto-size attribute...

            retCtrl.AutoSize = false;
            retCtrl.Width = width;
            retCtrl.Height = retCtrl.RecommendedHeight;

            // Setup tool tip if any

            string tip = retCtrl.ToolTipText;
            if (m_showToolTips)
            {
                SetToolTips(m_toolTip, retCtrl, tip);
            }

            // Add the control to the active controls collection
            m_activeControls.Add(retCtrl);

            return retCtrl;
        }

        /// <summary>
        /// Creates a new TaskGuideLinkControl.
        /// </summary>
        /// <param name="definition">The element defining this object</param>
        /// <param name="imageList">The image list used to draw this control.</param>
        /// <param name="imageNames">The names (indices) of the image list to draw.</param>
        /// <param name="currentYPosition">Y position in panel.</param>
        /// <param name="width">Width of control.</param>
        /// <returns>The control that was produced as a result of the input.</returns>
        private TaskGuideUrlLinkControl NewTaskGuideUrlLinkControl(UrlLinkType definition, System.Windows.Forms.ImageList imageList, string[] imageNames, int currentYPosition, int width)
        {
            TaskGuideUrlLinkControl retCtrl = null;

            // First attempt to re-use this object

            if (m_urlLinkCache.Count == 0)
            {

                // Create a new link control
                // Add the control to the page panel but default to invisible

                retCtrl = new TaskGuideUrlLinkControl();
                retCtrl.LinkClicked += new System.EventHandler(UrlLink_Clicked);

                retCtrl.Visible = false;
                m_taskPanel.Controls.Add(retCtrl);
            }
            else
            {
                retCtrl = (TaskGuideUrlLinkControl)m_urlLinkCache[m_urlLinkCache.Count - 1];
                // The previous tooltip is cleared for the same reason as for local links.
                retCtrl.ToolTipText = "";
                m_urlLinkCache.RemoveAt(m_urlLinkCache.Count - 1);
            }

            // Set the defining value on this control
            retCtrl.Define(definition, imageList, imageNames);

            // Set the y location of the control
            retCtrl.Top = currentYPosition;

            // Set fonts, colors, and event handlers
            retCtrl.Font = m_urlLinkFont;
            retCtrl.ForeColor = m_urlLinkColor;

            // Anchor to left top meaning scroll down or up as the page changes, stretch left to right as the panel width
            // changes.
            retCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // Push the auto-size attribute...

            retCtrl.AutoSize = false;
            retCtrl.Width = width;
            retCtrl.Height = retCtrl.RecommendedHeight;

            // Setup tool tip if any

            string tip = retCtrl.ToolTipText;
            if (m_showToolTips)
            {
                SetToolTips(m_toolTip, retCtrl, tip);
            }

            // Add the control to the active controls collection
            m_activeControls.Add(retCtrl);

            return retCtrl;
        }

        /// <summary>
        /// Creates a new header that is inside the caption area.
        /// </summary>
        private void LayoutHeader()
        {
            // Release previously allocated brushes and pens
            ReleaseDrawingResources();

            // Layout for close
            int EXPAND = 1;

            // Validate the collection used to house currently active controls.

            if (m_activeControls == null)
            {
                m_activeControls = new ArrayList();
            }

            // Get the top of the drawing area - we have to start here

            int top = this.ClientRectangle.Y;

            // Set visibility 
            m_captionLabel.Visible = m_captionVisible;
            m_pageNavigatorPanel.Visible = m_pageNavigatorVisible;
            m_closeTaskGuideButton.Visible = m_closeButtonVisible;
            m_closeTaskGuideButton.Top = top;

            // Layout
            m_minimumCaptionLabelWidth = this.ClientSize.Width;
            // AutoSize is switched on only long enough to measure the text. It is then switched
            // off so the height and width can be set explicitly.
            m_captionLabel.AutoSize = true;
            int height = m_captionLabel.Height;

            // Only factor into the minimum width if the control is visible
            if (m_captionVisible)
            {
                // A visible caption's natural width becomes the minimum caption width. With the
                // caption hidden, the minimum is the whole client width.
                m_minimumCaptionLabelWidth = m_captionLabel.Width;
            }

            m_captionLabel.AutoSize = false;
            m_captionLabel.Top = 0;
            m_captionLabel.Left = 0;

            // Recompute the height
            int ensureHeight = (int)(height * m_captionHeightRatio);

            // We want to make sure label height is sizeable so that we can draw the outline
            m_captionLabel.Height = ensureHeight ;

            // Expand the width - don't make the height larger because people might want to scroll down...
            m_captionLabel.Width = this.ClientSize.Width;

            // Don't allow the width to go below the minimum width
            if (m_captionLabel.Width < m_minimumCaptionLabelWidth)
            {
                m_captionLabel.Width = m_minimumCaptionLabelWidth;
            }

            // We want to vertically align the close button in the caption area.

            // Make the button look good...

            Rectangle backRect = m_backPageButton.Rectangle;
            int navButtonheight = backRect.Height;

            // The button height is capped at the caption height so the close button and navigator
            // fit inside the caption band.
            if ( navButtonheight > m_captionLabel.Height)
            {
                navButtonheight = m_captionLabel.Height ;
            }

            // Compute the top for the nav box and the close button
            int leftTop = (m_captionLabel.Height - navButtonheight) / 2;

            // Adjust the close button relative to the navigator

            m_closeTaskGuideButton.Top = leftTop;
            m_closeTaskGuideButton.Left = this.ClientSize.Width - navButtonheight - EXPAND;
            m_closeTaskGuideButton.Height = navButtonheight;
            m_closeTaskGuideButton.Width = navButtonheight;

            // Set the proper height and width for the page nagivator

            m_pageNavigatorPanel.Height = m_backPageButton.Rectangle.Height;

            // Center the navigator vertically - again

            leftTop = (m_captionLabel.Height - navButtonheight) / 2;

            if (leftTop < 0)
            {
                leftTop = 0;
            }
            m_pageNavigatorPanel.Top = m_captionLabel.Top + leftTop;

            // Get the client size and height

            int width = this.ClientSize.Width;

            // Reduce by the appropriate amount if the control is visible

            if (m_closeButtonVisible)
            {
                width = width - navButtonheight;
            }

            // Horizontal spacing before calculating offset to the navigator
            int offset = 0;

            // Update the size of the page navigator

            offset = width - m_navigationToolBar.Width - m_pageToolBar.Width - EXPAND;

            // Account for a little horizontal spacing between right of the grab bar and what is
            // to the right of it to the left of the caption area close button.

            int widthOfPage = width - offset - EXPAND;
            if (widthOfPage < 0)
            {
                widthOfPage = 0;
            }

            // Push new dimensions

            m_pageNavigatorPanel.Left = offset;
            m_pageNavigatorPanel.Width = widthOfPage;

            // Move the inner tool bars over

            m_pageToolBar.Left = 0;
            m_navigationToolBar.Left = m_pageToolBar.Width;

            // Repaint

            m_pageNavigatorPanel.Invalidate();
            m_pageToolBar.Invalidate();
            // Navigation button state and its tooltips are refreshed on every header layout.
            m_navigationToolBar.Invalidate(); UpdateNavigationButtonState();

            // Update the task panel

            m_taskPanel.Left = this.ClientRectangle.X;

            // The task panel starts below the lowest visible header element, so hiding the
            // caption, navigator and close button lets it start at the client top.
            int taskPanelTop = this.ClientRectangle.Y;
            if (m_captionVisible && m_captionLabel.Bottom > taskPanelTop)
            {
                taskPanelTop = m_captionLabel.Bottom;
            }
            if (m_closeButtonVisible && m_closeTaskGuideButton.Bottom > taskPanelTop)
            {
                taskPanelTop = m_closeTaskGuideButton.Bottom;
            }

            if (m_pageNavigatorVisible && m_pageNavigatorPanel.Bottom > taskPanelTop)
            {
                taskPanelTop = m_pageNavigatorPanel.Bottom;
            }

            // Set the top of the virtual canvas
            m_taskPanel.Top = taskPanelTop;

            // Make it client width
            m_taskPanel.Width = this.ClientSize.Width;

            // Compute the height
            int taskPanelHeight = this.ClientSize.Height - m_taskPanel.Top;

            // Must be greater than zero
            if (taskPanelHeight < 0)
            {
                taskPanelHeight = 0;
            }

            // Height is client height - starting y position of control panel
            m_taskPanel.Height = taskPanelHeight;
        }

        /// <summary>
        /// Layout the controls according to the current object.
        /// </summary>
        private void LayoutControls()
        {
            // Remove and destroy all controls in the page panel
            ClearPage();

            // Do not bother to paint the client as you lay the controls down
            SuspendLayout();

            try
            {
                // A page name that is not in the table leaves the panel empty, after ClearPage has
                // already returned the old controls to the caches.
                if (!m_contextPages.Contains(m_currentPageName))
                {
                    return;
                }

                // Set starting tab index
                int tabIndex = m_taskPanel.TabIndex;

                // Capture the client width
                int width = m_taskPanel.ClientRectangle.Width - c_widthScrollPad;

                // Make sure we get a valid width
                if (width < m_taskPanel.AutoScrollMinSize.Width)
                {
                    width = m_taskPanel.AutoScrollMinSize.Width;
                }

                // Width must be greater than or equal to zero
                if (width < 0)
                {
                    width = 0;
                }

                // Vertical layout starts four pixels below the panel's client top. Each visible
                // item then moves y down by its own height plus padding.
                int y = m_taskPanel.ClientRectangle.Y + c_firstControlVerticalOffset;

                // Get the context page collection to pull from

                ContextType page = m_contextPages[m_currentPageName] as ContextType;
                if (page == null || page.Items == null)
                {
                    return;
                }
                // Walk all of the pages and associated elements
                for (int item = 0; item < page.Items.Length; item++)
                {
                    Control control = null;
                    object definition = page.Items[item];

                    // Increment the tab index
                    tabIndex++;

                    // Determine which type of control to create
                    if (definition is HeaderType)
                    {
                        control = NewTaskGuideHeaderControl(definition as HeaderType, y);
                    }
                    else if (definition is LabelType)
                    {
                        control = NewTaskGuideLabelControl(definition as LabelType, y, width);
                    }
                    else if (definition is LocalLinkType)
                    {
                        control = NewTaskGuideLocalLinkControl(definition as LocalLinkType, m_imageList, m_imageNames, y, width);
                    }
                    else if (definition is UrlLinkType)
                    {
                        control = NewTaskGuideUrlLinkControl(definition as UrlLinkType, m_imageList, m_imageNames, y, width);
                    }
                    else
                    {
                        // Skip this control
                        continue;
                    }

                    // Determine if the control is visible by using the cached state
                    // information

                    if(control != null)
                    {
                        // Visibility is fixed when the page is built from the current state items.
                        // Hidden items keep their place in the tab order but do not advance y.
                        bool visibility = ControlVisibility(control);

                        // Only if the control is visible - set its position
                        if (visibility)
                        {
                            // Lay the controls down
                            y = SetControlPosition(y, width, control);
                        }

                        // Set the visibilty of this control appropriately
                        control.Visible = visibility;

                        // Override the tabbing order

                        control.TabIndex = tabIndex;
                    }
                }

                // Invalidate and redraw the control completely
                Invalidate(true);
            }
            finally
            {
                // Resume layout now that the controls are laid down
                ResumeLayout();
            }
        }

        /// <summary>
        /// Update the visibility and sizes of all the controls in the display according to those
        /// controls states.
        /// </summary>
        private void AdjustControls()
        {
            // Get the client area and size - the client width
            int width = m_taskPanel.ClientRectangle.Width - c_widthScrollPad;

            // Make sure we get a valid width
            if (width < m_taskPanel.AutoScrollMinSize.Width)
            {
                width = m_taskPanel.AutoScrollMinSize.Width;
            }

            // Width must be greater than zero
            if (width < 0)
            {
                width = 0;
            }

            // Y starts at the client y position...
            int y = m_taskPanel.ClientRectangle.Y + c_firstControlVerticalOffset;

            // Check the sizes of a few set controls
            if (m_captionLabel.Visible && m_captionLabel.Width < m_minimumCaptionLabelWidth)
            {
                m_captionLabel.Width = m_minimumCaptionLabelWidth;
            }

            // The active controls must be valid
            if (m_activeControls == null)
            {
                return;
            }

            // Walk all active controls and update the sizes
            foreach (Control control in m_activeControls)
            {
                // Again make sure we don't get any bogus controls
                if (control == null)
                {
                    continue;
                }

                // Grab the control
                if (control is TaskGuideHeaderControl)
                {
                    // Headers only grow here. A header wider than the new width keeps its width
                    // until SetControlPosition resets it.
                    if (control.Width < width)
                    {
                        control.Width = width;
                    }
                }
                else if (control is TaskGuideLabelControl)
                {
                    TaskGuideLabelControl l_control = control as TaskGuideLabelControl;
                    // Resize-recompute the size
                    l_control.Width = width;
                    l_control.Height = l_control.RecommendedHeight;
                }
                else if (control is TaskGuideLocalLinkControl)
                {
                    TaskGuideLocalLinkControl l_control = control as TaskGuideLocalLinkControl;
                    // Resize-recompute the size
                    l_control.Width = width;
                    l_control.Height = l_control.RecommendedHeight;
                }
                else if (control is TaskGuideUrlLinkControl)
                {
                    TaskGuideUrlLinkControl l_control = control as TaskGuideUrlLinkControl;
                    // Resize-recompute the size
                    l_control.Width = width;
                    l_control.Height = l_control.RecommendedHeight;
                }
                else
                {
                    continue;
                }

                // Lay the controls down
                if (control.Visible)
                {
                    y = SetControlPosition(y, width, control);
                }
            }
        }

        /// <summary>
        /// Update the navigation button state according to the available pages.
        /// </summary>
        private void UpdateNavigationButtonState()
        {
            // Forward button state
            m_forwardPageButton.Enabled = (m_forwardPageStack.Count != 0);
            // This assigns through the public tooltip properties, so every navigation update
            // replaces any caller-supplied text. The result is the formatted page name, or an
            // empty string when the stack is empty.
            ForwardButtonToolTipText = (ForwardPage.Length == 0) ? "" : string.Format(ResMgr.TaskguideForwardButtonToolTip, ForwardPage);

            // Back button state
            m_backPageButton.Enabled = (m_backPageStack.Count != 0);
            // The property setters reject null, so an empty string is used when there is no back
            // page.
            BackButtonToolTipText = (BackPage.Length == 0) ? "" : string.Format(ResMgr.TaskguideBackButtonToolTip, BackPage);

            // Enable the task button
            m_taskPageButton.Enabled = (m_contextPages.Count != 0);
        }

        /// <summary>
        /// Sets the positions for the control based on its current visibiliy state.
        /// </summary>
        /// <param name="stateItem">The state item that changed.</param>
        private void UpdateControlPositions(TaskGuideStateItem stateItem)
        {
            // The newly changed state item effects the visibility of controls
            // that could be associated with it.

            // Local vertical offset: the controls sit in the task panel, below the caption, and
            // start where LayoutControls starts them.
            int y = m_taskPanel.ClientRectangle.Y + c_firstControlVerticalOffset;

            if (m_activeControls == null)
            {
                return;
            }

            // Stop rendering...do not update until all controls have been updated.
            this.SuspendLayout();

            // Walk the list of all current controls adjusting visibility based on their current states.

            foreach (Control item in m_activeControls)
            {
                // Get the control's visibility, and set it accordingly

                bool visible = ControlVisibility(item, stateItem);

                item.Visible = visible;
                if (visible)
                {
                    y = SetControlPosition(y, item);
                }
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Gets the control's visibility according to its state or enable ness.
        /// </summary>
        /// <param name="control">
        /// The control to obtain visibility information from.
        /// </param>
        /// <returns>A boolean value indicating visibility state.</returns>
        private bool ControlVisibility(Control control)
        {
            // If we don't have any state items, don't show it, since none of the
            // items have found any associations
            if (m_stateItems == null)
            {
                return false;
            }

            // Define a result type.
            bool result = true;

            // Walk the state items...
            foreach (TaskGuideStateItem stateItem in m_stateItems)
            {

                if (!ControlVisibility(control, stateItem))
                {
                    result = false;
                }
            }

            // Return the result type
            return result;
        }

        /// <summary>
        /// Gets the control's visibility according to its state or enable ness.
        /// </summary>
        /// <param name="link">
        /// The control expressed as a local link to obtain visibility information from.
        /// </param>
        /// <returns>A boolean value indicating visibility state.</returns>
        private bool ControlVisibility(TaskGuideLocalLinkControl link)
        {
            // If the control is null...
            if (link == null)
            {
                return false;
            }

            // If we don't have any state items, don't show it, since none of the
            // items have found any associations
            if (m_stateItems == null)
            {
                return false;
            }

            // Define a result type.
            bool result = true;

            // Walk the collection of state items...
            foreach (TaskGuideStateItem stateItem in m_stateItems)
            {
                if (!ControlVisibility(link, stateItem))
                {
                    result = false;
                }
            }

            // Return the result type
            return result;
        }

        /// <summary>
        /// Gets the control's visibility according to its state or enable ness.
        /// </summary>
        /// <param name="link">
        /// The control expressed as a universal link to obtain visibility information from.
        /// </param>
        /// <returns>A boolean value indicating visibility state.</returns>
        private bool ControlVisibility(TaskGuideUrlLinkControl link)
        {
            // If the control is null...

            if (link == null)
            {
                return false;
            }

            // If we don't have any state items, don't show it, since none of the
            // items have found any associations
            if (m_stateItems == null)
            {
                return false;
            }

            // Define a result type.
            bool result = true;

            // Walk each of the state items...
            foreach (TaskGuideStateItem stateItem in m_stateItems)
            {

                if (!ControlVisibility(link, stateItem))
                {
                    result = false;
                }
            }

            // Return the result type
            return result;
        }
        /// <summary>
        /// Gets the control's visibility according to its state or enable ness.
        /// </summary>
        /// <remarks>
        /// This function calls into the overloads.
        /// </remarks>
        /// <param name="control">
        /// The control to obtain the state information from.
        /// </param>
        /// <param name="stateItem">
        /// The state item to use when retrieving state information from the control.
        /// </param>
        /// <returns>A boolean value describing the visibilty.</returns>
        private bool ControlVisibility(Control control, TaskGuideStateItem stateItem)
        {
            // If the control is a Local Link Control
            if (control is TaskGuideLocalLinkControl)
            {
                return ControlVisibility(control as TaskGuideLocalLinkControl, stateItem);
            }
            // If the control is a Universal Link Control

            if (control is TaskGuideUrlLinkControl)
            {
                return ControlVisibility(control as TaskGuideUrlLinkControl, stateItem);
            }

            // Otherwise, we just don't know the answer...its always visible
            return true;
        }
        /// <summary>
        /// Gets the control's visibility according to its state or enable ness.
        /// </summary>
        /// <param name="link">
        /// The control to obtain the state information from.
        /// </param>
        /// <param name="stateItem">
        /// The state item to use when retrieving state information from the control.
        /// </param>
        /// <returns>A boolean value describing the visibilty.</returns>
        private bool ControlVisibility(TaskGuideLocalLinkControl link, TaskGuideStateItem stateItem)
        {
            // Only a null check is performed currently - the link control does the
            // real work.

            if (link == null)
            {
                return false;
            }

            // The link control knows whether this control is associated with the state
            // item - let the control decide

            return link.Matches(stateItem);
        }

        /// <summary>
        /// Gets the control's visibility according to its state or enable ness.
        /// </summary>
        /// <param name="link">
        /// The control to obtain the state information from.
        /// </param>
        /// <param name="stateItem">
        /// The state item to use when retrieving state information from the control.
        /// </param>
        /// <returns>A boolean value describing the visibilty.</returns>
        private bool ControlVisibility(TaskGuideUrlLinkControl link, TaskGuideStateItem stateItem)
        {
            // Only a null check is performed currently - the link control does the
            // real work.

            if (link == null)
            {
                return false;
            }

            // The link control knows whether this control is associated with the state
            // item - let the control decide

            return link.Matches(stateItem);
        }

        /// <summary>
        /// Set the tooltips on all child controls.
        /// </summary>
        /// <param name="toolTipControl">The tool tip control used to set tool tips.</param>
        /// <param name="control">The control in whcih to set all the tool tips.</param>
        /// <param name="tip">The tip.</param>
        private void SetToolTips(ToolTip toolTipControl, Control control, string tip)
        {
            foreach (Control child in control.Controls)
            {
                toolTipControl.SetToolTip(child, tip);
            }
            toolTipControl.SetToolTip(control, tip);
        }
        /// <summary>
        /// Sets the next control's position.
        /// </summary>
        /// <param name="y">Y position to start</param>
        /// <param name="width">Control width to set.</param>
        /// <param name="control">The control whose position is to be set.</param>
        /// <returns>The next Y offset.</returns>
        private int SetControlPosition(int y, int width, Control control)
        {
            // New, take in the control width from the panel size

            control.Size = new System.Drawing.Size(width, control.Size.Height);

            // Set the control's position according to state

            return SetControlPosition(y, control);
        }

        /// <summary>
        /// Sets the next control's position according to its state.
        /// </summary>
        /// <param name="y">The y offset</param>
        /// <param name="control">The control to get the next position for.</param>
        /// <returns>The next vertical offset.</returns>
        private int SetControlPosition(int y, Control control)
        {
            // Y offset incorporating delta from control's location...
            int yOffset = y + GetControlVerticalOffset(control) + m_taskPanel.AutoScrollPosition.Y;
            int xOffset = GetControlHorizontalOffset(control) + m_taskPanel.AutoScrollPosition.X;
            // Set this control's starting point
            control.Location = new System.Drawing.Point(xOffset, yOffset);

            // Get the next control add it to the vertical offset

            // The scroll offset is taken out again, so the next control starts from the unscrolled y.
            int ny = yOffset - m_taskPanel.AutoScrollPosition.Y + control.Height + (GetControlVerticalOffset(control) * 2);

            // Return the next position

            return ny;
        }

        /// <summary>
        /// Gets the vertical offset to associate with the provided control.
        /// </summary>
        /// <param name="control">
        /// The control for which to return offset information for.
        /// </param>
        /// <returns>An integer valued vertical offset.</returns>
        private int GetControlVerticalOffset(Control control)
        {
            int vOffset = 0;

            // Make a cascading if statement 

            if (control is TaskGuideHeaderControl)
            {
                vOffset = c_headerVerticalOffset;
            }
            else if (control is TaskGuideLabelControl)
            {
                vOffset = c_labelVerticalOffset;
            }
            else if (control is TaskGuideLocalLinkControl)
            {
                vOffset = c_linkVerticalOffset;
            }
            else if (control is TaskGuideUrlLinkControl)
            {
                vOffset = c_linkVerticalOffset;
            }

            // return the sum
            return vOffset;
        }

        /// <summary>
        /// Associates a control type with a horizontal offset type used to compute its x position.
        /// </summary>
        /// <param name="c">The control in question.</param>
        /// <returns>The horizontal offset to use to position same.</returns>
        private int GetControlHorizontalOffset(Control c)
        {
            int hOffset = 0;

            if (c is TaskGuideHeaderControl)
            {

                hOffset = c_headerHorizontalOffset;
            }
            else if (c is TaskGuideLabelControl)
            {
                hOffset = c_labelHorizontalOffset;
            }
            else if (c is TaskGuideLocalLinkControl)
            {
                hOffset = c_linkHorizontalOffset;
            }
            else if (c is TaskGuideUrlLinkControl)
            {
                hOffset = c_linkHorizontalOffset;
            }

            // Return the sum

            return hOffset;
        }
        #endregion

        //----------------------
        // Public Instance Events
        //----------------------
        #region Public Instance Events

        /// <summary>
        /// Occurs when the user clicks the close button on the task guide manager.
        /// </summary>
        public event System.EventHandler CloseButtonClicked;
        /// <summary>
        /// Called when the user clicks the close button on the task guide manager
        /// </summary>
        /// <param name="sender">The run time object that raises this event.</param>
        /// <param name="e">Parameters related to this event.</param>
        protected virtual void OnCloseButtonClicked(object sender, EventArgs e)
        {
            if (CloseButtonClicked != null)
            {
                CloseButtonClicked(sender, e);
            }
        }

        /// <summary>
        /// Respond to the user clicking on the button in the caption bar.
        /// </summary>
        /// <param name="sender">The event's object.</param>
        /// <param name="e">The event arguments.</param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            OnCloseButtonClicked(sender, e);
        }

        /// <summary>
        /// Occurs when the user clicks a local hyperlink on the task guide manager.
        /// </summary>
        public event TaskGuideLocalLinkClickedEventHandler LocalLinkClicked;
        /// <summary>
        /// Indicates that a user has clicked a local hyperlink on the task guide manager
        /// </summary>
        /// <param name="sender">The run time object that raises this event.</param>
        /// <param name="eventArg">Parameters related to this event.</param>
        protected virtual void OnLocalLinkClicked(object sender, TaskGuideLocalLinkClickEventArgs eventArg)
        {
            if (LocalLinkClicked != null)
            {
                LocalLinkClicked(sender, eventArg);
            }
        }

        /// <summary>
        /// When a user clicks a local link, raise the local link clicked event.
        /// </summary>
        /// <param name="sender">Object which raised this event.</param>
        /// <param name="e">Event related data.</param>
        private void LocalLink_Clicked(object sender, EventArgs e)
        {
            TaskGuideLocalLinkControl link = sender as TaskGuideLocalLinkControl;

            // The index is the link's position among the active controls, including hidden ones,
            // and is -1 if the link is not found.
            OnLocalLinkClicked(sender, new TaskGuideLocalLinkClickEventArgs(link, FindIndexOfControl(link)));
        }

        /// <summary>
        /// Occurs when the user clicks a universal hyperlink on the task guide manager.
        /// </summary>
        public event TaskGuideUrlLinkClickedEventHandler UrlLinkClicked;
        /// <summary>
        /// Indicates that a user has clicked a universal hyperlink on the task guide manager
        /// </summary>
        /// <param name="sender">The run time object that raises this event.</param>
        /// <param name="eventArg">Parameters related to this event.</param>
        protected virtual void OnUrlLinkClicked(object sender, TaskGuideUrlLinkClickEventArgs eventArg)
        {

            if (UrlLinkClicked != null)
            {
                UrlLinkClicked(sender, eventArg);
            }
        }

        /// <summary>
        /// When the user clicks a universal hyperlink, raise the universal link clicked event.
        /// </summary>
        /// <param name="sender">Object which raised this event.</param>
        /// <param name="e">Event related data.</param>
        private void UrlLink_Clicked(object sender, EventArgs e)
        {
            TaskGuideUrlLinkControl link = sender as TaskGuideUrlLinkControl;

            OnUrlLinkClicked(sender, new TaskGuideUrlLinkClickEventArgs(link, FindIndexOfControl(link)));
        }

        /// <summary>
        /// Gets the numeric index of the control in the controls collection.
        /// </summary>
        /// <param name="control">The control to get the index of.</param>
        /// <returns>A numeric index in the m_activeControls collection or -1.</returns>
        private int FindIndexOfControl(Control control)
        {
            // Walk the collection - grab the index on success.

            int index = 0;
            foreach (Control ctrl in m_activeControls)
            {
                if (control == ctrl)
                {
                    return index;
                }
                index++;
            }

            // We did not find the control in the controls collection.
            return -1;
        }

        /// <summary>
        /// Called when pressing the page selector button.
        /// </summary>
        /// <param name="sender">The event's object.</param>
        /// <param name="e">The event arguments.</param>
        private void ToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Default to the available files....

            using (TaskGuidePageSelectionDialog dialog = new TaskGuidePageSelectionDialog(GetPageNames()))
            {
                // The dialog result is read after ShowDialog returns. Cancelling, or an empty
                // selection, leaves the current page unchanged.
                dialog.ShowDialog(this);
                if (dialog.DialogResult == DialogResult.OK)
                {
                    string page = dialog.SelectedPage;
                    if (page == null)
                    {
                        return;
                    }
                    if(page.Length == 0)
                    {
                        return;
                    }

                    CurrentPage = page;
                }
            }
        }

        /// <summary>
        /// Responds to user clicking on an arrow in the page navigation toolbar.
        /// </summary>
        /// <remarks>Based on the button clicked call either the Back or Forward method.</remarks>
        /// <param name="sender">The control raising this event, in this case, the toolbar.</param>
        /// <param name="e">The argument specifying the toolbar button element.</param>
        private void m_navigationToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Back?
            if (e.Button == m_backPageButton)
            {
                Back();
                return;
            }

            // Forward?
            if (e.Button == m_forwardPageButton)
            {
                Forward();

            }
        }

        /// <summary>
        /// Called when a state item managed by the task guide changes value.
        /// </summary>
        /// <param name="sender">The event's object.</param>
        /// <param name="e">The event arguments.</param>
        private void StateValueChanged(object sender, System.EventArgs e)
        {
            TaskGuideStateItem stateItem = sender as TaskGuideStateItem;
            if (sender == null)
            {
                return;
            }

            // Visit all controls in the active controls list- possibly adjusting the visibility
            // and enable ness according to results from this state item

            if (m_activeControls == null)
            {
                return;
            }

            // Each change to a managed state item repositions every active control on the current
            // page.
            UpdateControlPositions(stateItem);
        }
        #endregion

        //-------------------------
        // Private Static Members
        //-------------------------
        #region Private Static Members

        /// <summary>
        /// Performs paint on the header label.
        /// </summary>
        /// <param name="sender">The event's object.</param>
        /// <param name="e">The event arguments.</param>
        private void CaptionLabel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (m_captionLabel == null)
            {
                return;
            }

            // Draw professional background
            if (m_renderMode == TaskGuideRenderMode.Professional)
            {
                // Fill in a background brush
                RectangleF rc = m_captionLabel.ClientRectangle;
                e.Graphics.FillRectangle(CaptionBackBrush, rc);

                // Center the background text    
                SizeF textSize = e.Graphics.MeasureString(m_captionLabel.Text, m_captionLabel.Font, 10000);
                // Half the leftover height is removed from the top and bottom to centre the text.
                // For example, a 22-high band with 13-high text gives 4.5.
                float spacing = (rc.Height - textSize.Height) / 2F;

                if (spacing > 0)
                {
                    rc.Inflate(0, -spacing);
                }

                // Draw the background text
                e.Graphics.DrawString(m_captionLabel.Text, m_captionLabel.Font, CaptionForeBrush, rc);
            }

            // Get the caption borderstyle for the task guide caption area and care
            // about drawing the border (fixed single) here.

            if (m_captionBorderStyle != System.Windows.Forms.BorderStyle.FixedSingle)
            {
                return;
            }

            // Only draw the border if its color differs from the caption background color.

            Color borderColor = m_captionBorderColor;
            Color backColor = m_captionLabel.BackColor;

            // No border is drawn when its colour equals the caption background, since it would not
            // be visible.
            if (borderColor.ToArgb() == backColor.ToArgb())
            {
                return;
            }

            // Draw the rectangle around the control element using a border pen.

            Pen drawPen = CaptionBorderPen;
            // The border uses the whole control width, not only the label width, and its height is
            // the caption label's height.
            Rectangle clientRectangle = new Rectangle(0, 0, this.ClientRectangle.Width - 1, m_captionLabel.Height - 1);
            // In System mode the lines stop one pixel short at each end, which leaves the corners
            // empty; in Professional mode the rectangle is closed.
            int offset = 1;


            if (m_renderMode == TaskGuideRenderMode.Professional)
            {
                offset = 0;
            }

            e.Graphics.DrawLine(drawPen, clientRectangle.Left + offset, clientRectangle.Top, clientRectangle.Right - offset, clientRectangle.Top);
            e.Graphics.DrawLine(drawPen, clientRectangle.Left + offset, clientRectangle.Bottom, clientRectangle.Right - offset, clientRectangle.Bottom);
            e.Graphics.DrawLine(drawPen, clientRectangle.Left, clientRectangle.Top + offset, clientRectangle.Left, clientRectangle.Bottom - offset);
            e.Graphics.DrawLine(drawPen, clientRectangle.Right, clientRectangle.Top + offset, clientRectangle.Right, clientRectangle.Bottom - offset);
        }
        #endregion
    }
}
