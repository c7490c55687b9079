/*
 * Last wizard step, which shows only advice text. Previous moves wizard.Step back one and Finish
 * sets it to 5, each after setting DialogResult so the modal form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenvaLio.ConfigurationWizard {
	/// <summary>
	/// Step 4: advice on recording voice tags; Finish ends the wizard.
	/// </summary>
	public class VoiceTagForm : System.Windows.Forms.Form {
		private Wizard wizard;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button b_next;
		private System.Windows.Forms.Button b_prev;
		private System.ComponentModel.Container components = null;

		public VoiceTagForm(Wizard wizard){
			InitializeComponent();
			this.wizard = wizard;
		}

		protected override void Dispose( bool disposing ){
			if( disposing ){
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent(){
			this.label1 = new System.Windows.Forms.Label();
			this.b_prev = new System.Windows.Forms.Button();
			this.b_next = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(368, 160);
			this.label1.TabIndex = 0;
			this.label1.Text = "zenvalio is configured. Now record a voice tag for each contact you want to call by voice: select the contact in the Contacts list, press Record, and after the tone say the name clearly into the headset. Record in a quiet place, with the headset you will call with, and make sure different tags sound different. Then press the headset button, wait for the tone and say the name to call.";
			// 
			// b_prev
			// 
			this.b_prev.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_prev.Location = new System.Drawing.Point(224, 184);
			this.b_prev.Name = "b_prev";
			this.b_prev.TabIndex = 2;
			this.b_prev.Text = "Previous";
			this.b_prev.Click += new System.EventHandler(this.b_prev_Click);
			// 
			// b_next
			// 
			this.b_next.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_next.Location = new System.Drawing.Point(304, 184);
			this.b_next.Name = "b_next";
			this.b_next.TabIndex = 1;
			this.b_next.Text = "Finish";
			this.b_next.Click += new System.EventHandler(this.b_next_Click);
			// 
			// VoiceTagForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 226);
			this.ControlBox = false;
			this.Controls.Add(this.b_next);
			this.Controls.Add(this.b_prev);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "VoiceTagForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "zenvalio Configuration Wizard - Voice Tags";
			this.ResumeLayout(false);

		}
		#endregion

		private void b_prev_Click(object sender, System.EventArgs e){
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			wizard.Step = wizard.Step - 1;
		}

		private void b_next_Click(object sender, System.EventArgs e){
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			// Step 5 is also the step the other forms' skip buttons set; unlike them, Finish does
			// not set wizard.Aborted.
			wizard.Step = 5;
		}
	} // class VoiceTagForm
} // namespace ZenvaLio.ConfigurationWizard
