using System.IO;
using System.Xml;
using Xunit;

namespace DorvoDor.Tests
{
	public class MachineEditTests
	{
		[Fact]
		public void Entries_AreWrittenReadAndClearedInEveryVersionWithAConfigFolder()
		{
			string framework = Host.NewWindir();
			Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(framework), "v1.1.4322"));
			var me = new MachineEdit();

			Assert.Null(me.readAssertEntries("logfilename"));
			Assert.True(me.writeAssertEntries("true", "a.log"));
			Assert.True(me.writeAssertEntries("false", "b.log"));
			Assert.Equal("b.log", me.readAssertEntries("logfilename"));
			Assert.Equal("false", me.readAssertEntries("assertuienabled"));

			Assert.True(me.writeSwitchEntries("Level", "3"));
			Assert.Equal("3", me.readSwitchEntries("Level"));

			Assert.True(me.writeAppSettingEntries("File", "x.log"));
			Assert.True(me.writeAppSettingEntries("File", "y.log"));
			Assert.Equal("y.log", me.readAppSettingEntries("File"));
			var doc = new XmlDocument();
			doc.Load(Path.Combine(framework, "Config", "machine.config"));
			Assert.Equal(1, doc.SelectNodes("//appSettings/add[@key='File']").Count);

			Assert.True(me.clearAssertEntries());
			Assert.True(me.clearSwitchEntries("Level"));
			Assert.True(me.clearAppSettingEntries("File"));
			Assert.Null(me.readAssertEntries("logfilename"));
			Assert.Null(me.readSwitchEntries("Level"));
			Assert.Null(me.readAppSettingEntries("File"));
			Assert.Equal("", me.errMsg);
		}

		[Fact]
		public void AFileWithoutSystemDiagnostics_GivesFalseOrNullWithErrMsg()
		{
			string framework = Host.NewWindir();
			File.WriteAllText(Path.Combine(framework, "Config", "machine.config"), "<configuration/>");
			var me = new MachineEdit();

			Assert.Null(me.readSwitchEntries("Level"));
			Assert.Equal("Unable to find system.diagnostics element.", me.errMsg);
			Assert.False(me.clearSwitchEntries("Level"));
			Assert.False(me.clearAssertEntries());
			Assert.False(me.writeSwitchEntries("Level", "3"));
			Assert.Equal("Unable to find system.diagnostics/switches element.", me.errMsg);
			Assert.Null(me.readAppSettingEntries("File"));

			// Writing an assert creates the system.diagnostics element that it goes into.
			Assert.True(me.writeAssertEntries("true", "a.log"));
			Assert.Equal("a.log", me.readAssertEntries("logfilename"));
			Assert.False(me.clearSwitchEntries("Level"));
			Assert.Equal("Unable to locate switches element.", me.errMsg);
		}

		[Fact]
		public void ExistingEntries_AreRewrittenInPlaceWithTheirText()
		{
			string file = Path.Combine(Host.NewWindir(), "Config", "machine.config");
			File.WriteAllText(file, "<configuration><system.diagnostics><assert logfilename=\"old.log\"/><switches><add name=\"Level\" value=\"1\"/></switches></system.diagnostics></configuration>");
			var me = new MachineEdit();

			Assert.Null(me.readAssertEntries("assertuienabled"));
			Assert.True(me.writeAssertEntries("true", "caf\u00e9.log"));
			Assert.Equal("true", me.readAssertEntries("assertuienabled"));
			Assert.Equal("caf\u00e9.log", me.readAssertEntries("logfilename"));

			Assert.True(me.writeSwitchEntries("Level", "4"));
			Assert.Equal("4", me.readSwitchEntries("Level"));
			var doc = new XmlDocument();
			doc.Load(file);
			Assert.Equal(1, doc.SelectNodes("//switches/add[@name='Level']").Count);
		}
	}
}
