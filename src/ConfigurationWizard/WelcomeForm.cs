/*
 * Shows the wizard's introductory page and reports the user's choice through the shared Wizard
 * object. Next increments Step (1 to 2 when Run shows it). The skip button jumps Step to 5 and
 * sets Aborted. Both buttons close the dialog with OK, so Run's loop goes on and reads the new
 * Step.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenvaLio.ConfigurationWizard {
	public class WelcomeForm : System.Windows.Forms.Form {
		private Wizard wizard;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button b_finish;
        private System.Windows.Forms.Button b_next;
        private Button b_prev;
        private System.ComponentModel.Container components = null;

		public WelcomeForm(Wizard wizard){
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WelcomeForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.b_prev = new System.Windows.Forms.Button();
            this.b_next = new System.Windows.Forms.Button();
            this.b_finish = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(320, 23);
            this.label1.TabIndex = 0;
            this.label1.Text = "Congratulations, zenvalio has been installed on your computer.";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(248, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Before you can start using zenvalio, please:";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
            this.label3.Location = new System.Drawing.Point(24, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(296, 23);
            this.label3.TabIndex = 2;
            this.label3.Text = "1. Pair your headset(s)";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
            this.label4.Location = new System.Drawing.Point(24, 88);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(296, 23);
            this.label4.TabIndex = 3;
            this.label4.Text = "2. Configure the audio devices to Bluetooth audio";
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
            this.label5.Location = new System.Drawing.Point(24, 112);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(360, 23);
            this.label5.TabIndex = 4;
            this.label5.Text = "3. Record voice tags for your Skype contacts, to enable voice dialling";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
            this.label6.Location = new System.Drawing.Point(8, 144);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(368, 23);
            this.label6.TabIndex = 5;
            this.label6.Text = "This wizard will help you configure zenvalio for optimal performance.";
            // 
            // b_prev
            // 
            this.b_prev.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.b_prev.Location = new System.Drawing.Point(224, 184);
            this.b_prev.Name = "b_prev";
            this.b_prev.TabIndex = 2;
            this.b_prev.Text = "Previous";
            this.b_prev.Visible = false;
            // 
            // b_next
            // 
            this.b_next.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.b_next.Location = new System.Drawing.Point(304, 184);
            this.b_next.Name = "b_next";
            this.b_next.TabIndex = 0;
            this.b_next.Text = "Next";
            this.b_next.Click += new System.EventHandler(this.b_next_Click);
            // 
            // b_finish
            // 
            this.b_finish.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.b_finish.Location = new System.Drawing.Point(16, 184);
            this.b_finish.Name = "b_finish";
            this.b_finish.Size = new System.Drawing.Size(184, 23);
            this.b_finish.TabIndex = 1;
            this.b_finish.Text = "No thank you, I know how to do it";
            this.b_finish.Click += new System.EventHandler(this.b_finish_Click);
            // 
            // WelcomeForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(392, 226);
            this.ControlBox = false;
            this.Controls.Add(this.b_finish);
            this.Controls.Add(this.b_next);
            this.Controls.Add(this.b_prev);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WelcomeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "zenvalio Configuration Wizard";
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Step 5 ends Run's loop. Aborted records that the steps were skipped, since the OK result
		/// alone looks the same as finishing.
		/// </summary>
		private void b_finish_Click(object sender, System.EventArgs e){
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.wizard.Step = 5;
			wizard.Aborted = true;
		}

		private void b_next_Click(object sender, System.EventArgs e){
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			wizard.Step = wizard.Step + 1;
		}
	} // class WelcomeForm
} // namespace ZenvaLio.ConfigurationWizard
