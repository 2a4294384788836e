// Stand-in for Add-in Express (namespaces AddinExpress.MSO and AddinExpress.Outlook) and for Office's
// add-in interface (Extensibility.IDTExtensibility2): only what PelroVo and the example host call.
// There is no COM here: ADXRegister writes the assembly and class beside the add-in key, and the host
// creates the module from them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Extensibility
{
	public interface IDTExtensibility2
	{
		/// <summary>
		/// Office's IDTExtensibility2.OnConnection takes four arguments (application, connect mode,
		/// add-in instance, custom array), and the interface also has OnDisconnection,
		/// OnAddInsUpdate, OnStartupComplete and OnBeginShutdown; this stub keeps one method with
		/// only the application.
		/// </summary>
		void OnConnection( object application);
	}
}

namespace AddinExpress.Outlook
{
	// Outlook's object model warnings: the stand-in Outlook has none to turn off, but the switch is
	// kept as Outlook keeps it, once for the whole process.
	public class SecurityManager
	{
		static bool disabled;

		public bool DisableOOMWarnings { get { return disabled; } set { disabled = value; } }
	}
}

namespace AddinExpress.MSO
{
	public delegate void ADXEvents_EventHandler( object sender, EventArgs e);
	public delegate void ADXClick_EventHandler( object sender);
	public delegate void ADXOlInspector_EventHandler( object sender, object inspector, string folderName);
	public delegate void ADXRibbonOnAction_EventHandler( object sender, IRibbonControl control, bool pressed);
	public enum ADXOfficeHostApp { ohaOutlook }
	public enum ADXMsoButtonStyle { adxMsoButtonIcon }
	public enum ADXRibbons : long { }

	public interface IRibbonControl
	{
		object Context { get; }
	}

	public class ADXAddinModule : Component, Extensibility.IDTExtensibility2
	{
		public object HostApplication;
		public int HostMajorVersion;
		public string AddinName;
		public bool RegisterForAllUsers;
		public ADXOfficeHostApp SupportedApps;
		public event ADXEvents_EventHandler AddinInitialize;

		public virtual IContainer GetContainer() { return null; }

		public virtual void UninstallControls() { }

		public void OnConnection( object application)
		{
			global::Outlook._Application app = ( global::Outlook._Application ) application;
			HostApplication = app;
			HostMajorVersion = int.Parse( app.Version.Split( '.')[0]);
			foreach ( object c in GetContainer().Components)
				( c as ADXOutlookAppEvents)?.Connect( app);
			AddinInitialize?.Invoke( this, EventArgs.Empty);
		}

		static RegistryKey Hive( ADXAddinModule module)
		{
			return module.RegisterForAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
		}

		static string KeyOf( Type t)
		{
			return "Software\\Microsoft\\Office\\Outlook\\Addins\\" + (( ProgIdAttribute ) Attribute.GetCustomAttribute( t, typeof( ProgIdAttribute))).Value;
		}

		public static void ADXRegister( Type t)
		{
			ADXAddinModule module = ( ADXAddinModule ) Activator.CreateInstance( t);
			using ( RegistryKey key = Hive( module).CreateSubKey( KeyOf( t)))
			{
				key.SetValue( "FriendlyName", module.AddinName);
				key.SetValue( "LoadBehavior", 3);
				key.SetValue( "Assembly", t.Assembly.Location);
				key.SetValue( "Class", t.FullName);
			}
		}

		public static void ADXUnregister( Type t)
		{
			Hive( ( ADXAddinModule ) Activator.CreateInstance( t)).DeleteSubKeyTree( KeyOf( t), false);
		}
	}

	public class ADXCommandBar : Component
	{
		public string CommandBarName, CommandBarTag;
		public bool Temporary, UseForRibbon, Enabled = true, Visible = true;
		public int UpdateCounter;
		public readonly List<ADXCommandBarControl> Controls = new List<ADXCommandBarControl>();

		public ADXCommandBar( IContainer container) { container.Add( this); }
	}

	public class ADXOlExplorerCommandBar : ADXCommandBar
	{
		public ADXOlExplorerCommandBar( IContainer container) : base( container) { }
	}

	public class ADXOlInspectorCommandBar : ADXCommandBar
	{
		public ADXOlInspectorCommandBar( IContainer container) : base( container) { }
	}

	public class ADXCommandBarControl : Component
	{
		public string Caption, ControlTag, TooltipText;
		public bool Temporary, Enabled = true, Visible = true;
		public int UpdateCounter, Width;
		public Color ImageTransparentColor;

		public ADXCommandBarControl() { }
		public ADXCommandBarControl( IContainer container) { container.Add( this); }
	}

	public class ADXCommandBarButton : ADXCommandBarControl
	{
		public int Image = -1;
		public ImageList ImageList;
		public ADXMsoButtonStyle Style;
		public event ADXClick_EventHandler Click;

		public ADXCommandBarButton() { }
		public ADXCommandBarButton( IContainer container) : base( container) { }

		public void Execute() { Click?.Invoke( this); }
	}

	public class ADXCommandBarPopup : ADXCommandBarControl
	{
		public readonly List<ADXCommandBarControl> Controls = new List<ADXCommandBarControl>();

		public ADXCommandBarPopup( IContainer container) : base( container) { }
	}

	public class ADXOutlookAppEvents : Component
	{
		public event ADXOlInspector_EventHandler InspectorActivate, InspectorClose;

		public ADXOutlookAppEvents( IContainer container) { container.Add( this); }

		internal void Connect( global::Outlook._Application app)
		{
			app.InspectorActivate += i => InspectorActivate?.Invoke( this, i, "");
			app.InspectorClose += i => InspectorClose?.Invoke( this, i, "");
		}
	}

	public class ADXRibbonControl : Component, IRibbonControl
	{
		public string Caption, Id;
		public ADXRibbons Ribbons;
		public int Image = -1;
		public ImageList ImageList;
		public Color ImageTransparentColor;
		public readonly List<ADXRibbonControl> Controls = new List<ADXRibbonControl>();
		public object Context { get; private set; }
		public event ADXRibbonOnAction_EventHandler OnClick;

		public ADXRibbonControl( IContainer container) { container.Add( this); }

		// Clicked in the window 'context' (an Explorer or an Inspector).
		public void Execute( object context)
		{
			Context = context;
			OnClick?.Invoke( this, this, false);
		}
	}

	public class ADXRibbonTab : ADXRibbonControl { public ADXRibbonTab( IContainer c) : base( c) { } }
	public class ADXRibbonGroup : ADXRibbonControl { public ADXRibbonGroup( IContainer c) : base( c) { } }
	public class ADXRibbonSplitButton : ADXRibbonControl { public ADXRibbonSplitButton( IContainer c) : base( c) { } }
	public class ADXRibbonMenu : ADXRibbonControl { public ADXRibbonMenu( IContainer c) : base( c) { } }
	public class ADXRibbonButton : ADXRibbonControl { public ADXRibbonButton( IContainer c) : base( c) { } }
}
