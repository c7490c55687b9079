using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenvaLio
{
	/// <summary>
	/// What an error dialog shows: its title, the message for the user, where the error happened
	/// and the details.
	/// </summary>
	public class ShowErrorInfo
	{
		public string Title = "";
		public string Caption = "";
		public string Context = "";
		public string Description = "";
	}

	/// <summary>
	/// The error dialog: the caption, the details below it, and a close button.
	/// </summary>
	public class ShowErrorForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label l_caption;
		private System.Windows.Forms.TextBox tb_details;
		private System.Windows.Forms.Button b_close;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ShowErrorForm(ShowErrorInfo info)
		{
			InitializeComponent();
			Text = info.Title;
			l_caption.Text = info.Caption;
			tb_details.Text = info.Context + "\r\n" + info.Description;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.l_caption = new System.Windows.Forms.Label();
			this.tb_details = new System.Windows.Forms.TextBox();
			this.b_close = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// l_caption
			// 
			this.l_caption.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_caption.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
			this.l_caption.Location = new System.Drawing.Point(8, 8);
			this.l_caption.Name = "l_caption";
			this.l_caption.Size = new System.Drawing.Size(456, 48);
			this.l_caption.TabIndex = 0;
			// 
			// tb_details
			// 
			this.tb_details.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tb_details.Location = new System.Drawing.Point(8, 64);
			this.tb_details.Multiline = true;
			this.tb_details.Name = "tb_details";
			this.tb_details.ReadOnly = true;
			this.tb_details.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb_details.Size = new System.Drawing.Size(456, 160);
			this.tb_details.TabIndex = 1;
			// 
			// b_close
			// 
			this.b_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.b_close.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.b_close.Location = new System.Drawing.Point(389, 232);
			this.b_close.Name = "b_close";
			this.b_close.TabIndex = 2;
			this.b_close.Text = "Close";
			// 
			// ShowErrorForm
			// 
			this.AcceptButton = this.b_close;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(472, 264);
			this.Controls.Add(this.b_close);
			this.Controls.Add(this.tb_details);
			this.Controls.Add(this.l_caption);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShowErrorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
