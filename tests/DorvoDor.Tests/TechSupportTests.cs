using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace DorvoDor.Tests
{
	public class TechSupportTests
	{
		const string IEKey = @"Software\Microsoft\.NETFramework";

		static void SetIE(int level, string file)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(IEKey))
			{
				key.SetValue("DebugIEHost", level);
				key.SetValue("IEHostLogFile", file);
			}
		}

		static object IE(string name)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(IEKey))
				return key.GetValue(name);
		}

		[Fact]
		public void Open_ShowsTheSettingsInForce()
		{
			Host.NewWindir();
			var me = new MachineEdit();
			me.writeAssertEntries("true", "assert.log");
			me.writeAppSettingEntries("PRIRORIOAssemblyTracingFile", "trace.log");
			me.writeSwitchEntries("PRIRORIOAssemblyTracingLevel", "3");
			SetIE(2, "ie.log");

			using (dlgTechSupport dlg = Host.Open())
			{
				Assert.Equal(new object[] { "Crystal Reports 10 Runtime", "Infragistics Vol.1" }, Host.Field<CheckedListBox>(dlg, "chkListComponents").Items.Cast<object>());
				Assert.True(Host.Field<CheckBox>(dlg, "chkAssert").Checked);
				Assert.Equal("assert.log", Host.Field<TextBox>(dlg, "txtAssertFile").Text);
				Assert.True(Host.Field<CheckBox>(dlg, "chkLogging").Checked);
				Assert.Equal("trace.log", Host.Field<TextBox>(dlg, "txtLogFile").Text);
				Assert.Equal(3, Host.Field<NumericUpDown>(dlg, "udTraceLevel").Value);
				Assert.True(Host.Field<CheckBox>(dlg, "chkIELogging").Checked);
				Assert.Equal(2, Host.Field<NumericUpDown>(dlg, "udIETraceLevel").Value);
				Assert.Equal("ie.log", Host.Field<TextBox>(dlg, "txtIELogFile").Text);

				foreach (string[] group in new[] { new[] { "chkAssert", "txtAssertFile" }, new[] { "chkLogging", "txtLogFile" }, new[] { "chkIELogging", "txtIELogFile" } })
				{
					Assert.True(Host.Field<TextBox>(dlg, group[1]).Enabled);
					Host.Field<CheckBox>(dlg, group[0]).Checked = false;
					Assert.False(Host.Field<TextBox>(dlg, group[1]).Enabled);
				}
				Assert.False(Host.Field<NumericUpDown>(dlg, "udIETraceLevel").Enabled);
				Assert.False(Host.Field<NumericUpDown>(dlg, "udTraceLevel").Enabled);
			}
		}

		[Fact]
		public void Apply_WritesWhatTheFormShows()
		{
			Host.NewWindir();
			string windir = Environment.GetEnvironmentVariable("windir");
			SetIE(0, "");
			using (dlgTechSupport dlg = Host.Open())
			{
				Host.Field<CheckBox>(dlg, "chkLogging").Checked = true;
				Host.Field<NumericUpDown>(dlg, "udTraceLevel").Value = 3;
				Host.Field<CheckBox>(dlg, "chkIELogging").Checked = true;
				Host.Field<NumericUpDown>(dlg, "udIETraceLevel").Value = 4;
				Host.Field<TextBox>(dlg, "txtIELogFile").Text = @"%windir%\ie.log";
				Host.Field<CheckBox>(dlg, "chkAssert").Checked = true;
				Host.Field<TextBox>(dlg, "txtAssertFile").Text = @"%windir%\assert.log";
				Assert.Equal(new[] { "Changes applied." }, Host.Handle(dlg, "btnApply_Click"));
			}
			var me = new MachineEdit();
			Assert.Equal("prirorioTrace.log", me.readAppSettingEntries("PRIRORIOAssemblyTracingFile"));
			Assert.Equal("3", me.readSwitchEntries("PRIRORIOAssemblyTracingLevel"));
			Assert.Equal("true", me.readAssertEntries("assertuienabled"));
			Assert.Equal(windir + @"\assert.log", me.readAssertEntries("logfilename"));
			Assert.Equal(4, IE("DebugIEHost"));
			Assert.Equal(windir + @"\ie.log", IE("IEHostLogFile"));

			using (dlgTechSupport dlg = Host.Open())
			{
				foreach (string check in new[] { "chkLogging", "chkIELogging", "chkAssert" })
					Host.Field<CheckBox>(dlg, check).Checked = false;
				Assert.Equal(new[] { "Changes applied." }, Host.Handle(dlg, "btnApply_Click"));
			}
			Assert.Null(me.readAppSettingEntries("PRIRORIOAssemblyTracingFile"));
			Assert.Null(me.readSwitchEntries("PRIRORIOAssemblyTracingLevel"));
			Assert.Null(me.readAssertEntries("logfilename"));
			Assert.Equal(0, IE("DebugIEHost"));
		}

		[Fact]
		public void Apply_WithAnEmptyFileName_AsksForOneAndWritesNothingForThatGroup()
		{
			Host.NewWindir();
			SetIE(1, "kept.log");
			using (dlgTechSupport dlg = Host.Open())
			{
				Host.Field<CheckBox>(dlg, "chkLogging").Checked = true;
				Host.Field<TextBox>(dlg, "txtLogFile").Text = "";
				Host.Field<TextBox>(dlg, "txtIELogFile").Text = "";
				Host.Field<NumericUpDown>(dlg, "udIETraceLevel").Value = 3;
				Host.Field<CheckBox>(dlg, "chkAssert").Checked = true;
				Host.Field<TextBox>(dlg, "txtAssertFile").Text = "";
				Assert.Equal(new[] {
					"To enable PRIRORIO Assembly Tracing, a filename is required.",
					"To enable Internet Explorer Tracing, a filename is required.",
					"To enable .NET Debug Asserts, a filename is required.",
					"Changes applied." }, Host.Handle(dlg, "btnApply_Click"));
			}
			var me = new MachineEdit();
			Assert.Null(me.readAppSettingEntries("PRIRORIOAssemblyTracingFile"));
			Assert.Null(me.readSwitchEntries("PRIRORIOAssemblyTracingLevel"));
			Assert.Null(me.readAssertEntries("logfilename"));
			Assert.Equal(1, IE("DebugIEHost"));
			Assert.Equal("kept.log", IE("IEHostLogFile"));
		}

		[Fact]
		public void AddRemove_ExtractsEachCheckedMsiAndRunsMsiexecOnIt()
		{
			Host.NewWindir();
			string temp = Host.NewFolder();
			Environment.SetEnvironmentVariable("TEMP", temp);
			string path = Environment.GetEnvironmentVariable("PATH");
			Environment.SetEnvironmentVariable("PATH", Host.Stubs + Path.PathSeparator + path);
			try
			{
				using (dlgTechSupport dlg = Host.Open())
				{
					Host.Field<CheckedListBox>(dlg, "chkListComponents").SetItemChecked(0, true);
					Host.Field<CheckedListBox>(dlg, "chkListComponents").SetItemChecked(1, true);
					Assert.Empty(Host.Handle(dlg, "btmAddRemove_Click"));
					Assert.Equal("Done.", Host.Field<Label>(dlg, "lblStatus").Text);
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("PATH", path);
			}
			Assert.True(File.Exists(Path.Combine(temp, "DorvoDor.Crystal10_Install.msi")));
			Assert.True(File.Exists(Path.Combine(temp, "Infragistics1.msi")));
			Assert.Equal("/q /L*v " + temp + @"\adplog.txt /I " + temp + @"\Infragistics1.msi", File.ReadAllText(Path.Combine(temp, "adplog.txt")).Trim());
		}

		[Fact]
		public void AddRemove_FromTheDms_AsksForTheServer()
		{
			Host.NewWindir();
			string server = null;
			using (dlgTechSupport dlg = Host.Open())
			{
				Host.Field<CheckedListBox>(dlg, "chkListComponents").SetItemChecked(0, true);
				Host.Field<CheckBox>(dlg, "chkRemoteInstall").Checked = true;
				Assert.Empty(Host.Handle(dlg, "btmAddRemove_Click", form =>
				{
					server = form.GetType().Name;
					form.Controls.OfType<TextBox>().Single().Text = "localhost";
					form.AcceptButton.PerformClick();
				}));
				Assert.Equal("dlgDMS", server);
				Assert.Equal("Error... Cannot find Crystal Reports 10 Runtime", Host.Field<Label>(dlg, "lblStatus").Text);
			}
		}

		[Fact]
		public void Dms_ReturnsTheNameTypedAndClosesWithOkOrCancel()
		{
			using (var dlg = new dlgDMS())
			{
				dlg.Change_OKBtn_Text("Install");
				DialogResult result = DialogResult.None;
				string okText = null;
				Host.Modal(() => result = dlg.ShowDialog(), form =>
				{
					okText = ((Button) form.AcceptButton).Text;
					form.Controls.OfType<TextBox>().Single().Text = "dms1";
					form.AcceptButton.PerformClick();
				});
				Assert.Equal("Install", okText);
				Assert.Equal(DialogResult.OK, result);
				Assert.Equal("dms1", dlg.GetDMS());

				Host.Modal(() => result = dlg.ShowDialog(), form => form.CancelButton.PerformClick());
				Assert.Equal(DialogResult.Cancel, result);
			}
		}
	}
}
