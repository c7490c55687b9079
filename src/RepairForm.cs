/*
 * Shows a fixed dialog that offers to restart the Bluetooth stack. Repair calls
 * Bluetooth.BTRestart and then sets DialogResult to OK, which closes a modal dialog. Close carries
 * DialogResult Cancel and is the CancelButton, so Escape also cancels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenvaLio
{
	/// <summary>
	/// Shown on a headset error: offers to restart the Bluetooth stack.
	/// </summary>
	public class RepairForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button b_repair;
		private System.Windows.Forms.Button b_close;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RepairForm()
		{
			InitializeComponent();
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
			this.label1 = new System.Windows.Forms.Label();
			this.b_repair = new System.Windows.Forms.Button();
			this.b_close = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 48);
			this.label1.TabIndex = 0;
			this.label1.Text = "The Bluetooth headset reported an error. Press Repair to restart the Bluetooth stack, then wait until the headset connects again.";
			// 
			// b_repair
			// 
			this.b_repair.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_repair.Location = new System.Drawing.Point(224, 64);
			this.b_repair.Name = "b_repair";
			this.b_repair.TabIndex = 0;
			this.b_repair.Text = "Repair";
			this.b_repair.Click += new System.EventHandler(this.b_repair_Click);
			// 
			// b_close
			// 
			this.b_close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.b_close.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_close.Location = new System.Drawing.Point(304, 64);
			this.b_close.Name = "b_close";
			this.b_close.TabIndex = 1;
			this.b_close.Text = "Close";
			// 
			// RepairForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.b_close;
			this.ClientSize = new System.Drawing.Size(392, 98);
			this.ControlBox = false;
			this.Controls.Add(this.b_close);
			this.Controls.Add(this.b_repair);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "RepairForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "zenvalio Headset Error";
			this.ResumeLayout(false);

		}
		#endregion

		private void b_repair_Click(object sender, System.EventArgs e)
		{
			Bluetooth.BTRestart();
			// Set only after BTRestart returns, so the dialog stays open while the restart runs,
			// and stays open if it throws.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}
	}
}
