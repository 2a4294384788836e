/*
 * Carries out the mail side of a spam report over Outlook's object model. From a selection, or
 * from one item, it keeps received mails up to a limit and saves each as an .eml file. It turns
 * bare line ends into CRLF, sends one report with every file attached, then keeps, deletes or
 * moves the originals. The steps feed each other: RepairMessages and SendSingleReport take the
 * paths the Process methods return. PostProcessMessages picks again from the selection with the
 * same limit, so it acts on the reported mails only while the selection is unchanged. Settings
 * holds the values the steps read.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SpamSource
{
	// The settings of PelroVo.dll.config in the install folder.
	public class Settings
	{
		public bool		inspector_enabled;
		public int		message_limit;
		public string	address_list;
		public bool		acknowledge;
		public string	entryid;
		public string	storeid;
		public bool		sent_items;
		public int		post_process;
		public string	url1;
		public string	support_email;
	}

	public class SpamSourceClass
	{
		private string _appName = "";

		public SpamSourceClass( string logPath, string windowSize, string componentGuid)
		{
			// LogPath is static, so this sets the log file for every later LogThis call in the
			// process.
			LogThis.Log.LogPath = logPath;
		}

		public void SetAppName( string appName)
		{
			_appName = appName;
		}

		// Saves a copy of each message to report in tempFolder and answers the copies' paths.
		public ArrayList ProcessSelectedMessages( Outlook.Selection selection, Settings settings, string tempFolder)
		{
			return SaveCopies( Reportable( selection, settings.message_limit), tempFolder);
		}

		public ArrayList ProcessSingleMessage( object item, Settings settings)
		{
			// Limit 1, saved in the system temp folder; an item that is not a received mail gives
			// an empty list and saves nothing.
			return SaveCopies( Reportable( new object[] { item }, 1), Path.GetTempPath());
		}

		// Repairs the saved copies before they are attached: bare LF line ends become CRLF, as a
		// message carried as an attachment must have them (RFC 5322).
		public void RepairMessages( ArrayList items, Outlook._Application application, Settings settings)
		{
			foreach ( string path in items)
				File.WriteAllText( path, Regex.Replace( File.ReadAllText( path), "\r?\n", "\r\n"));
		}

		public bool SendSingleReport( ArrayList items, Outlook._Application application, Settings settings, string address_list, bool reserved)
		{
			try
			{
				Outlook._MailItem report = ( Outlook._MailItem ) application.CreateItem( Outlook.OlItemType.olMailItem);
				report.To = address_list;
				// With no name set through SetAppName, the subject is " spam report".
				report.Subject = _appName + " spam report";
				report.Body = items.Count + " message(s) reported as spam.";
				foreach ( string path in items)
					report.Attachments.Add( path);
				// A copy goes to Sent Items only when sent_items is true.
				report.DeleteAfterSubmit = !settings.sent_items;
				report.Send();
				LogThis.Log.LogThis( "Report of " + items.Count + " message(s) sent to " + address_list, LogThis.eloglevel.lg_verbose);
				return true;
			}
			catch ( System.Exception exc)
			{
				LogThis.Log.LogThis( "Unable to send the report: " + exc.Message, LogThis.eloglevel.lg_error);
				return false;
			}
		}

		// Keeps (0), deletes (1) or moves (2) the reported messages.
		public void PostProcessMessages( Outlook.Selection selection, Outlook.MAPIFolder destination, Settings settings)
		{
			// Checked before the loop, so a move with no destination changes no message at all;
			// any code other than 1 or 2 leaves the mails where they are.
			if ( settings.post_process == 2 && destination == null)
			{
				MessageBox.Show( PelroVo.Properties.Resources.Move_Folder_Not_Found);
				return;
			}

			foreach ( Outlook._MailItem item in Reportable( selection, settings.message_limit))
			{
				if ( settings.post_process == 1)
					item.Delete();
				else if ( settings.post_process == 2)
					item.Move( destination);
			}
			LogThis.Log.LogThis( "Reported messages post-processed: " + settings.post_process, LogThis.eloglevel.lg_verbose);
		}

		public bool FindFolder( Outlook._Application application, string storeid, string entryid, ref Outlook.MAPIFolder folder)
		{
			// folder is set to whatever the lookup returns, and the result is true only when that
			// is not null.
			folder = application.Session.GetFolderFromID( entryid, storeid);
			return folder != null;
		}

		// Only received mail is reported (an unsent mail is outgoing), at most limit messages.
		private static ArrayList Reportable( IEnumerable items, int limit)
		{
			ArrayList mails = new ArrayList();
			foreach ( object item in items)
			{
				Outlook._MailItem mail = item as Outlook._MailItem;
				// Non-mail items and unsent mails are skipped without counting: with limit 2 and a
				// selection of a draft and three received mails, the first two received mails are
				// kept, and limit 0 keeps none.
				if ( mail != null && mail.Sent && mails.Count < limit)
					mails.Add( mail);
			}
			return mails;
		}

		private static ArrayList SaveCopies( ArrayList mails, string folder)
		{
			ArrayList paths = new ArrayList();
			foreach ( Outlook._MailItem mail in mails)
			{
				// Names depend only on position (PelroVo_report_0.eml, _1, …), so each call writes
				// over the copies an earlier call left in the same folder.
				string path = Path.Combine( folder, "PelroVo_report_" + paths.Count + ".eml");
				mail.SaveAs( path);
				paths.Add( path);
			}
			return paths;
		}
	}
}
