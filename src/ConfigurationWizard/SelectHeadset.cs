/*
 * Wizard step that lists the headsets the Bluetooth stack reports and stores the chosen one's
 * address in the shared Wizard object. SearchHeadsets refills the list on load, on Search again,
 * and after a successful pairing wizard. It may also start the pairing wizard itself when the list
 * is empty. The navigation buttons set DialogResult and move wizard.Step as in the other steps;
 * only Next saves the choice.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenvaLio.ConfigurationWizard {
	/// <summary>
	/// Step 2: choose the headset among those paired with the Bluetooth stack.
	/// </summary>
	public class SelectHeadset : System.Windows.Forms.Form {
		private Wizard wizard;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lb_headsets;
		private System.Windows.Forms.Button b_search;
		private System.Windows.Forms.Button b_pairingWizard;
		private System.Windows.Forms.Button b_finish;
		private System.Windows.Forms.Button b_next;
		private System.Windows.Forms.Button b_prev;
		private System.ComponentModel.Container components = null;

		public SelectHeadset(Wizard wizard){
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
			this.lb_headsets = new System.Windows.Forms.ListBox();
			this.b_search = new System.Windows.Forms.Button();
			this.b_pairingWizard = new System.Windows.Forms.Button();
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
			this.label1.Text = "Select the headset you want to use with zenvalio. Turn the headset on; if it is not listed, pair it with the Pairing Wizard.";
			// 
			// lb_headsets
			// 
			this.lb_headsets.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lb_headsets.Location = new System.Drawing.Point(8, 48);
			this.lb_headsets.Name = "lb_headsets";
			this.lb_headsets.Size = new System.Drawing.Size(272, 95);
			this.lb_headsets.TabIndex = 1;
			// 
			// b_search
			// 
			this.b_search.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_search.Location = new System.Drawing.Point(288, 48);
			this.b_search.Name = "b_search";
			this.b_search.Size = new System.Drawing.Size(96, 23);
			this.b_search.TabIndex = 2;
			this.b_search.Text = "Search again";
			this.b_search.Click += new System.EventHandler(this.b_search_Click);
			// 
			// b_pairingWizard
			// 
			this.b_pairingWizard.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_pairingWizard.Location = new System.Drawing.Point(288, 80);
			this.b_pairingWizard.Name = "b_pairingWizard";
			this.b_pairingWizard.Size = new System.Drawing.Size(96, 23);
			this.b_pairingWizard.TabIndex = 3;
			this.b_pairingWizard.Text = "Pairing Wizard";
			this.b_pairingWizard.Click += new System.EventHandler(this.b_pairingWizard_Click);
			// 
			// b_prev
			// 
			this.b_prev.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_prev.Location = new System.Drawing.Point(224, 184);
			this.b_prev.Name = "b_prev";
			this.b_prev.TabIndex = 5;
			this.b_prev.Text = "Previous";
			this.b_prev.Click += new System.EventHandler(this.b_prev_Click);
			// 
			// b_next
			// 
			this.b_next.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_next.Location = new System.Drawing.Point(304, 184);
			this.b_next.Name = "b_next";
			this.b_next.TabIndex = 4;
			this.b_next.Text = "Next";
			this.b_next.Click += new System.EventHandler(this.b_next_Click);
			// 
			// b_finish
			// 
			this.b_finish.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.b_finish.Location = new System.Drawing.Point(16, 184);
			this.b_finish.Name = "b_finish";
			this.b_finish.Size = new System.Drawing.Size(184, 23);
			this.b_finish.TabIndex = 6;
			this.b_finish.Text = "No thank you, I know how to do it";
			this.b_finish.Click += new System.EventHandler(this.b_finish_Click);
			// 
			// SelectHeadset
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 226);
			this.ControlBox = false;
			this.Controls.Add(this.b_finish);
			this.Controls.Add(this.b_next);
			this.Controls.Add(this.b_prev);
			this.Controls.Add(this.b_pairingWizard);
			this.Controls.Add(this.b_search);
			this.Controls.Add(this.lb_headsets);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SelectHeadset";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "zenvalio Configuration Wizard - Headset";
			this.Load += new System.EventHandler(this.SelectHeadset_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lists the paired headsets, selecting the wizard's current one; with none found the
		/// pairing wizard is offered.
		/// </summary>
		private void SearchHeadsets(){
			lb_headsets.Items.Clear();
			wizard.BT.SearchHeadsets();
			HeadsetCollection headsets = wizard.BT.Headsets;
			for (int i = 0; i < headsets.Count; i++){
				// A headset is shown as its address alone when the name is empty, else as
				// Name(Address).
				lb_headsets.Items.Add(headsets[i].Name == "" ? headsets[i].Address : headsets[i].Name + "(" + headsets[i].Address + ")");
				// The first headset stays selected until the saved address turns up: with A, B, C
				// and B saved, i=0 selects A, i=1 selects B, and i=2 keeps B.
				if (headsets[i].Address == wizard.Headset || lb_headsets.SelectedIndex == -1)
					lb_headsets.SelectedIndex = i;
			}
			// A successful pairing leads back here, so while there is still no headset the
			// question is asked again until the user answers No.
			if (headsets.Count == 0 && MessageBox.Show(this, "No paired headset found. Would you like to run pairing wizard now?", "No headset", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				b_pairingWizard_Click(this, null);
		}

		private void SelectHeadset_Load(object sender, System.EventArgs e){
			SearchHeadsets();
		}

		private void b_search_Click(object sender, System.EventArgs e){
			SearchHeadsets();
		}

		private void b_pairingWizard_Click(object sender, System.EventArgs e){
			if (Bluetooth.BTPairingWizard())
				SearchHeadsets();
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
			if (lb_headsets.SelectedIndex != -1)
				wizard.Headset = wizard.BT.Headsets[lb_headsets.SelectedIndex].Address;
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			wizard.Step = wizard.Step + 1;
		}
	} // class SelectHeadset
} // namespace ZenvaLio.ConfigurationWizard
