using System;
using System.IO;

namespace DorvoDor
{
	/// <summary>
	/// OS name and framework-folder lookup. errMsg holds the text of the last failure.
	/// </summary>
	public class SystemInfo
	{
		public String errMsg = "";
		public SystemInfo()
		{
		}

		/// <summary>
		/// Determines the Windows Operating System version.
		/// </summary>
		/// <returns>string containing the OS platfom that we're using</returns>
		public static string GetOSName()
		{
			string OSName = "Unknown";
			string currentPlatform = System.Environment.OSVersion.Platform.ToString();
			OperatingSystem os = System.Environment.OSVersion;

		 	switch(currentPlatform) {
		
				case "Win32Windows":
					switch(os.Version.Minor) {
						case 0:
							OSName = "Windows 95";
							break;

						case 10:
							if (os.Version.Build == 2222)
								OSName = "Windows 98SE";
							else
								OSName = "Windows 98";
							break;

						case 90:
							OSName = "Windows ME";
							break;

					}
					break;
			
				case "Win32NT":
					switch(os.Version.Major) {
						case 3:
							OSName = "Windows NT 3.51";	
							break;

						case 4:
							OSName = "Windows NT 4.0";	
							break;

						case 5:
							if (os.Version.Minor == 0)
								OSName = "Windows 2000";
							else
								OSName = "Windows XP";
							break;

						default:
							OSName = os.VersionString;
							break;
					}
					break;
				default:
					OSName = os.Version.ToString();
					break;
			
			}
			return OSName;
		}
		
		/// <summary>
		/// Returns every "v*" folder under %windir%\Microsoft.NET\Framework, such as
		/// ...\Framework\v4.0.30319. Framework64 is not searched. Returns null with errMsg set when
		/// windir is unset or empty, the folder is missing, or access is denied.
		/// </summary>
		public string[] GetFrameworkDirectories()
		{
			string[] dirs = null;

			string dotnetPath = "";

			try
			{
				// First find the DotNet path
				dotnetPath = System.Environment.GetEnvironmentVariable("windir");
				if (String.IsNullOrEmpty(dotnetPath))
				{
					errMsg = "Unable to determine Windows System directory.";
					return (dirs);
				}

				if (!dotnetPath.EndsWith(@"\"))
					dotnetPath += @"\";

                dotnetPath += @"Microsoft.NET\Framework";

                dirs = Directory.GetDirectories( dotnetPath, "v*" );
			}
			
			catch (System.Security.SecurityException)
			{
				errMsg = "Insufficient permissions to fully access system variables.";
				return (dirs);
			}
			catch (DirectoryNotFoundException e)
			{
				errMsg = e.Message;
				return (dirs);
			}
			catch (UnauthorizedAccessException e)
			{
				errMsg = e.Message;
				return (dirs);
			}

            return (dirs);
		}
	}
}
