/*
 * User control that shows an optional icon beside a link label, built from a UrlLinkType
 * definition, and raises LinkClicked when either part is clicked. It also holds the URL, action
 * name, help topic and help kind for whoever handles the click. ShowWhen is parsed by SetRules
 * into TaskGuideRule objects with a parallel array of last results, and Matches updates those
 * results one state item at a time. Results carry over between calls. RecommendedHeight measures
 * the wrapped link text against the icon height.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	/// <summary>
	/// Task guide control for displaying urls
	/// </summary>
	internal class TaskGuideUrlLinkControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Created on the first read of RecommendedHeight, reused on later reads and disposed with
        /// the control.
        /// </summary>
        private System.Drawing.Graphics m_graphics;
		private System.Windows.Forms.PictureBox m_pictureBox;
		private System.Windows.Forms.LinkLabel m_linkLabel;
		private string m_url = string.Empty;
		private string m_toolTipText = string.Empty;
        private string m_linkAction;
        private string m_helpTopic = "";
        private HelpType m_helpContext;
		private string m_showWhen = "";
		/// <summary>
		/// m_rules and m_matches are always replaced together by SetRules and have the same length,
		/// so m_matches[i] is the latest result of rule i.
		/// </summary>
		private TaskGuideRule[] m_rules;
		private bool[] m_matches;

		#region Control Initialization
		/// <summary>
		/// Creates a task guide URL link control.
		/// </summary>
		internal TaskGuideUrlLinkControl()
		{
			// The defaults from InitializeComponent are overridden here: the designer text is
			// cleared and the icon is hidden.
			InitializeComponent();
			m_linkLabel.Text = string.Empty;
			m_url = string.Empty;
			m_pictureBox.Visible = false;

		}

		/// <summary>
		/// Creates a task guide URL link control.
		/// </summary>
		internal TaskGuideUrlLinkControl(UrlLinkType definition, ImageList imageList, string[] imageNames)
		{
			InitializeComponent();
			// Define writes into the label and picture box, so it must run after
			// InitializeComponent has created them.
			Define(definition, imageList, imageNames);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The Graphics that RecommendedHeight keeps for measuring is released here.
			if (disposing && m_graphics != null)
				m_graphics.Dispose();
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		
		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            global::System.Resources.ResourceManager resources = new global::System.Resources.ResourceManager(typeof(TaskGuideUrlLinkControl));
			this.m_pictureBox = new System.Windows.Forms.PictureBox();
			this.m_linkLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// m_pictureBox
			// 
            this.m_pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_pictureBox.Image")));
			this.m_pictureBox.Location = new System.Drawing.Point(0, 0);
			this.m_pictureBox.Name = "m_pictureBox";
			this.m_pictureBox.Size = new System.Drawing.Size(24, 24);
			this.m_pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.m_pictureBox.TabIndex = 0;
			this.m_pictureBox.TabStop = false;
			this.m_pictureBox.Click += new System.EventHandler(this.PictureBox_Click);
			// 
			// m_linkLabel
			// 
			this.m_linkLabel.ActiveLinkColor = System.Drawing.Color.BlueViolet;
			this.m_linkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.m_linkLabel.LinkColor = System.Drawing.Color.Blue;
			this.m_linkLabel.Location = new System.Drawing.Point(32, 0);
			this.m_linkLabel.Name = "m_linkLabel";
			this.m_linkLabel.Size = new System.Drawing.Size(176, 24);
			this.m_linkLabel.TabIndex = 1;
			this.m_linkLabel.TabStop = true;
			this.m_linkLabel.Text = "Univeral resource locator";
			this.m_linkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_linkLabel.UseMnemonic = false;
			this.m_linkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
			this.m_linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
			// 
			// TaskGuideUrlLinkControl
			// 
			this.Controls.Add(this.m_linkLabel);
			this.Controls.Add(this.m_pictureBox);
			this.Name = "TaskGuideUrlLinkControl";
			this.Size = new System.Drawing.Size(208, 24);
			this.ResumeLayout(false);

		}

		#endregion
        #region Properties
		/// <summary>
		/// The text to display
		/// </summary>
		[Browsable(true)]
		[Description("The text to display as the link text")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
            get { return m_linkLabel.Text; }
			set
			{
				// Null is rejected, but an empty string is allowed.
				if (value == null)
					throw new ArgumentNullException("Text");
				m_linkLabel.Text = value;
			}
		}

		/// <summary>
		/// The Icon
		/// </summary>
		[Browsable(true)]
		[Description("The icon to place at the left of the link text")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image Icon
		{
			get {return m_pictureBox.Image;}
			set { m_pictureBox.Image = value;}
		}

        /// <summary>
		/// The tool tip text
		/// </summary>
		[Description("The tool tip text provided for the link")]
		[Category("Appearance")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string ToolTipText
		{
			get {return m_toolTipText;}
			set 
			{ 
				if (value == null)
					throw new ArgumentNullException("ToolTipText");
				m_toolTipText = value;
			}
		}

		/// <summary>
		/// The font used for link
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(Font), "Tahoma, 8.25pt")]
		[Description("Selects the font of the text displayed in the label")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override Font Font
		{
            get { return base.Font; }
			set { base.Font = value; }
		}

		/// <summary>
		/// The foreground color used for link
		/// </summary>
		[Browsable(true)]
		[DefaultValue(typeof(Color), "Blue")]
		[Description("Selects the color of the text displayed in the label")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override Color ForeColor
		{
			// The getter reports only LinkColor. The setter gives all three link colours the same
			// value, so the link keeps one colour when it is active or visited.
			get {return m_linkLabel.LinkColor;}
			set 
			{
				m_linkLabel.LinkColor = value;
				m_linkLabel.ActiveLinkColor = value;
				m_linkLabel.VisitedLinkColor = value;
			}
		}

		/// <summary>
		/// The m_url reference
		/// </summary>
		[Browsable(true)]
		[Description("The URL reference that will be opened when this link is clicked")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Url
		{
			get { return m_url; }
			// Unlike Text, ToolTipText and ShowWhen, this setter accepts null.
			set { m_url = value; }
		}

		[Browsable(true)]
		[Description("The rules used to decide when to show this link.")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string ShowWhen
		{
			get { return m_showWhen; }
			set 
			{
				if (value == null)
					throw new ArgumentNullException("ShowWhen");
				// Assigning ShowWhen rebuilds the rules and resets every stored result to true,
				// even when the text is unchanged.
				m_showWhen = value.Trim(); SetRules(m_showWhen); 
			}
		}

		[Browsable(true)]
		[Description("The action to be performed when the link is is clicked")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Action
		{
			get { return m_linkAction; }
			set { m_linkAction = value; }
		}

		/// <summary>
		/// The help topic
		/// </summary>
		[Browsable(true)]
        [Description("Specifies a help topic for the the link.")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string HelpTopic
		{
			get { return m_helpTopic; }
			set { m_helpTopic = value; }
		}

        /// <summary>
        /// The kind of help
        /// </summary>
        [Browsable(true)]
        [Description("Specifies the kind of help for the link.")]
        [Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public HelpType HelpKind
        {
            get { return m_helpContext; }
            set { m_helpContext = value; }
        }

		[Browsable(true)]
		[DefaultValue(false)]
		[Description("The text value displayed as the header")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool AutoSize
		{
			get { return m_linkLabel.AutoSize; }
			set { m_linkLabel.AutoSize = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int RecommendedHeight
		{
			get
			{
                if (m_graphics == null)
                    m_graphics = CreateGraphics();
				// Returns zero when the label has no width yet, because text cannot be wrapped to
				// a zero width.
				if (m_linkLabel.Width <= 0)
					return 0;
				int pictureBoxHeight = m_pictureBox.Height;
				// set high so any tests are OK by lots
				int nHeight = 10000;
				// The text is wrapped to the label's width, and only the resulting height is used.
				SizeF s = m_graphics.MeasureString( m_linkLabel.Text,m_linkLabel.Font, 
					new Size(m_linkLabel.Width, nHeight));
				nHeight = s.ToSize().Height; 
				// Example with a 24-pixel picture: text measuring 13 high gives 24 and is centred
				// vertically, while text that wraps to 40 high gives 40 and is top-aligned.
				// Reading this property therefore also changes TextAlign.
				if (nHeight < pictureBoxHeight)
				{
					nHeight = pictureBoxHeight;
					m_linkLabel.TextAlign = ContentAlignment.MiddleLeft;
				}
				else
				{
					m_linkLabel.TextAlign = ContentAlignment.TopLeft;
				}
				return nHeight;
			}
		}
        #endregion

		#region Worker functions
        internal bool Matches(TaskGuideStateItem item)
		{
			// An empty ShowWhen still produces one rule built from an empty string, so m_rules is
			// null only before ShowWhen or Define has run.
			if (m_rules == null)
				return true;

			bool isAllMatched = true;
			for (int i = 0; i < m_rules.Length; i++)
			{
				TaskGuideRule testRule = m_rules[i];
                // Only rules whose name equals the item's name are re-evaluated; the others keep
                // their earlier result. Example: with rules A and B, an A item that fails makes
                // the method return false, and it keeps returning false after B items until an A
                // item passes.
                if (object.Equals(testRule.Name, item.Name))
				{
                    m_matches[i] = testRule.Matches(item.Value);
				}
				if (!m_matches[i])
				{
					isAllMatched = false;
				}
			}
			return isAllMatched;
		}

		private void SetRules(string ruleString)
		{
			// Pieces are not trimmed here; each one is passed to TaskGuideRule exactly as split.
			string[] ruleStrings = ruleString.Split(new char[] {','});
			m_rules = new TaskGuideRule[ruleStrings.Length];
			m_matches = new bool[ruleStrings.Length];
			int curRule = 0;
			foreach (string rule in ruleStrings)
			{
				TaskGuideRule tagRule = new TaskGuideRule(rule);
				m_rules[curRule] = tagRule;
				// Results start as true, so a rule that has not yet seen its item does not block a
				// match.
				m_matches[curRule] = true;
				curRule++;
			}
		}

		/// <summary>
		/// Define one instance of a task guide page to display
		/// </summary>
		/// <param name="definition">object that defines an UrlLink element as contained in the task guide page definition file</param>
		internal void Define(UrlLinkType definition, ImageList imageList, string[] imageNames)
        {
			// Text, tooltip, m_url and action are reset before copying. The help topic and help kind
			// keep their previous values when the definition leaves them unset.
			m_linkLabel.Text = string.Empty;
			m_toolTipText = string.Empty;
			if (definition.LinkText != null)
			{
				m_linkLabel.Text = definition.LinkText;
			}
			m_url = string.Empty;
			if (definition.URL != null)
			{
				m_url = definition.URL;
			}
			m_linkAction = string.Empty;
            // definition.Action is used without a null check, so the definition must supply one.
            if (definition.Action.actionName != null)
            {
                m_linkAction = definition.Action.actionName;
            }
            // A null help topic or an unspecified help context leaves the previous value in place
            // rather than clearing it.
            if (definition.Action.helpTopic != null)
            {
                m_helpTopic = definition.Action.helpTopic;
            }
            if (definition.Action.showHelpContextSpecified)
            {
                m_helpContext = definition.Action.showHelpContext;
            }
			m_pictureBox.Visible = false;
            // imageNames is matched to imageList.Images by position. The first name that equals
            // the trimmed icon name wins, and a match at an index past the image count leaves the
            // icon hidden.
            if (definition.iconSpecified && imageList != null && imageNames != null)
			{
                string iconName = definition.icon.Trim();
				int iIndex = 0;
				foreach (string name in imageNames)
				{
					if (name.Trim().Equals(iconName))
					{
						if (iIndex >= imageList.Images.Count)
							break;
						// Images up to 24 by 24 are centred in the 24-pixel box, and larger ones
						// are stretched to fit. A 16x16 icon is centred, while a 32x16 icon is
						// stretched.
						m_pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
						if (imageList.Images[iIndex].Size.Height > 24 ||
							imageList.Images[iIndex].Size.Width > 24)
						{
							m_pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
						}
						m_pictureBox.Image = imageList.Images[iIndex];
						m_pictureBox.Visible = true;
						break;
					}
					iIndex++;
				}
			}
			// A null or empty LinkTip leaves the tooltip as the empty string set above.
			if (definition.LinkTip != null && definition.LinkTip.Length > 0)
			{
				m_toolTipText = definition.LinkTip;
			}
			m_showWhen = definition.Action.selectWhen;
			if (m_showWhen == null)
			{
				m_showWhen = string.Empty;
			}
			// Rebuilding the rules here also resets all earlier match results to true.
			SetRules(m_showWhen);
		}
		#endregion

		#region Events

		#region Click Events
		/// <summary>
		/// OnLinkClicked is invoked when a task guide link control is clicked.
		/// </summary>
		protected virtual void OnLinkClicked(EventArgs e)
		{
			// The event is raised only when it has subscribers.
			if (this.LinkClicked != null)
				LinkClicked(this, e);
		}

		/// <summary>
		/// A user has clicked on the picture part of a link.
		/// </summary>
		private void PictureBox_Click(object sender, System.EventArgs e)
		{
            OnLinkClicked(new EventArgs());
		}

		/// <summary>
		/// A user has clicked a link label.
		/// </summary>
		private void LinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Clicks on the label and on the picture raise the same event with empty arguments, so
			// handlers cannot tell which part was clicked.
			OnLinkClicked(new EventArgs());
		}
		#endregion

		/// <summary>
		/// LinkClicked is fired when a linklabel control has been clicked
		/// </summary>
		[Browsable(true)]
		[Description("Occurs when the local link control text is clicked.")]
		[Category("Property Changed")]
		public event System.EventHandler LinkClicked;

		#endregion

    }
}
