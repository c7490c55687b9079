/*
 * Wizard step that lists the audio input devices and stores the chosen one, plus the manage-audio
 * option, in the shared Wizard object. The Load handler fills the controls from the wizard's
 * current values. Each button sets DialogResult, which closes a form shown modally, and then moves
 * wizard.Step back, forward, or to 5 with Aborted set. Only Next writes the controls back to the
 * wizard.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenvaLio.ConfigurationWizard {
	/// <summary>
	/// Step 3: choose the Bluetooth audio device, and whether zenvalio manages Skype's audio devices.
	/// </summary>
	public class SelectAudioDevice : System.Windows.Forms.Form {
		private Wizard wizard;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cb_audioDev;
		private System.Windows.Forms.CheckBox cb_manageAudio;
		private System.Windows.Forms.Button b_finish;
		private System.Windows.Forms.Button b_next;
		private System.Windows.Forms.Button b_prev;
		private System.ComponentModel.Container components = null;

		public SelectAudioDevice(Wizard wizard){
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
			this.cb_audioDev = new System.Windows.Forms.ComboBox();
			this.cb_manageAudio = new System.Windows.Forms.CheckBox();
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
			this.label1.Size = new System.Drawing.Size(368, 32);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select the audio device of your Bluetooth headset. zenvalio switches Skype to it during calls.";
			// 
			// cb_audioDev
			// 
			this.cb_audioDev.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_audioDev.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cb_audioDev.Location = new System.Drawing.Point(8, 56);
			this.cb_audioDev.Name = "cb_audioDev";
			this.cb_audioDev.Size = new System.Drawing.Size(368, 21);
			this.cb_audioDev.TabIndex = 1;
			// 
			// cb_manageAudio
			// 
			this.cb_manageAudio.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cb_manageAudio.ForeColor = System.Drawing.Color.FromArgb(12, 82, 153);
			this.cb_manageAudio.Location = new System.Drawing.Point(8, 96);
			this.cb_manageAudio.Name = "cb_manageAudio";
			this.cb_manageAudio.Size = new System.Drawing.Size(368, 32);
			this.cb_manageAudio.TabIndex = 2;
			this.cb_manageAudio.Text = "Allow zenvalio to manage your skype audio devices (recommended)";
			// 
			// b_prev
			// 
			this.b_prev.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_prev.Location = new System.Drawing.Point(224, 184);
			this.b_prev.Name = "b_prev";
			this.b_prev.TabIndex = 4;
			this.b_prev.Text = "Previous";
			this.b_prev.Click += new System.EventHandler(this.b_prev_Click);
			// 
			// b_next
			// 
			this.b_next.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_next.Location = new System.Drawing.Point(304, 184);
			this.b_next.Name = "b_next";
			this.b_next.TabIndex = 3;
			this.b_next.Text = "Next";
			this.b_next.Click += new System.EventHandler(this.b_next_Click);
			// 
			// b_finish
			// 
			this.b_finish.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_finish.Location = new System.Drawing.Point(16, 184);
			this.b_finish.Name = "b_finish";
			this.b_finish.Size = new System.Drawing.Size(184, 23);
			this.b_finish.TabIndex = 5;
			this.b_finish.Text = "No thank you, I know how to do it";
			this.b_finish.Click += new System.EventHandler(this.b_finish_Click);
			// 
			// SelectAudioDevice
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 226);
			this.ControlBox = false;
			this.Controls.Add(this.b_finish);
			this.Controls.Add(this.b_next);
			this.Controls.Add(this.b_prev);
			this.Controls.Add(this.cb_manageAudio);
			this.Controls.Add(this.cb_audioDev);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SelectAudioDevice";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "zenvalio Configuration Wizard - Audio Device";
			this.Load += new System.EventHandler(this.SelectAudioDevice_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lists the audio input devices and selects the wizard's device, else the first one the
		/// Bluetooth stack recognises.
		/// </summary>
		private void SelectAudioDevice_Load(object sender, System.EventArgs e){
			StringList devices = Win32.GetAudioInDevices();
			for (int i = 0; i < devices.Count; i++){
				cb_audioDev.Items.Add(devices[i]);
				// A saved device is selected wherever it appears in the list. With no saved
				// device, the first name the Bluetooth stack accepts is taken, and later accepted
				// names are ignored because SelectedIndex is no longer -1. A saved name that isn't
				// in the list leaves nothing selected.
				if (devices[i] == wizard.AudioDevice || (wizard.AudioDevice == "" && cb_audioDev.SelectedIndex == -1 && wizard.BT.TestAudioDeviceName(devices[i])))
					cb_audioDev.SelectedIndex = i;
			}
			cb_manageAudio.Checked = wizard.ManageAudio;
		}

		private void b_finish_Click(object sender, System.EventArgs e){
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.wizard.Step = 5;
			wizard.Aborted = true;
		}

		private void b_prev_Click(object sender, System.EventArgs e){
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			wizard.Step = wizard.Step - 1;
		}

		private void b_next_Click(object sender, System.EventArgs e){
			// With the DropDownList style, Text is the selected item's text; with no selection the
			// wizard keeps its device.
			if (cb_audioDev.SelectedIndex != -1)
				wizard.AudioDevice = cb_audioDev.Text;
			wizard.ManageAudio = cb_manageAudio.Checked;
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			wizard.Step = wizard.Step + 1;
		}
	} // class SelectAudioDevice
} // namespace ZenvaLio.ConfigurationWizard
