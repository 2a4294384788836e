/*
 * A fixed-size dialog that thanks the user for a report; OK closes it with DialogResult.OK and
 * Enter presses OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PelroVo
{
	// Thanks the user for a report.
	public class AcknowledgeDlg : Form
	{
		/// <summary>
		/// Public so that whoever shows the dialog can read Checked once it has closed.
		/// </summary>
		public CheckBox TurnOffDlg;

		public AcknowledgeDlg()
		{
			Label message = new Label { Text = "Thank you. The messages were reported to PelroVo as spam.", Bounds = new Rectangle( 12, 12, 300, 36) };
			TurnOffDlg = new CheckBox { Text = "Don't show this again", Bounds = new Rectangle( 12, 52, 200, 24) };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle( 237, 84, 75, 24) };

			Controls.AddRange( new Control[] { message, TurnOffDlg, ok });
			AcceptButton = ok;
			Text = PelroVo.Properties.Resources.Dialog_Title_PelroVo;
			ClientSize = new Size( 324, 120);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
		}
	}
}
