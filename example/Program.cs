using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using DorvoDor;
namespace Example
{
	/// <summary>
	/// Plays the calling program's part. With no argument it shows the Tech Support dialog; with
	/// check, create or remove and site names it makes that PolicyEdit call and prints its result.
	/// </summary>
	class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Application.Run(new dlgTechSupport());
				return 0;
			}

			PolicyEdit pe = new PolicyEdit();
			pe.collDMS = new StringCollection();
			for (int i = 1; i < args.Length; i++)
				pe.collDMS.Add(args[i]);

			bool result;
			switch (args[0])
			{
				case "check":
					result = pe.checkPolicy();
					break;
				case "create":
					result = pe.createPolicy();
					break;
				case "remove":
					result = pe.removePolicy();
					break;
				default:
					Console.Error.WriteLine("usage: Example.exe [check|create|remove SITE...]");
					return 2;
			}
			Console.WriteLine(result);
			Console.WriteLine(pe.getError());
			return result ? 0 : 1;
		}
	}
}
