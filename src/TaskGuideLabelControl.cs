/*
 * Provides a transparent label whose text can never be null. It can report how tall it must be to
 * show its text wrapped at its current width. A definition object fills in the text through
 * Define, which can also be called again on an existing label. The Graphics used for measuring is
 * created on the first read of RecommendedHeight, kept for later reads, and released in Dispose.
 */
namespace Agilent.TMFramework.InternalUtils.WinForms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// UI Element that is used to hold text.  Meant to be used on a TaskGuide object.
    /// </summary>
    internal class TaskGuideLabelControl : System.Windows.Forms.Label
    {
        /// <summary>
        /// Stores a Graphics object that can be used to perform measurements.
        /// </summary>
        Graphics m_graphics = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        internal TaskGuideLabelControl()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();

            // This constructor keeps the "Example Label" placeholder set by InitializeComponent.
            this.BackColor = Color.Transparent;
        }

        internal TaskGuideLabelControl(LabelType definition)
        {
            InitializeComponent();
            // Define runs after InitializeComponent, so its text replaces the placeholder.
            Define(definition);
        }

        internal void Define(LabelType definition)
        {
            this.BackColor = Color.Transparent;

            // Clearing first means a definition with null LabelText leaves an empty label rather
            // than the placeholder or earlier text; assigning null directly would throw in the
            // Text setter.
            Text = string.Empty;

            if (definition.LabelText != null)
            {
                Text = definition.LabelText;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Releases the Graphics cached by RecommendedHeight.
                if (m_graphics != null)
                {
                    m_graphics.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Text = "Example Label";
        }

        #region Properties

        [Category("Appearance"), Browsable(true), Description("The text value displayed as the label"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Define relies on this by checking LabelText for null before assigning it.
                if (value == null)
                {
                    throw new ArgumentNullException("Text");
                }

                base.Text = value;
            }
        }

        /// <summary>
        /// DefaultValue only tells the designer which font counts as default for serialization and
        /// reset; it does not set the font, which still comes from base.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Font), "Tahoma, 8.25pt"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true), Description("Selects the font of the text displayed in the label")]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RecommendedHeight
        {
            get
            {
                // Created before the width check, so even a read at zero width creates and caches
                // it.
                if (m_graphics == null)
                {
                    m_graphics = CreateGraphics();
                }

                if (Width <= 0)
                {
                    return 0;
                }

                // The layout box is the control's width by 10000 pixels, so text wraps at the
                // current width and the height is measured within 10000. ToSize truncates the
                // fractional height, so 31.7 becomes 31.
                int maxSize = 10000;
                int height = m_graphics.MeasureString(Text, this.Font, new Size(this.Width, maxSize)).ToSize().Height;

                // When the measurement yields zero, the label's current Height is returned instead
                // of 0.
                if (height == 0)
                {
                    height = Height;
                }

                return height;
            }
        }

        #endregion // Properties
    }
}
