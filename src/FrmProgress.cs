using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SolveSudoku
{
	/// <summary>
	/// Summary description for FrmProgress.
	/// </summary>
	public class FrmProgress : System.Windows.Forms.Form
	{
		/// <summary>
		/// Public so the generating form can set Maximum and step Value directly.
		/// </summary>
		public System.Windows.Forms.ProgressBar Progress;

		/// <summary>
		/// Set only after the user confirms and never reset, so each generation run needs a new
		/// form.
		/// </summary>
		private bool abort;

		private System.Windows.Forms.Button btAbort;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FrmProgress()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			abort = false;
		}

		/// <summary>
		/// Polled by the generating loop before each game, so an abort takes effect after the game
		/// in progress.
		/// </summary>
		public bool Abort
		{
			get { return abort; }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Progress = new System.Windows.Forms.ProgressBar();
			this.btAbort = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Progress
			// 
			this.Progress.Location = new System.Drawing.Point(8, 8);
			this.Progress.Name = "Progress";
			this.Progress.Size = new System.Drawing.Size(304, 23);
			this.Progress.TabIndex = 0;
			// 
			// btAbort
			// 
			this.btAbort.Location = new System.Drawing.Point(320, 8);
			this.btAbort.Name = "btAbort";
			this.btAbort.TabIndex = 1;
			this.btAbort.Text = "Abort";
			this.btAbort.Click += new System.EventHandler(this.btAbort_Click);
			// 
			// FrmProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(402, 36);
			this.ControlBox = false;
			this.Controls.Add(this.btAbort);
			this.Controls.Add(this.Progress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FrmProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Progress";
			this.ResumeLayout(false);

		}
		#endregion

		private void btAbort_Click(object sender, System.EventArgs e)
		{
			DialogResult result = MessageBox.Show("Do you really want to abort?",
				"Confirm",
				MessageBoxButtons.OKCancel);

			if (result == DialogResult.OK)
				abort = true;
		}
	}
}
