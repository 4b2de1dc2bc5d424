using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
    /// <summary>
    /// Displays version information about all DLLs and EXEs loaded into
    /// this application's process.
    /// </summary>
    public class ModuleVersionInfo : System.Windows.Forms.UserControl
    {
        #region Fields
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.ColumnHeader m_fileVersionColumnHeader;
        private System.Windows.Forms.ColumnHeader m_dateColumnHeader;
        private System.Windows.Forms.ColumnHeader m_assemblyVersionColumnHeader;
        private System.Windows.Forms.ListView m_modulesListView;
        private System.Windows.Forms.ColumnHeader m_moduleNameColumnHeader;

        private string m_modulePrefix;
        private ArrayList m_prefixItems;

        private int m_sortColumn;
        private ItemSorter m_itemSorter;
        private ContextMenu m_contextMenu;
        private MenuItem m_copyMenuItem;
        private SortOrder[] m_lastSortOrder;
        #endregion

        #region Construction, Initialization, and Cleanup
        /// <summary>
        /// Instantiate a new user control.
        /// </summary>
        public ModuleVersionInfo()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            m_modulePrefix = String.Empty;
            m_prefixItems = new ArrayList();
            m_itemSorter = new ItemSorter(this, m_modulesListView);
            m_modulesListView.ListViewItemSorter = m_itemSorter;

            m_lastSortOrder = new SortOrder[m_modulesListView.Columns.Count];
            // Column 0 starts as Ascending, so the first click on it sorts descending. The other
            // columns start at the enum default None, so their first click sorts ascending.
            m_lastSortOrder[0] = m_modulesListView.Sorting;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Initialize UI elements.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager rm = new ResourceManager(typeof(ModuleVersionInfo));
            this.m_modulesListView = new System.Windows.Forms.ListView();
            this.m_moduleNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_fileVersionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_assemblyVersionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_dateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            this.m_copyMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // m_modulesListView
            // 
            this.m_modulesListView.AccessibleDescription = ((string)(rm.GetObject("m_modulesListView.AccessibleDescription")));
            this.m_modulesListView.AccessibleName = ((string)(rm.GetObject("m_modulesListView.AccessibleName")));
            this.m_modulesListView.Alignment = ((System.Windows.Forms.ListViewAlignment)(rm.GetObject("m_modulesListView.Alignment")));
            this.m_modulesListView.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("m_modulesListView.Anchor")));
            this.m_modulesListView.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("m_modulesListView.BackgroundImage")));
            this.m_modulesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_moduleNameColumnHeader,
            this.m_fileVersionColumnHeader,
            this.m_assemblyVersionColumnHeader,
            this.m_dateColumnHeader});
            this.m_modulesListView.ContextMenu = this.m_contextMenu;
            this.m_modulesListView.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("m_modulesListView.Dock")));
            this.m_modulesListView.Enabled = ((bool)(rm.GetObject("m_modulesListView.Enabled")));
            this.m_modulesListView.Font = ((System.Drawing.Font)(rm.GetObject("m_modulesListView.Font")));
            this.m_modulesListView.FullRowSelect = true;
            this.m_modulesListView.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("m_modulesListView.ImeMode")));
            this.m_modulesListView.LabelWrap = ((bool)(rm.GetObject("m_modulesListView.LabelWrap")));
            this.m_modulesListView.Location = ((System.Drawing.Point)(rm.GetObject("m_modulesListView.Location")));
            this.m_modulesListView.Name = "m_modulesListView";
            this.m_modulesListView.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("m_modulesListView.RightToLeft")));
            this.m_modulesListView.Size = ((System.Drawing.Size)(rm.GetObject("m_modulesListView.Size")));
            this.m_modulesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_modulesListView.TabIndex = ((int)(rm.GetObject("m_modulesListView.TabIndex")));
            this.m_modulesListView.Text = rm.GetString("m_modulesListView.Text");
            this.m_modulesListView.View = System.Windows.Forms.View.Details;
            this.m_modulesListView.Visible = ((bool)(rm.GetObject("m_modulesListView.Visible")));
            this.m_modulesListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ModulesListViewKeyDownHandler);
            this.m_modulesListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ColumnClickHandler);
            // 
            // m_moduleNameColumnHeader
            // 
            this.m_moduleNameColumnHeader.Text = rm.GetString("m_moduleNameColumnHeader.Text");
            this.m_moduleNameColumnHeader.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(rm.GetObject("m_moduleNameColumnHeader.TextAlign")));
            this.m_moduleNameColumnHeader.Width = ((int)(rm.GetObject("m_moduleNameColumnHeader.Width")));
            // 
            // m_fileVersionColumnHeader
            // 
            this.m_fileVersionColumnHeader.Text = rm.GetString("m_fileVersionColumnHeader.Text");
            this.m_fileVersionColumnHeader.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(rm.GetObject("m_fileVersionColumnHeader.TextAlign")));
            this.m_fileVersionColumnHeader.Width = ((int)(rm.GetObject("m_fileVersionColumnHeader.Width")));
            // 
            // m_assemblyVersionColumnHeader
            // 
            this.m_assemblyVersionColumnHeader.Text = rm.GetString("m_assemblyVersionColumnHeader.Text");
            this.m_assemblyVersionColumnHeader.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(rm.GetObject("m_assemblyVersionColumnHeader.TextAlign")));
            this.m_assemblyVersionColumnHeader.Width = ((int)(rm.GetObject("m_assemblyVersionColumnHeader.Width")));
            // 
            // m_dateColumnHeader
            // 
            this.m_dateColumnHeader.Text = rm.GetString("m_dateColumnHeader.Text");
            this.m_dateColumnHeader.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(rm.GetObject("m_dateColumnHeader.TextAlign")));
            this.m_dateColumnHeader.Width = ((int)(rm.GetObject("m_dateColumnHeader.Width")));
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_copyMenuItem});
            this.m_contextMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("m_contextMenu.RightToLeft")));
            this.m_contextMenu.Popup += new System.EventHandler(this.ContextMenuPopupHandler);
            // 
            // m_copyMenuItem
            // 
            this.m_copyMenuItem.Enabled = ((bool)(rm.GetObject("m_copyMenuItem.Enabled")));
            this.m_copyMenuItem.Index = 0;
            this.m_copyMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(rm.GetObject("m_copyMenuItem.Shortcut")));
            this.m_copyMenuItem.ShowShortcut = ((bool)(rm.GetObject("m_copyMenuItem.ShowShortcut")));
            this.m_copyMenuItem.Text = rm.GetString("m_copyMenuItem.Text");
            this.m_copyMenuItem.Visible = ((bool)(rm.GetObject("m_copyMenuItem.Visible")));
            this.m_copyMenuItem.Click += new System.EventHandler(this.CopyMenuItemClickHandler);
            // 
            // ModuleVersionInfo
            // 
            this.AccessibleDescription = ((string)(rm.GetObject("$this.AccessibleDescription")));
            this.AccessibleName = ((string)(rm.GetObject("$this.AccessibleName")));
            this.Anchor = ((System.Windows.Forms.AnchorStyles)(rm.GetObject("$this.Anchor")));
            this.AutoScroll = ((bool)(rm.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(rm.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(rm.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(rm.GetObject("$this.BackgroundImage")));
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.m_modulesListView});
            this.Dock = ((System.Windows.Forms.DockStyle)(rm.GetObject("$this.Dock")));
            this.Enabled = ((bool)(rm.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(rm.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(rm.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(rm.GetObject("$this.Location")));
            this.Name = "ModuleVersionInfo";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(rm.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(rm.GetObject("$this.Size")));
            this.TabIndex = ((int)(rm.GetObject("$this.TabIndex")));
            this.Visible = ((bool)(rm.GetObject("$this.Visible")));
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties

        /// <summary>
        /// Primary sort.  Modules starting with this string are displayed at
        /// the top of the list regardless of the secondary sort order.  Note
        /// that setting this value will disable automatic sorting of the list.
        /// </summary>
        [Category("Behavior")]
        [Description("Modules starting with this string are displayed at top of list.  NOTE: Setting this value will disable automatic sorting of the list.")]
        [DefaultValue("")]
        public string ModulePrefix
        {
            get {return m_modulePrefix;}
            set
            {
                // Turning off automatic sorting keeps the list from reordering and breaking up the
                // block of prefix matches that OnLoad moves to the top. The column click handler
                // puts the sorter back if it has been cleared.
                if ((value != null) && (value != String.Empty))
                    m_modulesListView.Sorting = SortOrder.None;
                else
                    m_modulesListView.Sorting = SortOrder.Ascending;

                // Null is stored as empty so that OnLoad's ToLower and the sorter's comparisons
                // never see null.
                m_modulePrefix = value != null ? value : String.Empty;
            }
        }

        /// <summary>
        /// This is the 0-based index of the column containing data used for
        /// sorting.  If an invalid column is selected, an exception will be
        /// thrown.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SortColumn
        {
            get {return m_sortColumn;}
            set
            {
                // The range is 0 to 3, matching the four columns.
                if ((value < 0) || (value >= m_modulesListView.Columns.Count))
                    throw new ArgumentOutOfRangeException("SortColumn");
                m_sortColumn = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Allows the programmer to set the initial sort order for a column
        /// other than the first column.
        /// </summary>
        /// <param name="column">
        /// 0-based index of the column to be changed.  If the column is out of
        /// range an exception is thrown.
        /// </param>
        /// <param name="sortOrder">
        /// One of the values defined in the <c>SortOrder</c> enum.
        /// </param>
        public void SetColumnSortOrder(int column, SortOrder sortOrder)
        {
            if ((column < 0) || (column >= m_modulesListView.Columns.Count))
                throw new ArgumentOutOfRangeException("column");

            // This is stored as the last order used, and the next click flips it. Setting
            // Ascending here makes the first click on that column sort descending.
            m_lastSortOrder[column] = sortOrder;
        }

        #region Event Handlers
        /// <summary>
        /// This is where all the module data is accumulated from the
        /// <c>System.Diagnostics.Process</c> class and the file system.
        /// </summary>
        /// <param name="e">Event arguments, passed on to the Load event.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Short circuit if we're in designer mode
            if ((Site != null) && Site.DesignMode)
                return;

            try
            {
                UseWaitCursor = true;
                // The prefix match ignores case; both sides are lowered with the current culture.
                string modulePrefixLower = m_modulePrefix.ToLower();

                // Build an assembly name hashtable to pair possible assemblies
                // with the modules they're associated with.
                Hashtable assemblyNameTable =
                    new Hashtable(Process.GetCurrentProcess().Modules.Count);

                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (Module m in a.GetModules(true))
                    {
                        // Only the first assembly to report a given file is kept, because
                        // Hashtable.Add throws on a duplicate key.
                        if (!assemblyNameTable.Contains(m.FullyQualifiedName))
                            assemblyNameTable.Add(m.FullyQualifiedName,
                                                  a.GetName().Version.ToString());
                    }                    
                }

                // Process the native modules and get their version information.
                foreach (ProcessModule m in Process.GetCurrentProcess().Modules)
                {
                    ListViewItem i = new ListViewItem();
                    i.Text = m.ModuleName;

                    FileVersionInfo v = m.FileVersionInfo;
                    // The version is built from its numeric parts, so every row uses the same
                    // four-part dotted format.
                    string fileVersion = String.Format(@"{0}.{1}.{2}.{3}",
                                                       v.FileMajorPart,
                                                       v.FileMinorPart,
                                                       v.FileBuildPart,
                                                       v.FilePrivatePart);
                    i.SubItems.Add(fileVersion);

                    // Add the assembly version if there is one.
                    if (assemblyNameTable.Contains(m.FileName))
                    {
                        string assemblyVersion = 
                            (string)assemblyNameTable[m.FileName];
                        i.SubItems.Add(assemblyVersion);
                    }
                    // Add a placeholder if there's no assembly version.
                    else
                        i.SubItems.Add("");

                    // Get file write date
                    DateTime date = 
                        System.IO.File.GetLastWriteTime(m.FileName);
                    string formattedDateTime =
                        date.ToString(@"yyyy-MM-dd  HH:mm:ss tt");
                    i.SubItems.Add(formattedDateTime);

                    // Add the item to the ListView.
                    m_modulesListView.Items.Add(i);

                    // Add to the primary sort collection if it matches.
                    string moduleNameLower = m.ModuleName.ToLower();
                    if ((modulePrefixLower != String.Empty) &&
                        (moduleNameLower.StartsWith(modulePrefixLower)))
                    {
                        m_prefixItems.Add(i);
                    }
                }

                // Do the primary sort on all items which match the prefix.
                // This is not done in the ListViewItemSorter because it has
                // to work regardless of what column is selected.
                for (int j = m_prefixItems.Count; j > 0; j--)
                {
                    ListViewItem i = (ListViewItem)m_prefixItems[j - 1];
                    m_modulesListView.Items.Remove(i);
                    m_modulesListView.Items.Insert(0, i);
                }
            }
            finally
            {
                // This restores the cursor even if reading a module or file date throws.
                UseWaitCursor = false;
            }            
        }

        /// <summary>
        /// This delegate function implements a simple sort order toggle.
        /// </summary>
        /// <param name="sender">Unused.  The object that triggered the event.
        /// </param>
        /// <param name="e">
        /// An object of type <c>ColumnClickEventArgs</c> whose <c>.Column</c>
        /// property is the 0-based index of the column to be sorted.
        /// </param>
        private void ColumnClickHandler(object sender, ColumnClickEventArgs e)
        {
            // Store the new sort column.
            m_sortColumn = e.Column;

            // If this is the first sort, then install the sorter.
            if (m_modulesListView.ListViewItemSorter == null)
                m_modulesListView.ListViewItemSorter = m_itemSorter;

            // Check if we're just switching columns or the sort order
            if ((m_lastSortOrder[m_sortColumn] == SortOrder.None) ||
                (m_lastSortOrder[m_sortColumn] != SortOrder.Ascending))
            {
                m_lastSortOrder[m_sortColumn] = SortOrder.Ascending;
            }
            else
                m_lastSortOrder[m_sortColumn] = SortOrder.Descending;

            // Sort the list.
            m_modulesListView.Sort();
        }

        /// <summary>
        /// Event handler for context menu on popup.
        /// </summary>
        /// <param name="sender">Unused reference to the object hosting the popup event.</param>
        /// <param name="e">Event-specific arguments.</param>
        private void ContextMenuPopupHandler(object sender, EventArgs e)
        {
            // Enable the Copy menu item only if there are selected items in the ListView.
            if (m_modulesListView.SelectedItems.Count > 0)
                m_copyMenuItem.Enabled = true;
            else
                m_copyMenuItem.Enabled = false;
        }

        /// <summary>
        /// Event handler for copy context menu item.
        /// </summary>
        /// <param name="sender">Unused reference to the object hosting the event.</param>
        /// <param name="e">Event-specific arguments.</param>
        private void CopyMenuItemClickHandler(object sender, EventArgs e)
        {
            CopySelectedItemsToClipboard();
        }
        /// <summary>
        /// Event handler for the ListView.  This handler handles
        /// the A key and C key events (with control modifier) to select
        /// all items in the list control and to copy the selected
        /// items to the clipboard.
        /// </summary>
        /// <param name="sender">
        /// The list control generating the events
        /// </param>
        /// <param name="e">
        /// Event-specific arguments
        /// </param>
        private void ModulesListViewKeyDownHandler(object sender, KeyEventArgs e)
        {
            // Handle control-A
            if (e.Control && e.KeyCode == Keys.A)
            {
                // Each item is selected one at a time, so a selection event is raised for every
                // row.
                foreach (ListViewItem item in m_modulesListView.Items)
                    item.Selected = true;
            }
            // Handle control-C
            else if (e.Control && e.KeyCode == Keys.C)
            {
                CopySelectedItemsToClipboard();
            }
        }

        /// <summary>
        /// Copy the selected ListView items to the clipboard as a
        /// plain text table.
        /// </summary>
        private void CopySelectedItemsToClipboard()
        {
            // With nothing selected, the clipboard is left untouched.
            if (m_modulesListView.SelectedItems.Count <= 0)
                return;

            // Build a string of selected items and headers.
            StringBuilder builder = new StringBuilder();
            string moduleNameHdr = ResMgr.ClipboardCopy_ModuleNameHdr;
            string fileVersionHdr = ResMgr.ClipboardCopy_FileVersionHdr;
            string assemblyVersionHdr = ResMgr.ClipboardCopy_AssemblyVersionHdr;
            string dateHdr = ResMgr.ClipboardCopy_DateHdr;
            // Columns are left-aligned at widths 60, 20, 20 and 25. Longer values are not cut off;
            // they push the later columns to the right.
            builder.AppendFormat(@"{0,-60} {1,-20} {2,-20} {3,-25}" + "\r\n", 
                                 moduleNameHdr, fileVersionHdr, assemblyVersionHdr, dateHdr);

            foreach (ListViewItem item in m_modulesListView.SelectedItems)
            {
                ListViewItem.ListViewSubItemCollection subItems = item.SubItems;
                // Each of the first three fields gets a trailing comma, so rows can also be split
                // on commas. The header row has no commas.
                string moduleName = subItems[0].Text + @",";
                string fileVersion = subItems[1].Text + @",";
                string assemblyVersion = subItems[2].Text + @",";
                string dateStamp = subItems[3].Text;
                builder.AppendFormat(@"{0,-60} {1,-20} {2,-20} {3,-25}" + "\r\n",
                                     moduleName, fileVersion, assemblyVersion, dateStamp);
            }

            // Copy the data to the clipboard as plain text.
            string output = builder.ToString();
            try
            {
                // Passing true keeps the text on the clipboard after this process exits.
                Clipboard.SetDataObject(output, true);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                // This will happen normally if another process is using the clipboard.
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #endregion

        #region Utility Classes
        private class ItemSorter: System.Collections.IComparer
        {
            #region Fields
            /// <summary>
            /// The sorter reads the parent's fields at each comparison, so a new SortColumn or
            /// prefix takes effect on the next Sort call.
            /// </summary>
            ModuleVersionInfo m_parent;
            System.Windows.Forms.ListView m_listView;
            #endregion

            #region Construction and Initalization
            public ItemSorter(ModuleVersionInfo parent,
                              System.Windows.Forms.ListView listView)
            {
                m_parent = parent;
                m_listView = listView;
            }
            #endregion

            #region Comparison
            public int Compare (Object x, Object y)
            {
                ListViewItem xItem = x as ListViewItem;
                ListViewItem yItem = y as ListViewItem;

                // Handle unexpected data types
                if (xItem == null)
                    throw new ArgumentException(
                        ResMgr.ItemSorterEx_WrongType, "x");

                if (yItem == null)
                    throw new ArgumentException(
                        ResMgr.ItemSorterEx_WrongType, "y");

                // The sort column must be within the item's subitems; the SortColumn setter's
                // range check protects this.
                int col = m_parent.m_sortColumn;
                IComparable valueX = xItem.SubItems[col].Text;
                IComparable valueY = yItem.SubItems[col].Text;

                // If this is the first column, handle the prefix primary sort.  The primary
                // sort for this case are the list items which match the prefix.
                if ((col == 0) && (m_parent.m_modulePrefix != String.Empty))
                {
                    string prefix = m_parent.m_modulePrefix.ToLower();

                    if (xItem.SubItems[0].Text.ToLower().StartsWith(prefix) &&
                        !yItem.SubItems[0].Text.ToLower().StartsWith(prefix))
                    {
                        return -1;
                    }
                    else if (yItem.SubItems[0].Text.ToLower().StartsWith(prefix) &&
                        !xItem.SubItems[0].Text.ToLower().StartsWith(prefix))
                    {
                        return 1;
                    }
                }

                // Compare the column if we've not matched the primary sort
                if (m_parent.m_lastSortOrder[col] == SortOrder.Ascending)
                    return valueX.CompareTo(valueY);
                else
                    return valueY.CompareTo(valueX);
            }
            #endregion
        }
        #endregion
    }
}
