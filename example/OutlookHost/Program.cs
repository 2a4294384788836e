// The example: Outlook's part. "/register DLL" and "/unregister DLL" call the add-in's registration
// methods as an installer would. Given a folder of .eml files (its subfolders become mail folders),
// it builds the stand-in Outlook with those messages in the Inbox, loads each registered add-in and
// shows an explorer window with the add-in's command bars and ribbon tab.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Win32;

static class Program
{
	static readonly Outlook._Application app = new Outlook._Application();
	/// <summary>
	/// Modules in the order they were connected; AddBars walks this list, so it has to be filled
	/// before ExplorerWindow or ShowInspector builds any bars.
	/// </summary>
	static readonly System.Collections.Generic.List<ADXAddinModule> addins = new System.Collections.Generic.List<ADXAddinModule>();
	/// <summary>
	/// A no-op until ExplorerWindow replaces it, so the Clicked calls made around OnConnection,
	/// before any list exists, have nothing to refresh.
	/// </summary>
	static Action refresh = () => { };

	[STAThread]
	static void Main( string[] args)
	{
		// "/register DLL" invokes every public or non-public static method of every type that
		// carries ComRegisterFunctionAttribute ("/unregister" looks for
		// ComUnregisterFunctionAttribute), passing the type, as regasm would; nothing else runs.
		if ( args[0] == "/register" || args[0] == "/unregister")
		{
			Type attribute = args[0] == "/register" ? typeof( ComRegisterFunctionAttribute) : typeof( ComUnregisterFunctionAttribute);
			// The full path gives LoadAddin a real folder to look for the DLL's dependencies in;
			// with a bare file name that folder would be empty.
			foreach ( Type t in LoadAddin( Path.GetFullPath( args[1])).GetTypes())
				foreach ( MethodInfo m in t.GetMethods( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
					if ( m.IsDefined( attribute, false))
						m.Invoke( null, new object[] { t });
			return;
		}

		// The optional second argument is the Outlook version the add-ins see; OnConnection keeps
		// the part before the first dot, so "12.0" gives HostMajorVersion 12 and AddBars then
		// shows every bar. It must be set before the add-ins connect further down.
		if ( args.Length > 1)
			app.Version = args[1];
		// Top-level .eml files go to the Inbox; each subfolder becomes a folder of that name in
		// the mailbox store, filled only from the files directly inside it.
		Load( args[0], app.Session.GetDefaultFolder( Outlook.OlDefaultFolders.olFolderInbox));
		foreach ( string dir in Directory.GetDirectories( args[0]))
			Load( dir, app.Session.Folders[0].Folders.Add( Path.GetFileName( dir)));

		// Current user first, then local machine; a hive without the Addins key gives an empty
		// name list.
		foreach ( RegistryKey hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
			using ( RegistryKey keys = hive.OpenSubKey( "Software\\Microsoft\\Office\\Outlook\\Addins"))
				foreach ( string name in keys == null ? new string[0] : keys.GetSubKeyNames())
					using ( RegistryKey key = keys.OpenSubKey( name))
						if ( ( int ) key.GetValue( "LoadBehavior", 0) == 3 && key.GetValue( "Assembly") != null)
						{
							ADXAddinModule module = ( ADXAddinModule ) LoadAddin( ( string ) key.GetValue( "Assembly")).CreateInstance( ( string ) key.GetValue( "Class"));
							// Connecting goes through Clicked, so an add-in that throws while
							// starting shows a message box and is still added to addins.
							Clicked( () => module.OnConnection( app));
							addins.Add( module);
						}

		// Subscribed before the window runs, so every Display of a mail opens ShowInspector.
		app.NewInspector += ShowInspector;
		Application.Run( ExplorerWindow());
	}

	// Loads an add-in's assembly; what it needs is found in its own folder, as Office finds it.
	static Assembly LoadAddin( string path)
	{
		AppDomain.CurrentDomain.AssemblyResolve += ( s, e) =>
		{
			string dependency = Path.Combine( Path.GetDirectoryName( path), new AssemblyName( e.Name).Name + ".dll");
			return File.Exists( dependency) ? Assembly.LoadFrom( dependency) : null;
		};
		return Assembly.LoadFrom( path);
	}

	static void Load( string dir, Outlook.MAPIFolder folder)
	{
		// Only files directly in dir; each becomes a received mail (Sent true) and is moved into
		// folder's Items.
		foreach ( string file in Directory.GetFiles( dir, "*.eml"))
			new Outlook._MailItem( app, File.ReadAllText( file)).Move( folder);
	}

	static Form ExplorerWindow()
	{
		Form form = new Form { Text = "Outlook - Explorer", Size = new Size( 800, 500) };
		TreeView tree = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
		ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
		list.Columns.Add( "Subject", 360);
		list.Columns.Add( "To", 200);
		// The explorer's Selection is what the add-ins read; the list keeps it in step with the
		// selected rows.
		Outlook.Selection selection = app.ActiveExplorer().Selection;

		// Rebuilds the list from the folder tagged on the selected node and first empties
		// Selection, because the old rows are gone.
		refresh = () =>
		{
			selection.Clear();
			list.Items.Clear();
			foreach ( Outlook._MailItem item in (( Outlook.MAPIFolder ) tree.SelectedNode.Tag).Items.ToArray())
				list.Items.Add( new ListViewItem( new[] { item.Subject, item.To }) { Tag = item });
		};
		// Selecting a folder reloads the list, and Clicked calls refresh after every add-in click,
		// so messages that were moved or deleted drop out.
		tree.AfterSelect += ( s, e) => refresh();
		list.SelectedIndexChanged += ( s, e) =>
		{
			selection.Clear();
			foreach ( ListViewItem row in list.SelectedItems)
				selection.Add( row.Tag);
		};
		// Display raises NewInspector, which reaches ShowInspector and opens the message window.
		list.ItemActivate += ( s, e) => (( Outlook._MailItem ) list.SelectedItems[0].Tag).Display( false);

		AddNodes( tree.Nodes, app.Session.Folders);
		tree.ExpandAll();
		// Nodes[0] is the one store, "Mailbox", and its first child is the Inbox, because
		// NameSpace adds the Inbox first; selecting it fires AfterSelect and fills the list.
		tree.SelectedNode = tree.Nodes[0].Nodes[0];
		// WinForms docks controls from the last one added to the first: the tree takes the left
		// edge first and the list fills what remains, so the Fill control is added first.
		form.Controls.Add( list);
		form.Controls.Add( tree);
		// The returned show action runs once here, so the explorer bars keep the visibility their
		// add-ins gave them at connection.
		AddBars( form, app.ActiveExplorer(), typeof( ADXOlExplorerCommandBar))();
		return form;
	}

	static void AddNodes( TreeNodeCollection nodes, Outlook.Folders folders)
	{
		// The first loop builds the child nodes recursively. The second tags each node with the
		// folder of that name, so two sibling folders with the same name both get the first one.
		foreach ( Outlook.MAPIFolder folder in folders)
			AddNodes( nodes.Add( folder.Name).Nodes, folder.Folders);
		foreach ( TreeNode node in nodes)
			node.Tag = folders[node.Text];
	}

	static void ShowInspector( Outlook.Inspector inspector)
	{
		Outlook._MailItem item = ( Outlook._MailItem ) inspector.CurrentItem;
		Form form = new Form { Text = item.Subject + " - Message", Size = new Size( 640, 420) };
		form.Controls.Add( new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both,
			Text = "To: " + item.To + "\r\nSubject: " + item.Subject + "\r\nAttachments: " + string.Join( ", ", item.Attachments.Keys) + "\r\n\r\n" + item.Body });
		// The add-ins' InspectorActivate handlers were subscribed during OnConnection, before this
		// one, so they set bar.Visible before showBars reads it; the handler only reacts to this
		// window's inspector.
		Action showBars = AddBars( form, inspector, typeof( ADXOlInspectorCommandBar));
		app.InspectorActivate += i => { if ( i == inspector) showBars(); };
		form.Activated += ( s, e) => app.Activate( inspector);
		form.FormClosed += ( s, e) => app.Close( inspector);
		form.Show();
	}

	// Adds the add-ins' command bars of barType and ribbon tabs to form, clicked in window; answers
	// what shows or hides the bars as the add-ins set them.
	static Action AddBars( Form form, object window, Type barType)
	{
		// Starts as a no-op, so a window with no matching bars still gets an action it can call.
		Action showBars = () => { };
		TabControl ribbon = new TabControl { Dock = DockStyle.Top, Height = 60 };
		foreach ( ADXAddinModule module in addins)
			foreach ( object component in module.GetContainer().Components)
			{
				ADXCommandBar bar = component as ADXCommandBar;
				if ( bar != null && barType.IsInstanceOfType( bar) && ( module.HostMajorVersion < 14 || bar.UseForRibbon))
				{
					ToolStrip strip = new ToolStrip();
					foreach ( ADXCommandBarControl control in bar.Controls)
						strip.Items.Add( BarItem( control));
					form.Controls.Add( strip);
					// bar is read each time showBars runs, not when the strip is built; the strip
					// shows only while the bar is both Visible and Enabled.
					showBars += () => strip.Visible = bar.Visible && bar.Enabled;
				}
				ADXRibbonTab tab = component as ADXRibbonTab;
				// Ribbon tabs are added whatever the host version, each as one tab page holding
				// one strip.
				if ( tab != null)
				{
					ToolStrip strip = new ToolStrip();
					AddRibbonItems( strip.Items, tab.Controls, window);
					TabPage page = new TabPage( tab.Caption);
					page.Controls.Add( strip);
					ribbon.TabPages.Add( page);
				}
			}
		// Added after the strips, so it is docked first and sits topmost.
		form.Controls.Add( ribbon);
		return showBars;
	}

	static ToolStripItem BarItem( ADXCommandBarControl control)
	{
		ADXCommandBarPopup popup = control as ADXCommandBarPopup;
		if ( popup != null)
		{
			ToolStripDropDownButton dropDown = new ToolStripDropDownButton( popup.Caption);
			foreach ( ADXCommandBarControl item in popup.Controls)
				dropDown.DropDownItems.Add( BarItem( item));
			return dropDown;
		}
		// Any control that is not a popup is cast to a button, so a control of another kind throws
		// InvalidCastException.
		ADXCommandBarButton button = ( ADXCommandBarButton ) control;
		return new ToolStripMenuItem( button.Caption, ImageOf( button.ImageList, button.Image), ( s, e) => Clicked( button.Execute)) { ToolTipText = button.TooltipText };
	}

	static void AddRibbonItems( ToolStripItemCollection items, System.Collections.Generic.List<ADXRibbonControl> controls, object window)
	{
		foreach ( ADXRibbonControl control in controls)
		{
			// Groups and menus add no item of their own: their children go into the same
			// collection, and only a group is preceded by a "Caption:" label.
			if ( control is ADXRibbonGroup || control is ADXRibbonMenu)
			{
				if ( control is ADXRibbonGroup)
					items.Add( new ToolStripLabel( control.Caption + ":"));
				AddRibbonItems( items, control.Controls, window);
				continue;
			}
			// Each iteration has its own control, so each click runs its own control; Execute
			// hands it window, the explorer or the inspector the add-in reads as Context.
			EventHandler click = ( s, e) => Clicked( () => control.Execute( window));
			ToolStripDropDownItem item;
			// Only the button part of a split button runs the click; any other control becomes a
			// menu item, and the children of either become its drop-down items.
			if ( control is ADXRibbonSplitButton)
				( ( ToolStripSplitButton ) ( item = new ToolStripSplitButton( control.Caption, ImageOf( control.ImageList, control.Image)))).ButtonClick += click;
			else
				item = new ToolStripMenuItem( control.Caption, ImageOf( control.ImageList, control.Image), click);
			AddRibbonItems( item.DropDownItems, control.Controls, window);
			items.Add( item);
		}
	}

	static Image ImageOf( ImageList list, int index)
	{
		// Image defaults to -1, so a control without a list or without an index gets no picture.
		return list != null && index >= 0 ? list.Images[index] : null;
	}

	// As Outlook does, the host outlives an add-in's exception and shows it.
	static void Clicked( Action click)
	{
		try
		{
			click();
		}
		catch ( Exception e)
		{
			MessageBox.Show( e.Message, "Add-in error");
		}
		// Runs whether the click threw or not, so the list shows what the add-in moved or deleted
		// even after an error.
		refresh();
	}
}
