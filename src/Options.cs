/*
 * A dialog prefilled from an RciSettings: a drop-down of every folder of every store, depth first,
 * showing each folder's path, the choice of what a report does by index, and two check boxes. The
 * constructor selects the folder whose EntryID and StoreID both match the given settings.
 * GetSettings builds a new RciSettings from the controls and keeps the given IDs when no folder is
 * selected. The given settings are only read, never changed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PelroVo
{
	// Configure Settings: the move folder and what a report does.
	public class Options : Form
	{
		private readonly RciSettings _settings;
		/// <summary>
		/// The Name values let callers find the boxes through Controls["MoveFolder"] and the like;
		/// FolderPath shows, for example, "\Mailbox\Inbox".
		/// </summary>
		private readonly ComboBox MoveFolder = new ComboBox { Name = "MoveFolder", DisplayMember = "FolderPath", DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle( 150, 12, 230, 24) };
		/// <summary>
		/// Item order matches the stored codes (0 keep, 1 delete, 2 move), so the index is saved as
		/// it is.
		/// </summary>
		private readonly ComboBox PostProcess = new ComboBox { Name = "PostProcess", DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle( 150, 44, 230, 24), Items = { "Keep them", "Delete them", "Move them to the move folder" } };
		private readonly CheckBox SentItems = new CheckBox { Name = "SentItems", Text = "Keep a copy of each report in Sent Items", Bounds = new Rectangle( 12, 76, 368, 24) };
		private readonly CheckBox Acknowledge = new CheckBox { Name = "Acknowledge", Text = "Thank me after each report", Bounds = new Rectangle( 12, 104, 368, 24) };

		public Options( Outlook._Application application, RciSettings settings)
		{
			_settings = settings;
			foreach ( Outlook.MAPIFolder store in application.Session.Folders)
				AddFolder( store);
			// A stored value above 2, or below -1, makes the SelectedIndex setter throw
			// ArgumentOutOfRangeException; -1 leaves nothing selected.
			PostProcess.SelectedIndex = settings.PostProcess;
			SentItems.Checked = settings.SentItems;
			Acknowledge.Checked = settings.Acknowledge;

			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle( 224, 140, 75, 24) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle( 305, 140, 75, 24) };
			Controls.AddRange( new Control[] {
				new Label { Text = "Move folder:", Bounds = new Rectangle( 12, 15, 130, 20) }, MoveFolder,
				new Label { Text = "Reported messages:", Bounds = new Rectangle( 12, 47, 130, 20) }, PostProcess,
				SentItems, Acknowledge, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
			Text = "PelroVo Settings";
			ClientSize = new Size( 392, 176);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
		}

		private void AddFolder( Outlook.MAPIFolder folder)
		{
			MoveFolder.Items.Add( folder);
			// Both IDs must match; when no folder does, nothing is selected and GetSettings falls
			// back to the stored IDs.
			if ( folder.EntryID == _settings.Entryid && folder.StoreID == _settings.Storeid)
				MoveFolder.SelectedItem = folder;
			foreach ( Outlook.MAPIFolder sub in folder.Folders)
				AddFolder( sub);
		}

		// The settings as the user left them; the move folder stays as given when none is chosen.
		public RciSettings GetSettings()
		{
			Outlook.MAPIFolder folder = MoveFolder.SelectedItem as Outlook.MAPIFolder;
			RciSettings settings = new RciSettings();
			settings.Entryid = folder != null ? folder.EntryID : _settings.Entryid;
			settings.Storeid = folder != null ? folder.StoreID : _settings.Storeid;
			settings.PostProcess = PostProcess.SelectedIndex;
			settings.SentItems = SentItems.Checked;
			settings.Acknowledge = Acknowledge.Checked;
			return settings;
		}
	}
}
