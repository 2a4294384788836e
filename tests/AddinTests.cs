using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using AddinExpress.MSO;
using Microsoft.Win32;
using PelroVo;
using Xunit;

// Each test joins the add-in as the host does: registered, created from its key, connected to a
// stand-in Outlook holding three received messages. Dialogs are answered by a timer.
public class AddinTests : IDisposable
{
	/// <summary>
	/// Read from the local-machine hive; ADXRegister writes there only for a module registered for
	/// all users.
	/// </summary>
	const string Key = "Software\\Microsoft\\Office\\Outlook\\Addins\\PelroVo.AddinModule";
	/// <summary>
	/// A random folder per test object; xUnit makes a new instance for every test, so tests share
	/// no settings or logs.
	/// </summary>
	readonly string rci = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName(), "RCI");
	readonly Outlook._Application app = new Outlook._Application();
	readonly Outlook.MAPIFolder inbox, spam, sent, deleted;
	/// <summary>
	/// A Windows Forms timer ticks only while a message loop runs, and a modal dialog's ShowDialog
	/// runs one, so each open dialog is answered within about 100 ms.
	/// </summary>
	readonly Timer timer = new Timer { Interval = 100 };
	readonly StringBuilder shown = new StringBuilder();
	Func<Form, DialogResult> answer = f => DialogResult.OK;
	AddinModule module;

	public AddinTests()
	{
		// Set in the constructor, before any Start, so the add-in finds this test's folder.
		Environment.SetEnvironmentVariable( "XDG_CONFIG_HOME", Path.GetDirectoryName( rci));
		inbox = app.Session.GetDefaultFolder( Outlook.OlDefaultFolders.olFolderInbox);
		sent = app.Session.GetDefaultFolder( Outlook.OlDefaultFolders.olFolderSentMail);
		deleted = app.Session.GetDefaultFolder( Outlook.OlDefaultFolders.olFolderDeletedItems);
		// A fourth folder next to the default ones, with EntryID "\Mailbox\Spam".
		spam = app.Session.Folders[0].Folders.Add( "Spam");
		for ( int i = 1; i <= 3; i++)
			new Outlook._MailItem( app, "To: me@home.example\nSubject: Offer " + i + "\n\nBuy now\n").Move( inbox);
		// Mono's message box keeps its text in msgbox_text.
		timer.Tick += ( s, e) =>
		{
			// Forms whose DialogResult is already set are closing, so they are neither recorded
			// nor answered twice.
			foreach ( Form f in Application.OpenForms.Cast<Form>().Where( f => f.Modal && f.DialogResult == DialogResult.None).ToArray())
			{
				// Dialogs other than message boxes are recorded by their title, for example
				// "PelroVo Settings".
				shown.AppendLine( f.GetType().GetField( "msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue( f) as string ?? f.Text);
				f.DialogResult = answer( f);
			}
		};
		timer.Start();
	}

	public void Dispose()
	{
		timer.Dispose();
		AddinModule.AddinUnregister( typeof( AddinModule));
	}

	void Start( int postProcess = 0, string entryid = null, bool acknowledge = false)
	{
		if ( entryid != null || postProcess != 0)
		{
			Directory.CreateDirectory( rci);
			using ( TextWriter w = new StreamWriter( Path.Combine( rci, "user.config")))
				new XmlSerializer( typeof( RciSettings)).Serialize( w, new RciSettings { PostProcess = postProcess, Entryid = entryid, Storeid = "Mailbox", SentItems = true, Acknowledge = acknowledge });
		}
		AddinModule.AddinRegister( typeof( AddinModule));
		// Loads the module the way the host does: assembly path and class name from the key that
		// registration just wrote.
		using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( Key))
			module = ( AddinModule ) Assembly.LoadFrom( ( string ) key.GetValue( "Assembly")).CreateInstance( ( string ) key.GetValue( "Class"));
		module.OnConnection( app);
	}

	ADXCommandBarButton Button<TBar>( string caption) where TBar : ADXCommandBar
	{
		// Looks at the top-level controls of the one bar of type TBar and one level into popups;
		// First throws when no button has the caption, which is why a bare call serves as an
		// existence check.
		return module.GetContainer().Components.OfType<TBar>().Single().Controls
			.SelectMany( c => c is ADXCommandBarPopup ? (( ADXCommandBarPopup ) c).Controls.ToArray() : new[] { c })
			.OfType<ADXCommandBarButton>().First( b => b.Caption == caption);
	}

	void Ribbon( string caption, object window)
	{
		// The handler ends with Marshal.ReleaseComObject, which throws for objects that aren't COM objects.
		Record.Exception( () => module.GetContainer().Components.OfType<ADXRibbonControl>().First( c => c.Caption == caption).Execute( window));
	}

	static string Resource( string name)
	{
		// Reads from the add-in's own resources, so the test compares against the same text the
		// add-in shows.
		return new System.Resources.ResourceManager( "PelroVo.Properties.Resources", typeof( AddinModule).Assembly).GetString( name);
	}

	/// <summary>
	/// Adds the first count Inbox messages, in Inbox order, to the selection the add-in reads.
	/// </summary>
	void Select( int count) { app.ActiveExplorer().Selection.AddRange( inbox.Items.Take( count)); }

	// The update server's certificate for www.pelrovo.example, made for the tests, trusted by them alone.
	static readonly X509Certificate2 certificate = Certificate();

	/// <summary>
	/// Runs openssl through sh, so both must be on the PATH. It makes a self-signed certificate and
	/// key in one PEM file and exports them as PKCS#12 with an empty password and 3DES/SHA-1
	/// protection. Being static, it is made once per run.
	/// </summary>
	static X509Certificate2 Certificate()
	{
		string pem = Path.GetTempFileName();
		Process.Start( new ProcessStartInfo( "sh", "-c 'openssl req -x509 -newkey rsa:2048 -nodes -subj /CN=www.pelrovo.example -keyout " + pem + " -out " + pem + ".crt"
			+ " && openssl pkcs12 -export -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -inkey " + pem + " -in " + pem + ".crt -out " + pem + ".pfx'") { UseShellExecute = false }).WaitForExit();
		return new X509Certificate2( pem + ".pfx", "");
	}

	// Reads a request's head and answers it.
	static void Answer( Stream stream, string status, string body)
	{
		// Discards lines up to the blank line that ends the request head. Content-Length counts
		// characters, which matches the bytes sent only for ASCII bodies.
		for ( StreamReader r = new StreamReader( stream); r.ReadLine().Length > 0; ) { }
		byte[] reply = Encoding.UTF8.GetBytes( "HTTP/1.0 " + status + "\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
		stream.Write( reply, 0, reply.Length);
	}

	RciSettings Saved()
	{
		using ( TextReader r = new StreamReader( Path.Combine( rci, "user.config")))
			return ( RciSettings ) new XmlSerializer( typeof( RciSettings)).Deserialize( r);
	}

	[Fact]
	public void StartReadsSettingsWritesLogAndAddsDropDownItems()
	{
		// Move to Spam is set, so the settings read back must show post_process 2 and Spam's
		// EntryID, and the log file must sit in the same RCI folder.
		Start( 2, spam.EntryID);
		Assert.Equal( "spam@pelrovo.example", module.AppSettings.address_list);
		Assert.Equal( 2, module.AppSettings.post_process);
		Assert.Equal( spam.EntryID, module.AppSettings.entryid);
		Assert.Contains( "PelroVo: Starting up", File.ReadAllText( Path.Combine( rci, "RCI.log")));
		foreach ( string caption in new[] { "Configure Settings", "View Quarantine", "Contact Tech Support", "Check for Updates" })
			Button<ADXOlExplorerCommandBar>( caption);
	}

	[Fact]
	public void RegisterWritesAndUnregisterRemovesTheAddinKey()
	{
		AddinModule.AddinRegister( typeof( AddinModule));
		using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( Key))
			Assert.Equal( 3, key.GetValue( "LoadBehavior"));
		AddinModule.AddinUnregister( typeof( AddinModule));
		Assert.Null( Registry.LocalMachine.OpenSubKey( Key));
	}

	[Fact]
	public void ReportFromExplorerSendsOneReportAndSavesTurnedOffAcknowledge()
	{
		Start( acknowledge: true);
		// Ticks "Don't show this again" in the thank-you dialog; the test then expects the add-in
		// to have saved Acknowledge as false.
		answer = f => { if ( f is AcknowledgeDlg) (( AcknowledgeDlg ) f).TurnOffDlg.Checked = true; return DialogResult.OK; };
		Select( 2);
		Button<ADXOlExplorerCommandBar>( "Report Spam").Execute();
		Outlook._MailItem report = sent.Items.Single();
		Assert.Equal( "spam@pelrovo.example", report.To);
		// After the repair, each attachment's second line is "Subject: Offer n\r"; Trim removes
		// the \r and Substring(9) removes "Subject: ", leaving "Offer 1" and "Offer 2".
		Assert.Equal( new[] { "Offer 1", "Offer 2" }, report.Attachments.Values.Select( a => a.Split( '\n')[1].Trim().Substring( 9)));
		Assert.Contains( "\r\n\r\nBuy now", report.Attachments.Values.First());
		// No post-process setting was written, so the default keeps all three mails in the Inbox.
		Assert.Equal( 3, inbox.Items.Count);
		Assert.False( Saved().Acknowledge);
	}

	[Theory]
	[InlineData( 1)]
	[InlineData( 2)]
	public void ReportFromRibbonDeletesOrMovesTheReported( int postProcess)
	{
		Start( postProcess, spam.EntryID);
		Select( 2);
		Ribbon( "Report Spam", app.ActiveExplorer());
		Assert.Single( sent.Items);
		// Code 1 sends both reported mails to Deleted Items and code 2 to Spam, leaving the third
		// in the Inbox.
		Assert.Equal( 2, ( postProcess == 1 ? deleted : spam).Items.Count);
		Assert.Single( inbox.Items);
	}

	[Fact]
	public void ReportRulesNothingSelectedOverTheLimitAndUnsendable()
	{
		Start( 1);
		Button<ADXOlExplorerCommandBar>( "Report Spam").Execute();
		Assert.Contains( Resource( "No_Messages_Selected"), shown.ToString());
		Assert.Empty( sent.Items);

		// A limit of 1 with two selected: a warning, one attachment, and only that one mail
		// deleted.
		module.AppSettings.message_limit = 1;
		Select( 2);
		Button<ADXOlExplorerCommandBar>( "Report Spam").Execute();
		Assert.Contains( "Only 1 messages will be sent", shown.ToString());
		Assert.Single( sent.Items.Single().Attachments);
		Assert.Single( deleted.Items);

		// The first mail, already in Deleted Items, stays selected. A report that went out would
		// delete it again and remove it for good, so a count still at one shows the failed send
		// post-processed nothing.
		module.AppSettings.address_list = "";
		Button<ADXOlExplorerCommandBar>( "Report Spam").Execute();
		Assert.Single( deleted.Items);
	}

	[Fact]
	public void AReportThatFailsTurnsTheSecurityWarningsBackOn()
	{
		Start();
		// A folder where the copy of the message is saved makes saving it fail.
		Environment.SetEnvironmentVariable( "TEMP", Path.GetTempPath());
		string copy = Path.Combine( Path.GetTempPath(), "PelroVo_report_0.eml");
		File.Delete( copy);
		Directory.CreateDirectory( copy);
		Select( 1);
		Record.Exception( () => Button<ADXOlExplorerCommandBar>( "Report Spam").Execute());
		bool offAfterExplorer = new AddinExpress.Outlook.SecurityManager().DisableOOMWarnings;
		// Opening the first Inbox mail makes it the active inspector that the inspector bar's
		// button reports.
		inbox.Items[0].Display( false);
		Record.Exception( () => Button<ADXOlInspectorCommandBar>( "Report Spam").Execute());
		Directory.Delete( copy);
		Assert.False( offAfterExplorer);
		Assert.False( new AddinExpress.Outlook.SecurityManager().DisableOOMWarnings);
	}

	[Fact]
	public void ReportFromOpenMessageDeletesItWhenSentOrFindsNoMoveFolder()
	{
		Start( 1);
		inbox.Items[0].Display( false);
		// The open mail is the context, and with code 1 it goes to Deleted Items.
		Ribbon( "Report Spam", app.ActiveInspector());
		Assert.Single( sent.Items.Single().Attachments);
		Assert.Single( deleted.Items);

		// Start(1) wrote no move folder, so code 2 shows the not-found message and both remaining
		// mails stay.
		module.AppSettings.post_process = 2;
		inbox.Items[0].Display( false);
		Button<ADXOlInspectorCommandBar>( "Report Spam").Execute();
		Assert.Contains( Resource( "Move_Folder_Not_Found"), shown.ToString());
		Assert.Equal( 2, inbox.Items.Count);

		module.AppSettings.post_process = 1;
		module.AppSettings.address_list = "";
		Button<ADXOlInspectorCommandBar>( "Report Spam").Execute();
		Assert.Equal( 2, inbox.Items.Count);
	}

	[Fact]
	public void InspectorBarShowsForReceivedMailOnly()
	{
		Start();
		ADXCommandBar bar = module.GetContainer().Components.OfType<ADXOlInspectorCommandBar>().Single();
		inbox.Items[0].Display( false);
		Assert.True( bar.Visible);
		(( Outlook._MailItem ) app.CreateItem( Outlook.OlItemType.olMailItem)).Display( false);
		Assert.False( bar.Visible);
		inbox.Items[0].Display( false);
		// With inspector_enabled false the bar stays hidden even for a received mail.
		module.AppSettings.inspector_enabled = false;
		inbox.Items[0].Display( false);
		Assert.False( bar.Visible);
	}

	[Fact]
	public void ConfigureSettingsSavesTheDialogsValuesForTheNextStart()
	{
		Start();
		answer = f =>
		{
			if ( f is Options)
			{
				(( ComboBox ) f.Controls["MoveFolder"]).SelectedItem = spam;
				(( ComboBox ) f.Controls["PostProcess"]).SelectedIndex = 2;
			}
			return DialogResult.OK;
		};
		Button<ADXOlExplorerCommandBar>( "Configure Settings").Execute();
		Assert.Equal( spam.EntryID, Saved().Entryid);

		// Start with defaults writes no file, so the second start reads what the dialog saved, and
		// the report then moves the one selected mail to Spam.
		Start();
		Assert.Equal( 2, module.AppSettings.post_process);
		Select( 1);
		Button<ADXOlExplorerCommandBar>( "Report Spam").Execute();
		Assert.Single( spam.Items);
	}

	[Fact]
	public void ConfigureSettingsCancelKeepsAndAGoneFolderIsCleared()
	{
		// No folder has this EntryID, so starting shows the move-folder error.
		Start( 2, "\\Mailbox\\Gone");
		Assert.Contains( Resource( "Set_Move_Folder_Error"), shown.ToString());
		// Cancel must leave user.config as Start wrote it, while OK saves an empty EntryID.
		answer = f => f is Options ? DialogResult.Cancel : DialogResult.OK;
		Ribbon( "Configure Settings", app.ActiveExplorer());
		Assert.Equal( "\\Mailbox\\Gone", Saved().Entryid);

		answer = f => DialogResult.OK;
		Ribbon( "Configure Settings", app.ActiveExplorer());
		Assert.Equal( "", Saved().Entryid);
	}

	[Fact]
	public void ContactTechSupportOpensANewMail()
	{
		Start();
		Button<ADXOlExplorerCommandBar>( "Contact Tech Support").Execute();
		// The new mail is read back through the inspector its Display made active.
		Outlook._MailItem mail = ( Outlook._MailItem ) app.ActiveInspector().CurrentItem;
		Assert.Equal( "support@pelrovo.example", mail.To);
		Assert.Equal( "OP Support Request", mail.Subject);
	}

	[Theory]
	[InlineData( "200 OK", "<Version>9.0</Version><URL>http://pelrovo.example/new.msi</URL>", "A newer version is available (9.0)")]
	[InlineData( "200 OK", "<Version>1.0.0.0</Version><URL>http://pelrovo.example/new.msi</URL>", "You have the latest version 1.0.0.0")]
	[InlineData( "404 Not Found", "", "Update_Check_Error")]
	[InlineData( "200 OK", "<URL>http://pelrovo.example/new.msi</URL>", "Update_Check_Error")]
	[InlineData( "200 OK", "<Version>9.0</Version><URL>ftp://pelrovo.example/new.msi</URL>", "Update_Check_Error")]
	public void CheckForUpdatesAgainstTheUpdateServer( string status, string updates, string expected)
	{
		Start();
		// Port 0 takes a free port. As the default web proxy, this listener receives the HTTPS
		// request as a CONNECT, and the callback accepts only a server certificate with the test
		// certificate's hash.
		TcpListener server = new TcpListener( IPAddress.Loopback, 0);
		server.Start();
		WebRequest.DefaultWebProxy = new WebProxy( "http://127.0.0.1:" + (( IPEndPoint ) server.LocalEndpoint).Port);
		ServicePointManager.ServerCertificateValidationCallback = ( s, c, chain, errors) => c.GetCertHashString() == certificate.GetCertHashString();
		// The proxy opens a tunnel, in which the server speaks TLS.
		Task.Run( () =>
		{
			using ( TcpClient client = server.AcceptTcpClient())
			using ( SslStream tls = new SslStream( client.GetStream()))
			{
				// Answers the CONNECT on the raw stream, then speaks TLS inside the tunnel and
				// answers the request with status and body wrapped in <Updates>.
				Answer( client.GetStream(), "200 Connection established", "");
				tls.AuthenticateAsServer( certificate);
				Answer( tls, status, "<Updates>" + updates + "</Updates>");
			}
		});
		Button<ADXOlExplorerCommandBar>( "Check for Updates").Execute();
		server.Stop();
		Assert.Contains( Resource( expected) ?? expected, shown.ToString());
	}
}
