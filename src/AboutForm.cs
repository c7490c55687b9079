/*
 * An About dialog shows the logo image, the publisher and trademark labels, a version line and a
 * read-only EULA. The constructor loads the EULA text from an embedded resource and builds the
 * version text from the assembly's file version. The Close button just closes the form.
 */
using System;
using System.IO;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

namespace ZenvaLio
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label l_version;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button b_close;
		private System.Windows.Forms.RichTextBox rtb_eula;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			InitializeComponent();
			// The EULA must be embedded as "ZenvaLio.ContextHelp.eula.rtf". If it is missing, the
			// null stream makes the StreamReader throw and the form is never built.
			rtb_eula.Rtf = GetContextString("eula.rtf");
			
			Assembly assembly = this.GetType().Assembly; 
			FileVersionInfo fileinfo = FileVersionInfo.GetVersionInfo(assembly.Location);
			string sversion = fileinfo.FileVersion;
			int lastpoint = sversion.LastIndexOf('.');
			sversion = sversion.Remove(lastpoint,sversion.Length-lastpoint);
			l_version.Text = "Version: "+sversion;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
			this.label1 = new System.Windows.Forms.Label();
			this.l_version = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.b_close = new System.Windows.Forms.Button();
			this.rtb_eula = new System.Windows.Forms.RichTextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 27.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(264, 88);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(152, 48);
			this.label1.TabIndex = 0;
			this.label1.Text = "zenvalio";
			this.label1.Visible = false;
			// 
			// l_version
			// 
			this.l_version.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.l_version.Location = new System.Drawing.Point(8, 96);
			this.l_version.Name = "l_version";
			this.l_version.Size = new System.Drawing.Size(232, 23);
			this.l_version.TabIndex = 1;
			this.l_version.Text = "Version:";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(8, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(232, 23);
			this.label3.TabIndex = 2;
			this.label3.Text = "Publisher: Zenvalio Technologies Ltd.";
			// 
			// b_close
			// 
			this.b_close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.b_close.Location = new System.Drawing.Point(392, 352);
			this.b_close.Name = "b_close";
			this.b_close.TabIndex = 3;
			this.b_close.Text = "Close";
			this.b_close.Click += new System.EventHandler(this.b_close_Click);
			// 
			// rtb_eula
			// 
			this.rtb_eula.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtb_eula.Location = new System.Drawing.Point(8, 168);
			this.rtb_eula.Name = "rtb_eula";
			this.rtb_eula.ReadOnly = true;
			this.rtb_eula.Size = new System.Drawing.Size(454, 176);
			this.rtb_eula.TabIndex = 4;
			this.rtb_eula.Text = "";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(472, 88);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(8, 144);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(448, 23);
			this.label2.TabIndex = 6;
			this.label2.Text = "The zenvalio name and logo are trademarks of Zenvalio Technologies Limited";
			// 
			// AboutForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(474, 384);
			this.ControlBox = false;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.rtb_eula);
			this.Controls.Add(this.b_close);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.l_version);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "AboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About zenvalio";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Looks up an embedded resource by adding the "ZenvaLio.ContextHelp." prefix to the file
		/// name, then reads the whole stream as text. The reader is closed before the stream.
		/// </summary>
		private string GetContextString(string filename)
		{
			Assembly assembly = this.GetType().Assembly; 
			Stream strm = assembly.GetManifestResourceStream("ZenvaLio.ContextHelp."+filename);
			StreamReader reader = new StreamReader(strm);
			string s = reader.ReadToEnd();
			reader.Close();
			strm.Close();
			return s;
		}

		private void b_close_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		
	}
}
