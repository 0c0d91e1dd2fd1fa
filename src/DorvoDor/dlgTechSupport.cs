/*
 * Shows a diagnostics dialog that reads and writes three groups of tracing settings and can
 * install bundled MSI packages. On load it fills the form from stored values: assembly tracing
 * through MachineEdit app-setting and switch entries, host tracing from the .NETFramework key
 * under HKLM, and debug asserts through MachineEdit assert entries. Apply clears those entries and
 * then writes back whatever is checked. Add/Remove copies each checked package's stream to the
 * temp folder and runs msiexec quietly. The bAddRemoveCancel flag is shared between the copy and
 * wait loops and the Cancel button, which can only run because those loops call
 * Application.DoEvents on the UI thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Diagnostics;
using Microsoft.Win32;
using System.Security;
using System.Security.Cryptography.X509Certificates;
namespace DorvoDor
{
	public class dlgTechSupport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TabPage tabTracing;
		/// <summary>
		/// Parallel to lstComponentsFile: entry i here is the label for file i there, so both
		/// arrays must keep the same order and length.
		/// </summary>
		private string[] lstComponentsDisplay = { "Crystal Reports 10 Runtime", "Infragistics Vol.1" };
		/// <summary>
		/// Each name is used both as the resource key for ExtractAssemblyResource.Binary and as the
		/// file name written into the temp folder.
		/// </summary>
		private string[] lstComponentsFile = { "DorvoDor.Crystal10_Install.msi", "Infragistics1.msi" };

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btmAddRemove;
		private System.Windows.Forms.CheckedListBox chkListComponents;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Button btnAddRemoveCancel;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage1;
		/// <summary>
		/// Key for the log file name, read in dlgTechSupport_Load and cleared then rewritten in
		/// btnApply_Click.
		/// </summary>
		private static string SwitchFileName = "PRIRORIOAssemblyTracingFile";
		/// <summary>
		/// Key for the trace level, written as the NumericUpDown value in text form, for example
		/// "3".
		/// </summary>
		private static string SwitchLevelName = "PRIRORIOAssemblyTracingLevel";
		/// <summary>
		/// Set only by btnAddRemoveCancel_Click and polled inside btmAddRemove_Click's loops. Each
		/// loop resets it to false before it starts.
		/// </summary>
		private bool bAddRemoveCancel = false;
		private System.Windows.Forms.CheckBox chkRemoteInstall;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label lblAssertFile;
		private System.Windows.Forms.TextBox txtAssertFile;
		private System.Windows.Forms.CheckBox chkAssert;
		private System.Windows.Forms.GroupBox groupbox1;
		private System.Windows.Forms.Label lblIELogFile;
		private System.Windows.Forms.Label lblIETraceLevel;
		private System.Windows.Forms.TextBox txtIELogFile;
		private System.Windows.Forms.NumericUpDown udIETraceLevel;
		private System.Windows.Forms.CheckBox chkIELogging;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label lblLogFile;
		private System.Windows.Forms.Label lblTraceLevel;
		private System.Windows.Forms.TextBox txtLogFile;
		private System.Windows.Forms.NumericUpDown udTraceLevel;
		private System.Windows.Forms.CheckBox chkLogging;
		private System.ComponentModel.Container components = null;

		public dlgTechSupport()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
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
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabTracing = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.chkRemoteInstall = new System.Windows.Forms.CheckBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.chkListComponents = new System.Windows.Forms.CheckedListBox();
			this.btmAddRemove = new System.Windows.Forms.Button();
			this.btnAddRemoveCancel = new System.Windows.Forms.Button();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.btnApply = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.lblAssertFile = new System.Windows.Forms.Label();
			this.txtAssertFile = new System.Windows.Forms.TextBox();
			this.chkAssert = new System.Windows.Forms.CheckBox();
			this.groupbox1 = new System.Windows.Forms.GroupBox();
			this.lblIELogFile = new System.Windows.Forms.Label();
			this.lblIETraceLevel = new System.Windows.Forms.Label();
			this.txtIELogFile = new System.Windows.Forms.TextBox();
			this.udIETraceLevel = new System.Windows.Forms.NumericUpDown();
			this.chkIELogging = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lblLogFile = new System.Windows.Forms.Label();
			this.lblTraceLevel = new System.Windows.Forms.Label();
			this.txtLogFile = new System.Windows.Forms.TextBox();
			this.udTraceLevel = new System.Windows.Forms.NumericUpDown();
			this.chkLogging = new System.Windows.Forms.CheckBox();
			this.tabControl1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupbox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udIETraceLevel)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udTraceLevel)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.pictureBox1.BackColor = System.Drawing.Color.Khaki;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(72, 336);
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnClose.Location = new System.Drawing.Point(416, 256);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 24);
			this.btnClose.TabIndex = 7;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tabTracing,
																					  this.tabPage2});
			this.tabControl1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tabControl1.ItemSize = new System.Drawing.Size(96, 30);
			this.tabControl1.Location = new System.Drawing.Point(440, 232);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(448, 264);
			this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl1.TabIndex = 11;
			this.tabControl1.Visible = false;
			// 
			// tabTracing
			// 
			this.tabTracing.Location = new System.Drawing.Point(4, 4);
			this.tabTracing.Name = "tabTracing";
			this.tabTracing.Size = new System.Drawing.Size(440, 226);
			this.tabTracing.TabIndex = 0;
			this.tabTracing.Text = "Tracing";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.chkRemoteInstall,
																				   this.lblStatus,
																				   this.label1,
																				   this.chkListComponents,
																				   this.btmAddRemove,
																				   this.btnAddRemoveCancel});
			this.tabPage2.Location = new System.Drawing.Point(4, 4);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(440, 226);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Software";
			// 
			// chkRemoteInstall
			// 
			this.chkRemoteInstall.Location = new System.Drawing.Point(312, 192);
			this.chkRemoteInstall.Name = "chkRemoteInstall";
			this.chkRemoteInstall.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.chkRemoteInstall.TabIndex = 18;
			this.chkRemoteInstall.Text = "Remote";
			// 
			// lblStatus
			// 
			this.lblStatus.Location = new System.Drawing.Point(16, 184);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(160, 40);
			this.lblStatus.TabIndex = 16;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Installed Components";
			// 
			// chkListComponents
			// 
			this.chkListComponents.Location = new System.Drawing.Point(8, 32);
			this.chkListComponents.Name = "chkListComponents";
			this.chkListComponents.ScrollAlwaysVisible = true;
			this.chkListComponents.Size = new System.Drawing.Size(424, 148);
			this.chkListComponents.TabIndex = 0;
			this.chkListComponents.ThreeDCheckBoxes = true;
			// 
			// btmAddRemove
			// 
			this.btmAddRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btmAddRemove.Location = new System.Drawing.Point(176, 192);
			this.btmAddRemove.Name = "btmAddRemove";
			this.btmAddRemove.Size = new System.Drawing.Size(112, 24);
			this.btmAddRemove.TabIndex = 15;
			this.btmAddRemove.Text = "Add/Remove";
			this.btmAddRemove.Click += new System.EventHandler(this.btmAddRemove_Click);
			// 
			// btnAddRemoveCancel
			// 
			this.btnAddRemoveCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnAddRemoveCancel.Location = new System.Drawing.Point(176, 192);
			this.btnAddRemoveCancel.Name = "btnAddRemoveCancel";
			this.btnAddRemoveCancel.Size = new System.Drawing.Size(112, 24);
			this.btnAddRemoveCancel.TabIndex = 17;
			this.btnAddRemoveCancel.Text = "Cancel";
			this.btnAddRemoveCancel.Visible = false;
			this.btnAddRemoveCancel.Click += new System.EventHandler(this.btnAddRemoveCancel_Click);
			// 
			// tabPage1
			// 
			this.tabPage1.Location = new System.Drawing.Point(4, 4);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(440, 236);
			this.tabPage1.TabIndex = 2;
			this.tabPage1.Text = "tabPage1";
			// 
			// btnApply
			// 
			this.btnApply.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnApply.Location = new System.Drawing.Point(232, 256);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(88, 24);
			this.btnApply.TabIndex = 18;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblAssertFile,
																					this.txtAssertFile,
																					this.chkAssert});
			this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox3.Location = new System.Drawing.Point(80, 136);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(432, 56);
			this.groupBox3.TabIndex = 17;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = ".NET Debug Asserts";
			// 
			// lblAssertFile
			// 
			this.lblAssertFile.Enabled = false;
			this.lblAssertFile.Location = new System.Drawing.Point(224, 23);
			this.lblAssertFile.Name = "lblAssertFile";
			this.lblAssertFile.Size = new System.Drawing.Size(56, 23);
			this.lblAssertFile.TabIndex = 8;
			this.lblAssertFile.Text = "Log File:";
			this.lblAssertFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtAssertFile
			// 
			this.txtAssertFile.Enabled = false;
			this.txtAssertFile.Location = new System.Drawing.Point(288, 24);
			this.txtAssertFile.Name = "txtAssertFile";
			this.txtAssertFile.Size = new System.Drawing.Size(136, 20);
			this.txtAssertFile.TabIndex = 6;
			this.txtAssertFile.Text = "prirorioTrace.log";
			this.txtAssertFile.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// chkAssert
			// 
			this.chkAssert.Location = new System.Drawing.Point(8, 22);
			this.chkAssert.Name = "chkAssert";
			this.chkAssert.Size = new System.Drawing.Size(80, 24);
			this.chkAssert.TabIndex = 4;
			this.chkAssert.Text = "Enable";
			this.chkAssert.CheckedChanged += new System.EventHandler(this.chkAssert_CheckedChanged_1);
			// 
			// groupbox1
			// 
			this.groupbox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblIELogFile,
																					this.lblIETraceLevel,
																					this.txtIELogFile,
																					this.udIETraceLevel,
																					this.chkIELogging});
			this.groupbox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupbox1.Location = new System.Drawing.Point(80, 72);
			this.groupbox1.Name = "groupbox1";
			this.groupbox1.Size = new System.Drawing.Size(432, 56);
			this.groupbox1.TabIndex = 16;
			this.groupbox1.TabStop = false;
			this.groupbox1.Text = "Internet Explorer Tracing";
			// 
			// lblIELogFile
			// 
			this.lblIELogFile.Enabled = false;
			this.lblIELogFile.Location = new System.Drawing.Point(224, 23);
			this.lblIELogFile.Name = "lblIELogFile";
			this.lblIELogFile.Size = new System.Drawing.Size(56, 23);
			this.lblIELogFile.TabIndex = 8;
			this.lblIELogFile.Text = "Log File:";
			this.lblIELogFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblIETraceLevel
			// 
			this.lblIETraceLevel.Enabled = false;
			this.lblIETraceLevel.Location = new System.Drawing.Point(88, 23);
			this.lblIETraceLevel.Name = "lblIETraceLevel";
			this.lblIETraceLevel.Size = new System.Drawing.Size(72, 23);
			this.lblIETraceLevel.TabIndex = 7;
			this.lblIETraceLevel.Text = "Trace Level:";
			this.lblIETraceLevel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtIELogFile
			// 
			this.txtIELogFile.Enabled = false;
			this.txtIELogFile.Location = new System.Drawing.Point(288, 24);
			this.txtIELogFile.Name = "txtIELogFile";
			this.txtIELogFile.Size = new System.Drawing.Size(136, 20);
			this.txtIELogFile.TabIndex = 6;
			this.txtIELogFile.Text = "prirorioTrace.log";
			this.txtIELogFile.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// udIETraceLevel
			// 
			this.udIETraceLevel.Enabled = false;
			this.udIETraceLevel.Location = new System.Drawing.Point(176, 24);
			this.udIETraceLevel.Maximum = new System.Decimal(new int[] {
																		   4,
																		   0,
																		   0,
																		   0});
			this.udIETraceLevel.Name = "udIETraceLevel";
			this.udIETraceLevel.Size = new System.Drawing.Size(40, 20);
			this.udIETraceLevel.TabIndex = 5;
			this.udIETraceLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// chkIELogging
			// 
			this.chkIELogging.Location = new System.Drawing.Point(8, 22);
			this.chkIELogging.Name = "chkIELogging";
			this.chkIELogging.Size = new System.Drawing.Size(80, 24);
			this.chkIELogging.TabIndex = 4;
			this.chkIELogging.Text = "Enable";
			this.chkIELogging.CheckedChanged += new System.EventHandler(this.chkIELogging_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblLogFile,
																					this.lblTraceLevel,
																					this.txtLogFile,
																					this.udTraceLevel,
																					this.chkLogging});
			this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox2.Location = new System.Drawing.Point(80, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(432, 56);
			this.groupBox2.TabIndex = 15;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "PRIRORIO Assembly Tracing";
			// 
			// lblLogFile
			// 
			this.lblLogFile.Enabled = false;
			this.lblLogFile.Location = new System.Drawing.Point(224, 23);
			this.lblLogFile.Name = "lblLogFile";
			this.lblLogFile.Size = new System.Drawing.Size(56, 23);
			this.lblLogFile.TabIndex = 8;
			this.lblLogFile.Text = "Log File:";
			this.lblLogFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTraceLevel
			// 
			this.lblTraceLevel.Enabled = false;
			this.lblTraceLevel.Location = new System.Drawing.Point(80, 23);
			this.lblTraceLevel.Name = "lblTraceLevel";
			this.lblTraceLevel.Size = new System.Drawing.Size(80, 23);
			this.lblTraceLevel.TabIndex = 7;
			this.lblTraceLevel.Text = "Trace Level:";
			this.lblTraceLevel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtLogFile
			// 
			this.txtLogFile.Enabled = false;
			this.txtLogFile.Location = new System.Drawing.Point(288, 24);
			this.txtLogFile.Name = "txtLogFile";
			this.txtLogFile.Size = new System.Drawing.Size(136, 20);
			this.txtLogFile.TabIndex = 6;
			this.txtLogFile.Text = "prirorioTrace.log";
			this.txtLogFile.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// udTraceLevel
			// 
			this.udTraceLevel.Enabled = false;
			this.udTraceLevel.Location = new System.Drawing.Point(176, 24);
			this.udTraceLevel.Maximum = new System.Decimal(new int[] {
																		 4,
																		 0,
																		 0,
																		 0});
			this.udTraceLevel.Name = "udTraceLevel";
			this.udTraceLevel.Size = new System.Drawing.Size(40, 20);
			this.udTraceLevel.TabIndex = 5;
			this.udTraceLevel.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// chkLogging
			// 
			this.chkLogging.Location = new System.Drawing.Point(8, 22);
			this.chkLogging.Name = "chkLogging";
			this.chkLogging.Size = new System.Drawing.Size(72, 24);
			this.chkLogging.TabIndex = 4;
			this.chkLogging.Text = "Enable";
			this.chkLogging.CheckedChanged += new System.EventHandler(this.chkLogging_CheckedChanged);
			// 
			// dlgTechSupport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(520, 295);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnApply,
																		  this.groupBox3,
																		  this.groupbox1,
																		  this.groupBox2,
																		  this.btnClose,
																		  this.tabControl1,
																		  this.pictureBox1});
			this.MinimizeBox = false;
			this.Name = "dlgTechSupport";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TechSupport";
			this.Load += new System.EventHandler(this.dlgTechSupport_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupbox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udIETraceLevel)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udTraceLevel)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		private void chkLogging_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the file and level inputs enabled only while tracing is checked.
			if(chkLogging.Checked) 
				EnablePRIRORIOTrace(true);
			else
				EnablePRIRORIOTrace(false);
		}

		private void crystalReportViewer1_Load(object sender, System.EventArgs e)
		{
		
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// btnClose is also the form's CancelButton, so Esc reaches this handler as well.
			this.Close();	
		}

		private void chkIELogging_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkIELogging.Checked) 
				EnableIETrace(true);
			else
				EnableIETrace(false);
		}
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// Both entries are cleared first, so an unchecked box leaves no tracing entries. A
			// checked box with an empty file name also ends with none.
			MachineEdit me = new MachineEdit();
			me.clearAppSettingEntries(SwitchFileName);
			me.clearSwitchEntries(SwitchLevelName);
		
			//PRIRORIO Tracing
			if(chkLogging.Checked) 
			{
				//check for file name
				if(txtLogFile.Text.Length == 0) 
				{
					MessageBox.Show("To enable PRIRORIO Assembly Tracing, a filename is required.", "PRIRORIO Assembly Tracing");
				}
				else 
				{
					//write entries
					if(!me.writeAppSettingEntries(SwitchFileName,txtLogFile.Text)) 
					{
						MessageBox.Show(me.errMsg, "PRIRORIO Assembly Tracing");
					}
					// udTraceLevel is limited to 0–4, so the stored text is a single digit.
					if(!me.writeSwitchEntries(SwitchLevelName, udTraceLevel.Value.ToString())) 
					{
						MessageBox.Show(me.errMsg, "PRIRORIO Assembly Tracing");
					}
				}
			}

			//IE Tracing
			if(chkIELogging.Checked) 
			{
				//check for file name
				if(txtIELogFile.Text.Length == 0) 
				{
					MessageBox.Show("To enable Internet Explorer Tracing, a filename is required.", "Internet Explorer Tracing");
				}
				else 
				{
					// CreateSubKey opens the key, or creates it if it does not exist. Writing
					// under HKLM requires administrative rights.
					RegistryKey m_key = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\.NETFramework");
					m_key.SetValue("DebugIEHost", Convert.ToInt32(udIETraceLevel.Value));
					// Expands variables such as %TEMP% and writes the result back, so the text box
					// shows the stored path.
					txtIELogFile.Text = Environment.ExpandEnvironmentVariables(txtIELogFile.Text);
					m_key.SetValue("IEHostLogFile", txtIELogFile.Text);
					m_key.Close();
				}
			}
			else 
			{
				RegistryKey m_key = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\.NETFramework");
				// When host tracing is unchecked, level 0 is still written together with the file
				// name, so the values are overwritten rather than deleted.
				udIETraceLevel.Value = 0;	// set to net debug off always.
				m_key.SetValue("DebugIEHost", Convert.ToInt32(udIETraceLevel.Value));
				txtIELogFile.Text = Environment.ExpandEnvironmentVariables(txtIELogFile.Text);
				m_key.SetValue("IEHostLogFile", txtIELogFile.Text);
				m_key.Close();
			}

			//Debug Asserts
			me.clearAssertEntries();
			// Assert entries were cleared just above, so leaving the box unchecked turns asserts
			// off.
			if(chkAssert.Checked) 
			{
				if(txtAssertFile.Text.Length != 0)
				{
					txtAssertFile.Text = Environment.ExpandEnvironmentVariables(txtAssertFile.Text);
					me.writeAssertEntries("true", txtAssertFile.Text);
				}
				else 
				{
					MessageBox.Show("To enable .NET Debug Asserts, a filename is required.", ".NET Debug Assert");
				}
			}
			// This message is shown even if an earlier step reported a missing file name or a
			// write error.
			MessageBox.Show("Changes applied.", "Tech Support");
		}
		/// <summary>
		/// Checks chkIELogging when DebugIEHost is above 0. A missing value converts to 0 and the
		/// box stays unchecked. A stored value above 4 makes the NumericUpDown throw. A missing
		/// IEHostLogFile makes ToString fail. Both failures are swallowed, leaving the designer
		/// defaults.
		/// </summary>
		private void setIEDebug() 
		{
			//Retrieve IE Tracing from registry and display on Form
			try 
			{
				// Even a read goes through CreateSubKey, so the key is created if it is absent.
				RegistryKey m_key = Registry.LocalMachine.CreateSubKey("Software\\Microsoft\\.NETFramework");
				udIETraceLevel.Value = Convert.ToDecimal(m_key.GetValue("DebugIEHost"));
				if(udIETraceLevel.Value > 0) 
				{
					chkIELogging.Checked = true;
					EnableIETrace(true);
				}
				object logFile = m_key.GetValue("IEHostLogFile");
				m_key.Close();
				txtIELogFile.Text = logFile.ToString();
			}
			catch(Exception) 
			{
			}
		}
		/// <summary>
		/// Fills the component list, then host tracing, then asserts, then assembly tracing. Any
		/// exception stops the remaining steps and shows its message and stack trace.
		/// </summary>
		private void dlgTechSupport_Load(object sender, System.EventArgs e)
		{
			try 
			{
				//load installable components
				for(int i = 0 ; i < lstComponentsDisplay.Length ; i++) 
				{
					this.chkListComponents.Items.Add(lstComponentsDisplay[i]);
				}
				setIEDebug();				//load IE Tracing setting

				//Retrieve PRIRORIO tracing settings and display on Form
				string regValue;
				MachineEdit me = new MachineEdit();
				regValue = me.readAssertEntries("logfilename");
				// A null result means asserts are left unchecked and their inputs stay disabled.
				if(regValue != null) 
				{
					EnableAssert(true);
					txtAssertFile.Text = regValue;
					chkAssert.Checked = true;
				}
				regValue = me.readAppSettingEntries(SwitchFileName);
				if(regValue != null) 
				{
					txtLogFile.Text = regValue;
					regValue = me.readSwitchEntries(SwitchLevelName);
					if(regValue != null) 
					{

						// Text that is not a number, or that is above 4, throws here, and the
						// catch below reports it.
						udTraceLevel.Value = Convert.ToDecimal(regValue);
					}
					EnablePRIRORIOTrace(true);
					chkLogging.Checked = true;
				}
			}
			catch(Exception exc) 
			{
				MessageBox.Show("A\n" + exc.Message + "\n" + exc.StackTrace, "Load");
			}		
		}
		private void EnablePRIRORIOTrace(bool state) 
		{
			lblLogFile.Enabled = state;
			txtLogFile.Enabled = state;
			lblTraceLevel.Enabled = state;
			udTraceLevel.Enabled = state;
		}
		private void EnableIETrace(bool state) 
		{
			lblIETraceLevel.Enabled = state;
			lblIELogFile.Enabled = state;
			udIETraceLevel.Enabled = state;
			txtIELogFile.Enabled = state;
		}

		private void EnableAssert(bool state) 
		{
			lblAssertFile.Enabled = state;
			txtAssertFile.Enabled = state;
		}

		private void chkAssert_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkAssert.Checked)
				EnableAssert(true);
			else
				EnableAssert(false);
		}

		/// <summary>
		/// Processes the checked packages one after another. For each one it extracts the stream,
		/// copies it to a file in the temp folder, and runs msiexec quietly, waiting for it to
		/// exit. Cancel, a missing stream, or a declined server prompt ends the whole batch.
		/// </summary>
		private void btmAddRemove_Click(object sender, System.EventArgs e)
		{
			int iItemCount;
			ExtractAssemblyResource ext = new ExtractAssemblyResource();
			iItemCount = chkListComponents.CheckedItems.Count;

			string resourcefile;
			byte[] buffer = new byte[32768];
			int bytesread;
			Stream msistream;
			Stream fstream;

			//locate the installation directory
			string instdir = System.Environment.GetEnvironmentVariable("TEMP");
			// Falls back from TEMP to TMP and then to c:\.
			if(instdir == null) 
			{
				instdir = System.Environment.GetEnvironmentVariable("TMP");
				if(instdir == null) 
				{
					instdir = "c:\\";
				}
			}
			// Adds a trailing backslash so that concatenation builds a valid path, for example
			// "C:\Temp" + "\" + "a.msi".
			if(!instdir.EndsWith("\\")) 
			{
				instdir += "\\";
			}

			//if installing from the DMS
			string dmsaddr = "";
			// The remote address is requested once for the whole batch. Dismissing the dialog
			// returns before any file is touched.
			if(chkRemoteInstall.Checked) 
			{
				dlgDMS dlg = new dlgDMS();
				dlg.Change_OKBtn_Text("OK");
				if(dlg.ShowDialog() == DialogResult.OK) 
				{
					dmsaddr = "https://" + dlg.GetDMS() + "/assemblies";
				}
				else 
				{
					return;
				}
			}

			bAddRemoveCancel = false;
			// CheckedItems is indexed by position in the checked subset, not by position in the
			// full list.
			for(int i=0;i<iItemCount;i++) 
			{
				string disstr = chkListComponents.CheckedItems[i].ToString();
		
				lblStatus.Text = "Extracting " + disstr;
				Application.DoEvents();

				// Maps the checked label back to its full-list index. For example, the second
				// label selects lstComponentsFile[1].
				resourcefile = lstComponentsFile[chkListComponents.Items.IndexOf(chkListComponents.CheckedItems[i])];
			
				//extract the MSI
				if(chkRemoteInstall.Checked) 
				{
					msistream = ext.Binary(resourcefile,dmsaddr);
				}
				else 
				{
					msistream = ext.Binary(resourcefile);
				}
				// A missing stream stops the whole batch, so items after it are not processed.
				if(msistream == null) 
				{
					lblStatus.Text = "Error... Cannot find " + disstr;
					return;
				}
			
				//write it out to a file
				fstream = new FileStream(instdir + resourcefile, FileMode.Create, FileAccess.Write, FileShare.Write);

				//show cancel button during file copy
				btnAddRemoveCancel.Visible = true;
				btmAddRemove.Visible = false;

				try
				{
					// Copies in 32 KB chunks and pumps messages after each read so the Cancel
					// click can set the flag. A break leaves a partly written file.
					while((bytesread = msistream.Read(buffer,0,buffer.Length)) > 0) 
					{
						Application.DoEvents();
						fstream.Write(buffer, 0, bytesread);
						if(bAddRemoveCancel) 
							break;
					}
				}
				finally
				{
					msistream.Close();
					fstream.Close();
				}

				//were we cancelled?
				if(bAddRemoveCancel) 
				{
					btmAddRemove.Visible = true;
					btnAddRemoveCancel.Visible = false;
					lblStatus.Text = "Cancelled.";
					return;
				}
				lblStatus.Text = disstr + " extracted.";
				Application.DoEvents();

				//launch the install, don't show UI
				lblStatus.Text = "Installing" + disstr;
				Application.DoEvents();
				string filename = "msiexec.exe";
				string args = "/q /L*v \"" + instdir + "adplog.txt\" /I \"" + instdir + resourcefile + "\"";

				ProcessStartInfo startInfo = new ProcessStartInfo(filename, args);
				Process process = new Process();
				process.StartInfo = startInfo;

				//flag for cancel and show cancel button
				bAddRemoveCancel = false;
				btnAddRemoveCancel.Visible = true;
				process.Start();

				//wait for execution to finish, until CANCEL is pressed
				while(!process.HasExited) 
				{
					Application.DoEvents();
					if(bAddRemoveCancel) 
					{
						process.Kill();
						process.Dispose();
						btmAddRemove.Visible = true;
						btnAddRemoveCancel.Visible = false;
						lblStatus.Text = "Cancelled.";
						return;
					}

				}
				process.Dispose();
			}
			//finished with install, reset cancel and add/remove buttons
			btmAddRemove.Visible = true;
			btnAddRemoveCancel.Visible = false;
			lblStatus.Text = "Done.";
			Application.DoEvents();
		}

		private void btnAddRemoveCancel_Click(object sender, System.EventArgs e)
		{
			// Only raises the flag. The copy and wait loops in btmAddRemove_Click notice it and
			// stop.
			bAddRemoveCancel = true;
		}

		private void chkLogging_CheckedChanged_1(object sender, System.EventArgs e)
		{
			EnablePRIRORIOTrace(chkLogging.Enabled);
		}

		private void chkAssert_CheckedChanged_1(object sender, System.EventArgs e)
		{
			// This is the handler wired to chkAssert. It enables the assert file inputs to match
			// the check state.
			EnableAssert(chkAssert.Checked);
		}



	}
}
