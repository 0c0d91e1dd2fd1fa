using System;
using System.IO;
using ServerEnumerator;
using Xunit;

namespace DorvoDor.Tests
{
	public class LibraryTests
	{
		[Fact]
		public void SystemInfo_NamesTheSystemAndListsTheFrameworkFolders()
		{
			string framework = Host.NewWindir();
			Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(framework), "Setup"));
			Assert.Equal(Environment.OSVersion.Version.ToString(), SystemInfo.GetOSName());
			string[] dirs = new SystemInfo().GetFrameworkDirectories();
			Assert.Equal("v4.0.30319", Path.GetFileName(Assert.Single(dirs)));

			Environment.SetEnvironmentVariable("windir", null);
			var info = new SystemInfo();
			Assert.Null(info.GetFrameworkDirectories());
			Assert.Equal("Unable to determine Windows System directory.", info.errMsg);
		}

		[Fact]
		public void ExtractAssemblyResource_ReadsEmbeddedResources()
		{
			var ext = new ExtractAssemblyResource();
			using (Stream msi = ext.Binary("Infragistics1.msi"))
				Assert.NotNull(msi);
			using (Stream msi = ext.Binary("DorvoDor.Crystal10_Install.msi", typeof(ExtractAssemblyResource).Assembly.Location))
				Assert.NotNull(msi);
			Assert.Null(ext.Bitmap("none", this));
			Assert.Null(ext.Icon("none", this));
			Assert.Null(ext.Text("none", this));
		}

		[Fact]
		public void ExtractAssemblyResource_OfAMissingFileOrNoAssembly_IsNullWithErrMsg()
		{
			var ext = new ExtractAssemblyResource();
			Assert.Null(ext.Binary("Infragistics1.msi", Path.Combine(Host.NewFolder(), "missing.dll")));
			Assert.NotEqual("", ext.errMsg);
			ext.errMsg = "";
			Assert.Null(ext.Binary("Infragistics1.msi", Path.Combine(Host.Stubs, "msiexec.exe")));
			Assert.NotEqual("", ext.errMsg);
		}

		[Fact]
		public void AsyncDelegate_ReturnsThreadServerEventArgs()
		{
			AsyncDelegate call = server => new ThreadServerEventArgs();
			Assert.IsAssignableFrom<EventArgs>(call("server"));
		}

		[Fact]
		public void ServerEnumerator_KeepsTheWin32Values()
		{
			Assert.Equal("ServerEnumerator", typeof(ResourceScope).Assembly.GetName().Name);
			Assert.Equal(0x13, (int) ResourceUsage.RESOURCEUSAGE_ALL);
			Assert.Equal(5, (int) ResourceScope.RESOURCE_CONTEXT);
			Assert.Equal(8, (int) ResourceType.RESOURCETYPE_RESERVED);
			Assert.Equal(11, (int) ResourceDisplayType.RESOURCEDISPLAYTYPE_NDSCONTAINER);
		}
	}
}
