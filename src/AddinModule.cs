/*
 * Handles the add-in's Outlook events and buttons: reporting selected or open mail messages
 * through SpamSource.SpamSourceClass, editing and saving user settings, opening the quarantine
 * page, starting a support mail and checking for updates. At startup AddinModule_AddinInitialize
 * adds the drop-down buttons, sets up the log in the roaming application-data RCI folder, loads
 * base settings from PelroVo.dll.config in the install folder, overlays five per-user values from
 * user.config, and then resolves the move folder. AppSettings is the state shared by every
 * handler. OnSettingsClicked and the acknowledgement dialog write it back through
 * SaveUserSettings, and SetMoveFolder must run after entryid or storeid change so that _destFldr
 * matches them. Both report handlers run in the same order: process, repair, send one report, then
 * acknowledge and post-process.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Extensibility;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Net;
using System.Xml.Serialization;
using System.Security.Permissions;

using Microsoft.Win32;

using AddinExpress.MSO;


namespace PelroVo
{
	public partial class AddinModule
	{
		/// <summary>
		/// Built at startup from the install-folder config with the user fields overlaid, and
		/// passed into every SpamSource call.
		/// </summary>
		public SpamSource.Settings			AppSettings;
		/// <summary>
		/// Per-user values last read from user.config; it stays null when that file is absent at
		/// startup.
		/// </summary>
		public RciSettings					RciSettings;
		/// <summary>
		/// Folder that reported messages move to when post_process is 2. SetMoveFolder resets it to
		/// null on every call and sets it only when FindFolder locates the folder.
		/// </summary>
		private Outlook.MAPIFolder			_destFldr;
		/// <summary>
		/// Log file path set during initialization and handed to each SpamSourceClass constructor.
		/// </summary>
		private string						_logpath;
		enum MailType
		{
			MtRecieved,
			MtOutgoing,
			MtUnknown
		};

		public const int MaxFeatureLength	= 38;
		public const int MaxGuidLength		= 38;
		/// <summary>
		/// GetComponentPath uses this as the size of the buffer that receives the install location.
		/// </summary>
		public const int MaxPathLength		= 1024;

		/// <summary>
		/// Uses `as`, so it is null if the host object is not an Outlook application.
		/// </summary>
		public Outlook._Application OutlookApp
		{
			get{ return this.HostApplication as Outlook._Application;}
		}

		/// <summary>
		/// Controls the inspector's report UI. If the inspector is disabled in settings, the report
		/// UI is hidden. Otherwise it is shown only when the open mail item is marked Sent. When
		/// the bar is named "Standard" (compared case-insensitively), only the button is toggled
		/// and the bar itself is left alone.
		/// </summary>
		private void adxOutlookEvents_InspectorActivate(object sender, object inspector, string folderName)
		{
			try
			{
				if ( this.AppSettings.inspector_enabled == false)
				{
					if ( string.Compare( this.PelroVoInspCommandBar.CommandBarName, "Standard", true) == 0)
					{
						this.InspCommandBarButton.Visible = false;
						this.InspCommandBarButton.Enabled = false;
					}
					else
					{
						this.PelroVoInspCommandBar.Enabled = false;
						this.PelroVoInspCommandBar.Visible = false;
					}
					// Returns before looking at the item, so the disabled state cannot be undone
					// by the visibility logic below.
					return;
				}

				Outlook._Inspector inspc = inspector as Outlook._Inspector;
				if ( inspc != null)
				{
					// For items that are not mail, such as appointments, the previous visibility
					// is kept.
					if ( inspc.CurrentItem is Outlook._MailItem)
					{
						Outlook._MailItem item = ( Outlook._MailItem ) inspc.CurrentItem;
						if ( string.Compare( this.PelroVoInspCommandBar.CommandBarName, "Standard", true) == 0)
						{
							// Sent is false for unsent drafts, so a compose window never shows the
							// report button.
							this.InspCommandBarButton.Visible = item.Sent;
							this.InspCommandBarButton.Enabled = item.Sent;
						}
						else
						{
							this.PelroVoInspCommandBar.Enabled = item.Sent;
							this.PelroVoInspCommandBar.Visible = item.Sent;
						}

						System.Runtime.InteropServices.Marshal.ReleaseComObject( item );
					}
				}
			}
			catch ( System.Exception ex)
			{
				LogThis.Log.LogThis( ex.Message, LogThis.eloglevel.lg_error);
				return;
			}
		}

		private void OnClickReport(object sender)
		{
			// While DisableOOMWarnings is true, object model security prompts are suppressed. It
			// is set just before the try so that the finally block always restores it.
			AddinExpress.Outlook.SecurityManager securityMgr = new AddinExpress.Outlook.SecurityManager();
			Outlook._Explorer activeExplorer = this.OutlookApp.ActiveExplorer();
			SpamSource.SpamSourceClass spamClass = new SpamSource.SpamSourceClass( _logpath, "766x390", componentGUID);
			spamClass.SetAppName( "PelroVo");
			String tempFolder = System.Environment.GetEnvironmentVariable( "TEMP");

			Outlook.Selection selection = activeExplorer.Selection;
			
			// With an empty selection the handler returns before security prompts are turned off.
			if ( selection.Count == 0)
			{
				MessageBox.Show( PelroVo.Properties.Resources.No_Messages_Selected, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
				return;
			}

			// This only warns the user. The whole selection is still passed on below. For example,
			// with a limit of 10 and 25 selected messages, the text reads "Only 10 messages will
			// be sent" and all 25 go to ProcessSelectedMessages.
			if ( selection.Count > AppSettings.message_limit)
			{
				string warning = String.Format( "Message Limited Reached: Only {0} messages will be sent", AppSettings.message_limit);
				MessageBox.Show( warning, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
			}

			securityMgr.DisableOOMWarnings = true;
			try
			{
				ArrayList processedItems = spamClass.ProcessSelectedMessages( selection, AppSettings, tempFolder);
				// If nothing was processed, nothing is sent, no dialog appears and the messages
				// are left as they are.
				if ( processedItems.Count > 0)
				{
					spamClass.RepairMessages( processedItems, this.OutlookApp, AppSettings);

					// All processed items go into one report addressed to
					// AppSettings.address_list.
					bool success = spamClass.SendSingleReport( processedItems, this.OutlookApp, AppSettings, AppSettings.address_list, false);
					if ( success == true)
					{
						if ( AppSettings.acknowledge == true)
						{
							AcknowledgeDlg acknDlg = new AcknowledgeDlg();
							if ( acknDlg.ShowDialog() == DialogResult.OK)
							{
								// If the box is checked, acknowledgement is turned off and saved
								// at once. Cancelling the dialog leaves the setting unchanged and
								// unsaved.
								AppSettings.acknowledge = !acknDlg.TurnOffDlg.Checked;
							
								SaveUserSettings( AppSettings);
							}
						}

						// Acts on the original selection rather than the processed copies, and
						// runs only after a successful send.
						spamClass.PostProcessMessages( selection, _destFldr, AppSettings);
					}
				}
			}
			finally
			{
				securityMgr.DisableOOMWarnings = false;
			}
		}

		/// <summary>
		/// Reports the mail item open in the active inspector. It mirrors OnClickReport but does
		/// its post-processing inline.
		/// </summary>
		private void OnClickInspectorReport(object sender)
		{
			AddinExpress.Outlook.SecurityManager securityMgr = new AddinExpress.Outlook.SecurityManager();
			SpamSource.SpamSourceClass spamClass = new SpamSource.SpamSourceClass( _logpath, "766x390", componentGUID);
			spamClass.SetAppName( "PelroVo");
			Outlook._Inspector inspector = this.OutlookApp.ActiveInspector();
			LogThis.Log.LogThis( "Retrieved Active Inspector", LogThis.eloglevel.lg_verbose);
			Outlook._MailItem item = ( Outlook._MailItem ) inspector.CurrentItem;
			LogThis.Log.LogThis( "Retrieved Current Mail Item", LogThis.eloglevel.lg_verbose);

			securityMgr.DisableOOMWarnings = true;
			try
			{
				ArrayList processedItems = spamClass.ProcessSingleMessage( item, AppSettings);

				LogThis.Log.LogThis( "Processed Single Mail Item", LogThis.eloglevel.lg_verbose);

				if ( processedItems.Count > 0)
				{
					spamClass.RepairMessages( processedItems, this.OutlookApp, AppSettings);
					LogThis.Log.LogThis( "Repair Current Mail Item", LogThis.eloglevel.lg_verbose);

					bool success = spamClass.SendSingleReport( processedItems, this.OutlookApp, AppSettings, AppSettings.address_list, false);
					if ( success == true)
					{
						if ( AppSettings.acknowledge == true)
						{
							AcknowledgeDlg acknDlg = new AcknowledgeDlg();
							if ( acknDlg.ShowDialog() == DialogResult.OK)
							{
								AppSettings.acknowledge = !acknDlg.TurnOffDlg.Checked;
							
								SaveUserSettings( AppSettings);
							}
						}

						LogThis.Log.LogThis( "Single Message successfully reported", LogThis.eloglevel.lg_verbose);

						// A post_process value of 1 deletes the item and 2 moves it. Any other
						// value leaves the item in place.
						if ( AppSettings.post_process == 1)
						{
							item.Delete();
							LogThis.Log.LogThis( "Single Message Deleted", LogThis.eloglevel.lg_verbose);
						}
						else if ( AppSettings.post_process == 2)
						{
							// _destFldr is null when SetMoveFolder could not find the stored
							// folder; in that case the user gets a message instead of a move.
							if ( _destFldr != null)
							{
								item.Move( _destFldr);
								LogThis.Log.LogThis( "Single Message Moved", LogThis.eloglevel.lg_verbose);
							}
							else
								MessageBox.Show( PelroVo.Properties.Resources.Move_Folder_Not_Found);
						}
					}
				}
				else
				{
					// This case is only logged and the user sees no message.
					LogThis.Log.LogThis( "No mail items processed.", LogThis.eloglevel.lg_error);
				}
			}
			finally
			{
				securityMgr.DisableOOMWarnings = false;
			}
		}

		private void AddinModule_AddinInitialize(object sender, System.EventArgs e)
		{
			// When the host's major version equals 14, the explorer command bar is not used for
			// the ribbon.
			if ( this.HostMajorVersion == 14)
			{
				this.PelroVoCommandBar.UseForRibbon = false;
			}

			// Asks Windows Installer for the InstallLocation of componentGUID. An empty result
			// switches to the fixed default folder.
			string installDir = GetComponentPath( componentGUID);
			if ( installDir.Length <= 0)
				installDir = "C:\\Program Files\\PelroVo";

			ADXCommandBarButton cfgBtn = new ADXCommandBarButton();
			cfgBtn.Caption = "Configure Settings";
			cfgBtn.Click += new ADXClick_EventHandler( OnSettingsClicked);

			ADXCommandBarButton quarBtn = new ADXCommandBarButton();
			quarBtn.Caption = "View Quarantine";
			quarBtn.Click += new ADXClick_EventHandler( OnViewQuarantine);

			ADXCommandBarButton supportBtn = new ADXCommandBarButton();
			supportBtn.Caption = "Contact Tech Support";
			supportBtn.Click += new ADXClick_EventHandler( OnContactTechSupport);

			ADXCommandBarButton updatesBtn = new ADXCommandBarButton();
			updatesBtn.Caption = "Check for Updates";
			updatesBtn.Click += new ADXClick_EventHandler( OnCheckUpdates);

			// These runtime buttons go into the designer's DropDown popup and use the same
			// handlers as the ribbon menu items.
			this.DropDown.Controls.Add( cfgBtn);
			this.DropDown.Controls.Add( quarBtn);
			this.DropDown.Controls.Add( supportBtn);
			this.DropDown.Controls.Add( updatesBtn);

			// The log and user.config both live here. The folder is created first because
			// StreamWriter does not create missing directories, and SaveUserSettings builds the
			// same path.
			string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData) + "\\RCI\\";
			if ( Directory.Exists( path) == false)
			{
				Directory.CreateDirectory( path);
			}

			// Defaults are applied first so that the log path set next is not overwritten.
			LogThis.Log.UseSensibleDefaults();
			_logpath = path + "RCI.log";
			LogThis.Log.LogPath = _logpath;

			LogThis.Log.LogHeader( LogThis.Log.LogName + ": Starting up", LogThis.elogheaderlevel.elh_line);
			LogThis.Log.LogHeader( "Outlook Version " + this.OutlookApp.Version, LogThis.elogheaderlevel.elh_line);

			LogThis.Log.LogThis( "Creating setting", LogThis.eloglevel.lg_verbose);
			SpamSource.SpamSourceClass spamClass = new SpamSource.SpamSourceClass( _logpath, "766x390", componentGUID);
			spamClass.SetAppName( "PelroVo");

			if ( installDir.Length <= 0)
			{
				installDir = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles) + "\\PelroVo";
				LogThis.Log.LogThis( "Unable to find installation folder.  Trying default", LogThis.eloglevel.lg_warning);
			}

			// No try surrounds this read. A missing or malformed PelroVo.dll.config throws out of
			// the handler, so the user overlay and move-folder steps do not run.
			XmlSerializer rCser = new XmlSerializer( typeof( SpamSource.Settings));
			System.IO.TextReader tr = new System.IO.StreamReader( installDir + "\\PelroVo.dll.config");
			this.AppSettings = ( SpamSource.Settings ) rCser.Deserialize( tr);
			tr.Close();

			// user.config supplies only the move-folder ids, sent_items, post_process and
			// acknowledge. Every other setting comes from the install config.
			if ( System.IO.File.Exists( path + "user.config") == true)
			{
				XmlSerializer rciser = new XmlSerializer( typeof( RciSettings));
				tr = new System.IO.StreamReader( path + "user.config");
				try
				{
					// The finally block closes the reader even if deserialization throws; the
					// exception still propagates.
					RciSettings = ( RciSettings ) rciser.Deserialize( tr);
				}
				finally
				{
					tr.Close();
				}

				this.AppSettings.entryid = RciSettings.Entryid;
				this.AppSettings.storeid = RciSettings.Storeid;
				this.AppSettings.sent_items = RciSettings.SentItems;
				this.AppSettings.post_process = RciSettings.PostProcess;
				this.AppSettings.acknowledge = RciSettings.Acknowledge;
			}

			if ( this.PelroVoCommandBar.Enabled == false)
				LogThis.Log.LogThis( "Command Bar is disabled", LogThis.eloglevel.lg_verbose);

			if ( this.PelroVoCommandBar.Visible == false)
				LogThis.Log.LogThis( "Command Bar is not visible", LogThis.eloglevel.lg_verbose);

			LogThis.Log.LogThis( "Setting up Move Folder", LogThis.eloglevel.lg_verbose);

			// Must come after the overlay, because it reads entryid and storeid from AppSettings.
			SetMoveFolder();

			LogThis.Log.LogThis( "Addin Initialization Complete.", LogThis.eloglevel.lg_verbose);
		}

		/// <summary>
		/// Returns false only when an exception occurs. A missing id or a folder that cannot be
		/// found still returns true, with _destFldr left null.
		/// </summary>
		public bool SetMoveFolder()
		{
			SpamSource.SpamSourceClass spamClass = new SpamSource.SpamSourceClass( _logpath, "766x390", componentGUID);
			spamClass.SetAppName( "PelroVo");
			this._destFldr = null;

			try
			{
				// Both ids must be non-null and non-empty. If either is missing, the move folder
				// is treated as not set.
				if ( this.AppSettings.entryid != null && this.AppSettings.storeid != null)
				{
					if ( this.AppSettings.entryid.Length != 0 &&
						 this.AppSettings.storeid.Length != 0)
					{
						LogThis.Log.LogThis( "Locating Move Folder.", LogThis.eloglevel.lg_verbose);

						this._destFldr = null;
						bool bResults = spamClass.FindFolder( OutlookApp, AppSettings.storeid, AppSettings.entryid, ref this._destFldr);
						if ( bResults == false)
						{
							LogThis.Log.LogThis( "Unable to find Move Folder", LogThis.eloglevel.lg_warning);
						}
					}
					else
					{
						LogThis.Log.LogThis( "Move Folder not set.", LogThis.eloglevel.lg_verbose);
					}
				}
				else
				{
					LogThis.Log.LogThis( "Move Folder not set.", LogThis.eloglevel.lg_verbose);
				}
			}
			catch ( System.Exception exc)
			{
				LogThis.Log.LogThis( exc.Message, LogThis.eloglevel.lg_warning);
				// The error is shown to the user only when post_process is 2, the only mode that
				// uses the folder.
				if ( AppSettings.post_process == 2)
				{
					MessageBox.Show( PelroVo.Properties.Resources.Set_Move_Folder_Error + exc.Message, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Copies the five user fields into an RciSettings for the Options dialog. On OK they are
		/// copied back, the folder is resolved and the result is saved; Cancel discards every
		/// change.
		/// </summary>
		private void OnSettingsClicked(object sender)
		{
			RciSettings rciSettings = new RciSettings();
			rciSettings.Entryid = this.AppSettings.entryid;
			rciSettings.Storeid = this.AppSettings.storeid;
			rciSettings.SentItems = this.AppSettings.sent_items;
			rciSettings.PostProcess = this.AppSettings.post_process;
			rciSettings.Acknowledge = this.AppSettings.acknowledge;

			Options settingDlg = new Options( this.OutlookApp, rciSettings);

			DialogResult res = settingDlg.ShowDialog();
			if ( res == DialogResult.OK)
			{
				rciSettings = settingDlg.GetSettings();
				this.AppSettings.entryid = rciSettings.Entryid;
				this.AppSettings.storeid = rciSettings.Storeid;
				this.AppSettings.sent_items = rciSettings.SentItems;
				this.AppSettings.post_process = rciSettings.PostProcess;
				this.AppSettings.acknowledge = rciSettings.Acknowledge;

				// When resolving fails, the ids are cleared before saving. The next startup then
				// logs "Move Folder not set" instead of trying the same ids again.
				if ( !this.SetMoveFolder())
				{
					AppSettings.entryid = "";
					AppSettings.storeid = "";
				}

				SaveUserSettings( AppSettings);
			}
		}

		/// <summary>
		/// Overwrites user.config with the five user fields taken from current. On any failure it
		/// logs the error, shows a message and returns false.
		/// </summary>
		static bool SaveUserSettings( SpamSource.Settings current)
		{
			try
			{
				string path = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData) + "\\RCI\\";

				RciSettings rciSettings = new RciSettings();
				rciSettings.Entryid = current.entryid;
				rciSettings.Storeid = current.storeid;
				rciSettings.SentItems = current.sent_items;
				rciSettings.PostProcess = current.post_process;
				rciSettings.Acknowledge = current.acknowledge;

				XmlSerializer rciser = new XmlSerializer( typeof( RciSettings));
				System.IO.TextWriter tw = new System.IO.StreamWriter( path + "user.config");
				rciser.Serialize( tw, rciSettings);
				tw.Close();
			}
			catch ( System.Exception exc)
			{
				LogThis.Log.LogThis( "Error saving user settings: " + exc.Message, LogThis.eloglevel.lg_error);
				MessageBox.Show( PelroVo.Properties.Resources.User_Settings_Save_Error, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Opens url1 through the shell. A null or empty url1 does nothing and shows no message.
		/// </summary>
		private void OnViewQuarantine( object sender)
		{
			try
			{
				if ( this.AppSettings.url1 != null && this.AppSettings.url1.Length > 0)
				{
					System.Diagnostics.Process.Start( this.AppSettings.url1);
				}
			}
			catch ( System.Exception exc)
			{
				MessageBox.Show( PelroVo.Properties.Resources.Unable_to_Open_Quarantine + exc.Message, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
			}
		}

		/// <summary>
		/// Opens a new, unsent mail addressed to support_email. Display(false) shows it without
		/// blocking Outlook.
		/// </summary>
		private void OnContactTechSupport(object sender)
		{
			Outlook._MailItem item = this.OutlookApp.CreateItem( Outlook.OlItemType.olMailItem) as Outlook._MailItem;

			if ( item != null)
			{
				item.To = AppSettings.support_email;
				item.Subject = "OP Support Request";

				item.Display( false);
			}
		}

		private void OnClickWebsite( object sender)
		{
			System.Diagnostics.Process.Start( company_url);
		}

		private void OnCheckUpdates( object sender)
		{
			string versionNum = "";
			string url = "";
			try
			{
				// A 404 or 401 error comes back as an exception rather than false, and the catch
				// below handles it.
				bool results = DownloadFile( ref versionNum, ref url);
				if ( results == false)
				{
					LogThis.Log.LogThis( "Error retrieving update information.  Unable to determine version.", LogThis.eloglevel.lg_error);
					MessageBox.Show( PelroVo.Properties.Resources.Update_Check_Error, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
					return;
				}

				Version latest = new Version( versionNum);
				Assembly reference = Assembly.GetExecutingAssembly();

				if ( latest > reference.GetName().Version)
				{
					string message = "Your current version is " + reference.GetName().Version + ". A newer version is available (" + latest + "). Would you like to download it now?";
					DialogResult res = MessageBox.Show( message, PelroVo.Properties.Resources.Dialog_Title_PelroVo, MessageBoxButtons.YesNo);
					if ( res == DialogResult.Yes)
					{
						System.Diagnostics.Process.Start( url);
					}
				}
				else
				{
					string message = "You have the latest version ";
					message += reference.GetName().Version.ToString();
					MessageBox.Show( message, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
				}
			}
			catch ( System.Exception exc)
			{
				MessageBox.Show( PelroVo.Properties.Resources.Update_Check_Error, PelroVo.Properties.Resources.Dialog_Title_PelroVo);
				LogThis.Log.LogThis( "Error retrieving update information: " + exc.Message, LogThis.eloglevel.lg_error);
			}
		}

		/// <summary>
		/// Downloads the version XML, deserializes it as Updates and returns its Version and Url
		/// through the ref parameters. It returns false when either value is null or empty or when
		/// Url is not an absolute URI.
		/// </summary>
		public bool DownloadFile( ref string sVersion, ref string sUrl)
		{
			try
			{
				XmlSerializer ser = new XmlSerializer( typeof( Updates));
				using ( WebClient web = new WebClient())
				{
					web.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
					System.IO.Stream s = web.OpenRead( "https://www.pelrovo.example/plugin/outlook/version.xml");
					if ( s != null)
					{
						using ( System.IO.TextReader tr = new System.IO.StreamReader( s))
						{
							Updates UpdateConfig = ( Updates ) ser.Deserialize( tr);

							if ( UpdateConfig.Url == null ||
								 UpdateConfig.Version == null)
								return false;

							if ( UpdateConfig.Url.Length == 0 ||
								 UpdateConfig.Version.Length == 0)
								return false;

							Uri updateUri;
							// sUrl is assigned only after this check passes, so any URL it returns
							// is absolute and uses http or https.
							if ( !Uri.TryCreate( UpdateConfig.Url, UriKind.Absolute, out updateUri) ||
								 ( updateUri.Scheme != Uri.UriSchemeHttp && updateUri.Scheme != Uri.UriSchemeHttps))
								return false;

							sVersion = UpdateConfig.Version;
							sUrl = UpdateConfig.Url;

							s.Close();
							tr.Close();
						}
					}
				}
			}
			catch ( System.Exception exc)
			{
				// Errors are matched by their exact message text. A 404 or 401 is rethrown as a
				// new exception with a short message, and every other failure returns false.
				if ( exc.Message == "The remote server returned an error: (404) Not Found.")
				{
					throw new System.Exception( "File not found");
				}
				else if ( exc.Message == "The remote server returned an error: (401) Unauthorized.")
				{
					throw new System.Exception( "Unauthorized access");
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Forces a full garbage collection and waits for finalizers, so runtime wrappers of COM
		/// objects that are no longer referenced are finalized when an inspector closes.
		/// </summary>
		private void adxOutlookEvents_InspectorClose(object sender, object inspector, string folderName)
		{
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// The ribbon menu buttons forward to the same handlers as the command bar buttons.
		/// </summary>
		private void adxRibbonConfigure_OnClick(object sender, IRibbonControl control, bool pressed)
		{
			this.OnSettingsClicked( sender);
		}

		private void adxRibbonQuarantine_OnClick(object sender, IRibbonControl control, bool pressed)
		{
			this.OnViewQuarantine( sender);
		}

		private void adxRibbonTechSupport_OnClick(object sender, IRibbonControl control, bool pressed)
		{
			this.OnContactTechSupport( sender);
		}

		private void adxRibbonUpdates_OnClick(object sender, IRibbonControl control, bool pressed)
		{
			this.OnCheckUpdates( sender);
		}

		private void adxRibbonReport_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, System.Boolean pressed)
		{
			// The context is the window in which the ribbon was clicked. An explorer reports its
			// selection and an inspector reports its open item. The context object is released
			// afterwards.
			object window = control.Context;
			if ( window is Outlook.Explorer)
			{
				this.OnClickReport( sender);
			}

			if ( window is Outlook.Inspector)
			{
				this.OnClickInspectorReport( sender);
			}

			System.Runtime.InteropServices.Marshal.ReleaseComObject( window);
		}
	}
}
