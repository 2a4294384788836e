// Stand-in for Outlook's object model (namespace Outlook): one in-memory mailbox, with only what PelroVo
// and the example host call. The mail server can't be had: Send files the mail into Sent Items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Outlook
{
	public enum OlItemType { olMailItem }
	public enum OlDefaultFolders { olFolderInbox, olFolderSentMail, olFolderDeletedItems }

	public class Selection : List<object> { }

	public class _Explorer
	{
		public Selection Selection = new Selection();
	}

	public class Explorer : _Explorer { }

	public class _Inspector
	{
		public object CurrentItem;
	}

	public class Inspector : _Inspector { }

	public class _Application
	{
		public string Version = "16.0.0.0";
		public readonly NameSpace Session = new NameSpace();
		public event Action<Inspector> NewInspector, InspectorActivate, InspectorClose;
		readonly Explorer explorer = new Explorer();
		Inspector inspector;

		public _Explorer ActiveExplorer() { return explorer; }

		public _Inspector ActiveInspector() { return inspector; }

		public object CreateItem( OlItemType type) { return new _MailItem( this, null); }

		// The host raises these when an inspector's window is activated and closed.
		public void Activate( Inspector i)
		{
			inspector = i;
			InspectorActivate?.Invoke( i);
		}

		public void Close( Inspector i)
		{
			if ( inspector == i)
				inspector = null;
			InspectorClose?.Invoke( i);
		}

		internal void Display( _MailItem item)
		{
			Inspector i = new Inspector { CurrentItem = item };
			NewInspector?.Invoke( i);
			Activate( i);
		}
	}

	public class NameSpace
	{
		public readonly Folders Folders = new Folders( "", "Mailbox");

		public NameSpace()
		{
			MAPIFolder store = Folders.Add( "Mailbox");
			store.Folders.Add( "Inbox");
			store.Folders.Add( "Sent Items");
			store.Folders.Add( "Deleted Items");
		}

		public MAPIFolder GetDefaultFolder( OlDefaultFolders folder)
		{
			// Outlook's collections start at 1 and its folder constants are not 0, 1, 2
			// (olFolderInbox is 6, olFolderSentMail 5, olFolderDeletedItems 3); this stub indexes
			// from 0 and uses the enum's position.
			return Folders[0].Folders[( int ) folder];
		}

		public MAPIFolder GetFolderFromID( string entryID, string storeID)
		{
			MAPIFolder found = Find( Folders, entryID, storeID);
			if ( found == null)
				throw new COMException( "The operation failed. An object could not be found.");
			return found;
		}

		static MAPIFolder Find( Folders folders, string entryID, string storeID)
		{
			foreach ( MAPIFolder f in folders)
			{
				MAPIFolder found = f.EntryID == entryID && f.StoreID == storeID ? f : Find( f.Folders, entryID, storeID);
				if ( found != null)
					return found;
			}
			return null;
		}
	}

	public class Folders : List<MAPIFolder>
	{
		readonly string path, store;

		public Folders( string path, string store)
		{
			this.path = path;
			this.store = store;
		}

		public MAPIFolder this[ string name] { get { return Find( f => f.Name == name); } }

		public MAPIFolder Add( string name)
		{
			MAPIFolder folder = new MAPIFolder( name, path + "\\" + name, store);
			Add( folder);
			return folder;
		}
	}

	public class MAPIFolder
	{
		public string Name { get; }
		public string FolderPath { get; }
		// The IDs follow the folder's path, so they stay the same from run to run.
		public string EntryID { get { return FolderPath; } }
		public string StoreID { get; }
		public Folders Folders { get; }
		public readonly List<_MailItem> Items = new List<_MailItem>();

		public MAPIFolder( string name, string path, string store)
		{
			Name = name;
			FolderPath = path;
			StoreID = store;
			Folders = new Folders( path, store);
		}
	}

	// Attachments by file name, each holding the file's text as it was when attached.
	public class Attachments : Dictionary<string, string>
	{
		public void Add( string path) { this[Path.GetFileName( path)] = File.ReadAllText( path); }
	}

	public class _MailItem
	{
		public string To = "", Subject = "", Body = "";
		public bool Sent, DeleteAfterSubmit;
		public readonly Attachments Attachments = new Attachments();
		public MAPIFolder Parent;
		readonly _Application app;
		readonly string original;

		// A received message from its original text (headers, blank line, body); a new mail when null.
		public _MailItem( _Application app, string original)
		{
			this.app = app;
			this.original = original;
			if ( original == null)
				return;
			Sent = true;
			Match m = Regex.Match( original, "\r?\n\r?\n");
			string head = Regex.Replace( m.Success ? original.Substring( 0, m.Index) : original, "\r?\n[ \t]+", " ");
			Body = m.Success ? original.Substring( m.Index + m.Length) : "";
			To = Header( head, "To");
			Subject = Header( head, "Subject");
		}

		static string Header( string head, string name)
		{
			return Regex.Match( head, "^" + name + ":(.*)$", RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups[1].Value.Trim();
		}

		/// <summary>
		/// The modal argument is ignored: Outlook given true waits until the window closes, while
		/// this stub never waits.
		/// </summary>
		public void Display( bool modal) { app.Display( this); }

		public void Send()
		{
			if ( To.Length == 0)
				throw new COMException( "There must be at least one name or contact group in the To, Cc, or Bcc box.");
			Sent = true;
			if ( DeleteAfterSubmit)
				Parent?.Items.Remove( this);
			else
				Move( app.Session.GetDefaultFolder( OlDefaultFolders.olFolderSentMail));
		}

		public void Move( MAPIFolder folder)
		{
			Parent?.Items.Remove( this);
			Parent = folder;
			folder.Items.Add( this);
		}

		// As in Outlook: to Deleted Items, and for good from there.
		public void Delete()
		{
			MAPIFolder deleted = app.Session.GetDefaultFolder( OlDefaultFolders.olFolderDeletedItems);
			if ( Parent == deleted)
				Parent.Items.Remove( this);
			else
				Move( deleted);
		}

		public void SaveAs( string path)
		{
			File.WriteAllText( path, original ?? "To: " + To + "\r\nSubject: " + Subject + "\r\n\r\n" + Body);
		}
	}
}
