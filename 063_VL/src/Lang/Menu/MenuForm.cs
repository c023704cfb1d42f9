/*
 * A borderless popup form that shows an IMenuEntry tree as a vertical MenuStrip. Assigning Root
 * rebuilds the strip: top-level entries become items, nested entries become drop-down items
 * through the recursive CreateMenuItem, and separator entries become ToolStripSeparators. Each
 * item carries its entry in Tag, which HandleMenuItemClick and the enabled-state checks read back.
 * After a click the host is asked to hide the form through OnHideMenu, and UpdateEnabledStates can
 * be called at any time to reapply the entries' Enabled flags.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


namespace VL.Lang.Menu
{
	public partial class MenuForm : Form
	{
	    private IMenuEntry FRoot;
	    public bool ShowHeader = false;
	    public Action OnHideMenu;
	    
	    /// <summary>
	    /// Write-only, and each assignment rebuilds the strip at once, so ShowHeader must be set
	    /// beforehand for the header to appear.
	    /// </summary>
	    public IMenuEntry Root
	    {
	        set
	        {
	            FRoot = value;
	            UpdateMenu();
	        }
	    }
	    
	    public MenuStrip Strip
	    {
	        get { return FMenuStrip; }
	    }
	    
	    public bool HeaderOnTop
	    {
	        set
	        {
	            if (value)
	            {
	                FLabel.Dock = System.Windows.Forms.DockStyle.Top;
	            }
	            else
	            {
	                FLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
	            }
	        }
	    }
	    
		public MenuForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Requires Root to have been assigned, since it reads FRoot's Name and Entries.
		/// </summary>
		void UpdateMenu()
		{
		    FLabel.Text = FRoot.Name;
		    FMenuStrip.Items.Clear();
		    foreach(var entry in FRoot.Entries)
		    {
		    	var separator = entry as MenuSeparator;
		    	if (separator != null)
		    	{
		    		var ms = new ToolStripSeparator();
		    		this.FMenuStrip.Items.Add(ms);
		    		continue;
		    	}
		        ToolStripMenuItem item = CreateMenuItem(entry);
		        item.TextAlign = ContentAlignment.MiddleLeft;
		        item.Tag = entry;
		        item.ShortcutKeys = entry.ShortcutKeys.ToNative();
		        item.Click += HandleMenuItemClick;
		        item.MouseEnter += HandleMenuItemEnter;
		        
		        // Entries with a null Checked state become plain items. Otherwise the item toggles
		        // itself on click, and HandleMenuItemClick copies the new state back to the entry.
		        if (entry.Checked.HasValue)
		        {
		        	item.Checked = entry.Checked.Value;
		        	item.CheckOnClick = true;
		        	item.CheckState = entry.Checked.Value ? CheckState.Checked : CheckState.Unchecked;		        	
		        }
		        
		        CheckEnabledStateOfMenuItem(item);
		        this.FMenuStrip.Items.Add(item);
		    }
		    //set size of menu
		    int numItems = FMenuStrip.Items.Count;
		    // Height with two or more items is the strip height plus one item's height, with one
		    // item it is that item's height, and with none it is zero. A shown header adds its
		    // label height.
		    if (numItems > 1)
		        this.Height = FMenuStrip.Height + FMenuStrip.Items[0].Height;
		    else if (numItems > 0)
		        this.Height = FMenuStrip.Items[0].Height;
		    else
		    	this.Height = 0;
		    
		    FLabel.Visible = ShowHeader;
		    if (ShowHeader)
		    {
		    	this.Height += FLabel.Height;
		    }
		    
		    //right edge of the menu strip has 1px padding separating it from the menu form's right edge on Windows
		    this.Width = FMenuStrip.Width + FMenuStrip.Padding.Horizontal;
		}
		
		/// <summary>
		/// Opens submenus on hover instead of waiting for a click; only top-level items are given
		/// this handler.
		/// </summary>
		void HandleMenuItemEnter(object sender, EventArgs e)
		{
			if ((sender as ToolStripMenuItem).HasDropDownItems)
				(sender as ToolStripMenuItem).ShowDropDown();
		}
		
        /// <summary>
        /// Recurses through menuEntry.Entries, so the drop-down tree is as deep as the entry tree.
        /// Sub-items get Tag, shortcuts, click and check handling, but no hover handler or text
        /// alignment.
        /// </summary>
        ToolStripMenuItem CreateMenuItem(IMenuEntry menuEntry)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(menuEntry.Name);
            ((ToolStripDropDownMenu)item.DropDown).ShowImageMargin = false;
            
            foreach(var entry in menuEntry.Entries)
            {
            	var separator = entry as MenuSeparator;
            	if (separator != null)
            	{
            		var ms = new ToolStripSeparator();
            		item.DropDownItems.Add(ms);
            		continue;
            	}
            	
                var subItem = CreateMenuItem(entry);
                subItem.Tag = entry;
                subItem.ShortcutKeys = entry.ShortcutKeys.ToNative();
                subItem.Click += HandleMenuItemClick;
		        
		        if (entry.Checked.HasValue)
		        {
		        	subItem.Checked = entry.Checked.Value;
		        	subItem.CheckOnClick = true;
		        	subItem.CheckState = entry.Checked.Value ? CheckState.Checked : CheckState.Unchecked;
		        }
		        
                item.DropDownItems.Add(subItem);
            }
            return item;
        }
		
        void HandleMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            IMenuEntry entry = item.Tag as IMenuEntry;
            // Disabled entries ignore the click. Checked is copied before Click so that the entry
            // already sees the toggled state that CheckOnClick applied.
            if (entry.Enabled)
            {
            	if (entry.Checked.HasValue)
            		entry.Checked = item.Checked;
            	entry.Click();
            	
            	if (this.Visible)
            	{
	            	//auto-hide
	            	OnHideMenu();
            	}
            }
        }
		
        #region At Runtime Disabbility of Menu Items
        
        /// <summary>
        /// Skips separators; nested items are handled by the recursion in
        /// CheckEnabledStateOfMenuItem.
        /// </summary>
        public void UpdateEnabledStates()
        {
        	foreach (var ddi in FMenuStrip.Items)
        	{
        		if (ddi is ToolStripMenuItem) {
        			CheckEnabledStateOfMenuItem(ddi as ToolStripMenuItem);
        		}
        	}
        }
        
        static void CheckEnabledStateOfMenuItem(ToolStripMenuItem menuItem)
        {
            var entry = menuItem.Tag as IMenuEntry;
            // Items without an IMenuEntry tag keep their current Enabled value.
            if (entry != null)
            	menuItem.Enabled = entry.Enabled;
            
        	if (menuItem.HasDropDownItems)
        	{
        		foreach (var sub in menuItem.DropDownItems.OfType<ToolStripMenuItem>())
        			CheckEnabledStateOfMenuItem(sub);
        	}
        }
        
        #endregion
		
		void MenuFormVisibleChanged(object sender, EventArgs e)
		{
		    // Width is recomputed whenever visibility changes, using the same calculation as the
		    // end of UpdateMenu.
		    this.Width = FMenuStrip.Width + FMenuStrip.Padding.Horizontal;
		}
	}
}
