using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace DorvoDor.Tests
{
	public class PolicyEditTests
	{
		static PolicyEdit Policy(params string[] sites)
		{
			var pe = new PolicyEdit();
			pe.collDMS = new StringCollection();
			pe.collDMS.AddRange(sites);
			return pe;
		}

		static XmlDocument Security(string framework)
		{
			var doc = new XmlDocument();
			doc.Load(Path.Combine(framework, "Config", "security.config"));
			return doc;
		}

		static string[] Groups(XmlDocument doc, string parent)
		{
			return doc.SelectNodes("//CodeGroup[@Name='" + parent + "']/CodeGroup/@Name").Cast<XmlNode>().Select(n => n.Value).ToArray();
		}

		[Fact]
		public void Create_AddsOneFullTrustGroupPerSiteAndTheStrongNameGroupsUnderAllCode()
		{
			string framework = Host.NewWindir();
			Assert.True(Policy("abc", "def").createPolicy());
			PolicyEdit pe = Policy("abc");
			Assert.True(pe.createPolicy());
			Assert.Equal("", pe.getError());

			XmlDocument doc = Security(framework);
			string[] groups = Groups(doc, "All_Code");
			Assert.Equal(1, groups.Count(g => g == "PRIRORIO_DS_ABC"));
			Assert.Contains("PRIRORIO_DS_DEF", groups);
			Assert.Contains("PRIRORIO_DS_Strong_Name", groups);
			Assert.Contains("INFRAGISTICS_Strong_Name", groups);
			XmlElement site = (XmlElement) doc.SelectSingleNode("//CodeGroup[@Name='PRIRORIO_DS_ABC']");
			Assert.Equal("FullTrust", site.GetAttribute("PermissionSetName"));
			Assert.Equal("ABC", ((XmlElement) site.FirstChild).GetAttribute("Site"));
			Assert.Equal("System.Security.Policy.SiteMembershipCondition, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089",
				doc.SelectSingleNode("//SecurityClass[@Name='SiteMembershipCondition']/@Description").Value);
			Assert.Equal(1, doc.SelectNodes("//SecurityClass[@Name='SiteMembershipCondition']").Count);
		}

		[Fact]
		public void Check_IsTrueOnlyWhenEveryGroupIsThere()
		{
			Host.NewWindir();
			Assert.False(Policy("abc").checkPolicy());
			Assert.True(Policy("abc").createPolicy());
			Assert.True(Policy("abc").checkPolicy());
			Assert.False(Policy("abc", "xyz").checkPolicy());
		}

		[Fact]
		public void Check_OfAnUnreadableFile_IsFalseWithItsText()
		{
			string framework = Host.NewWindir();
			File.WriteAllText(Path.Combine(framework, "Config", "security.config"), "<configuration>");
			PolicyEdit pe = Policy("abc");
			Assert.False(pe.checkPolicy());
			Assert.StartsWith("Error validating " + framework, pe.getError().Replace('\\', '/'));
		}

		[Fact]
		public void Remove_TakesEveryPrirorioAndInfragisticsGroupFromAllCodeAndItsZones()
		{
			string framework = Host.NewWindir();
			Assert.True(Policy("abc", "def", "ghi").createPolicy());
			string file = Path.Combine(framework, "Config", "security.config");
			XmlDocument doc = Security(framework);
			foreach (string zone in new[] { "My_Computer_Zone", "LocalIntranet_Zone", "Internet_Zone" })
				foreach (XmlNode group in doc.SelectNodes("//CodeGroup[@Name='All_Code']/CodeGroup[starts-with(@Name, 'PRIRORIO_DS_') or starts-with(@Name, 'INFRAGISTICS_')]"))
					doc.SelectSingleNode("//CodeGroup[@Name='" + zone + "']").AppendChild(group.CloneNode(true));
			doc.Save(file);

			Assert.True(Policy().removePolicy());

			doc = Security(framework);
			Assert.Empty(doc.SelectNodes("//CodeGroup[starts-with(@Name, 'PRIRORIO_') or starts-with(@Name, 'INFRAGISTICS_')]"));
			Assert.Equal(new[] { "My_Computer_Zone", "LocalIntranet_Zone", "Internet_Zone" }, Groups(doc, "All_Code"));
		}

		[Fact]
		public void Remove_WithoutRemoveAll_KeepsTheSiteGroups()
		{
			string framework = Host.NewWindir();
			Assert.True(Policy("abc", "def", "ghi").createPolicy());
			PolicyEdit pe = Policy();
			pe.bRemoveAllPrirorioNodes = false;
			Assert.True(pe.removePolicy());
			Assert.Equal(new[] { "My_Computer_Zone", "LocalIntranet_Zone", "Internet_Zone", "PRIRORIO_DS_ABC", "PRIRORIO_DS_DEF", "PRIRORIO_DS_GHI" },
				Groups(Security(framework), "All_Code"));
		}

		[Fact]
		public void WhenSecurityConfigCannotBeOpened_CreateRunsCaspolOncePerGroupAndRemoveRunsNone()
		{
			string framework = Host.NewWindir();
			File.Delete(Path.Combine(framework, "Config", "security.config"));
			Assert.True(Policy("abc").createPolicy());
			string[] runs = File.ReadAllLines(Path.Combine(framework, "caspol.log"));
			Assert.Equal(3, runs.Length);
			Assert.StartsWith("-quiet -m -ag 1 -strong -hex PUBLIC_KEY_HEX_PLACEHOLDER -noname -noversion FullTrust -name PRIRORIO_DS_Strong_Name -description ", runs[0]);
			Assert.Contains("-name INFRAGISTICS_Strong_Name ", runs[1]);
			Assert.StartsWith("-quiet -m -ag 1 -site ABC FullTrust -name PRIRORIO_DS_ABC -description ", runs[2]);

			PolicyEdit pe = Policy();
			Assert.True(pe.removePolicy());
			Assert.Equal(runs, File.ReadAllLines(Path.Combine(framework, "caspol.log")));
			Assert.StartsWith("Error modifying IO ", pe.getError());
		}

		[Fact]
		public void GetPolicyLevel_IsTheMachineLevel()
		{
			Assert.Equal("Machine", new PolicyEdit().getPolicyLevel().Label);
		}
	}
}
