/*
 * Drives a sequence of modal step dialogs, showing the form that matches the shared Step number
 * until Step reaches 5. Each step form gets this Wizard, changes Step to pick what comes next, and
 * stores the user's choices in the public fields for later steps and the caller.
 */
using System.Windows.Forms;

namespace ZenvaLio.ConfigurationWizard {
	public class Wizard {
		private MainForm mainForm = null;
		private System.Windows.Forms.Form stepForm = null;
		private Bluetooth bt = null;

		// Needed by the steps:
		public int Step = 0;
		public string AudioDevice ="";
		public string Headset = "";
		public bool ManageAudio = true;
		public bool Aborted = false;
		
		public MainForm MainForm{
			get{return mainForm;}
		}

		public Bluetooth BT{
			get{return bt;}
		}

		public Wizard(Bluetooth bt){
			this.bt = bt;
		}

		/// <summary>
		/// Each form is disposed by the using block once its dialog closes. A result other than OK
		/// ends Run at once, leaving Step at whatever that form last set.
		/// </summary>
		public void Run(MainForm mainForm){
			this.mainForm = mainForm;
			Step = 1;
			while (Step != 5){
				switch (Step){
					case 1:
						this.stepForm = new WelcomeForm(this);
						break;
					case 2:
						this.stepForm = new SelectHeadset(this);
						break;
					case 3:
						this.stepForm = new SelectAudioDevice(this);
						break;
					case 4:
						this.stepForm = new VoiceTagForm(this);
						break;
				} // switch (Step)

				if (stepForm != null){
					// Every dialog takes the main form's icon.
					this.stepForm.Icon = mainForm.Icon;
					using (this.stepForm){
						if (this.stepForm.ShowDialog() != System.Windows.Forms.DialogResult.OK){
							// The user pressed a cancel,close or etc., so return
							return;
						}
					}
				} 
				else {
                    stepForm = null;
					return;
				}
			} // while (Step != 5)
		} // void Run(MainForm mainForm)

		/// <summary>
		/// Call only while a step form is set, since stepForm is dereferenced without a check.
		/// </summary>
		public void Close(){
			stepForm.Close();
			stepForm = null;
		}
	} // class Wizard
} // namespace ZenvaLio.ConfigurationWizard
