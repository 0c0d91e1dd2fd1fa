using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share the process's windir, TEMP and PATH, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorvoDor.Tests
{
	/// <summary>
	/// Lays out the Windows stand-ins for one test, and drives the dialogs as a person would.
	/// </summary>
	static class Host
	{
		public static readonly string Stubs = FindStubs();

		static string FindStubs()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "stubs")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return Path.Combine(dir, "stubs");
		}

		/// <summary>A fresh copy of stubs/windir set as windir; returns its v4.0.30319 folder.</summary>
		public static string NewWindir()
		{
			string windir = NewFolder();
			foreach (string file in Directory.GetFiles(Path.Combine(Stubs, "windir"), "*", SearchOption.AllDirectories))
			{
				string copy = windir + file.Substring(Stubs.Length + "/windir".Length);
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy);
			}
			Environment.SetEnvironmentVariable("windir", windir);
			return Path.Combine(windir, "Microsoft.NET", "Framework", "v4.0.30319");
		}

		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "dorvodor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static T Field<T>(object owner, string name)
		{
			return (T) owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>
		/// Runs action while every modal window it raises is handed to answer; returns the texts
		/// of the message boxes among them. Message boxes, and all windows when answer is null, are closed.
		/// </summary>
		public static List<string> Modal(Action action, Action<Form> answer = null)
		{
			var messages = new List<string>();
			var seen = new HashSet<Form>();
			var timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
				{
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (text != null)
					{
						messages.Add((string) text.GetValue(form));
						form.Close();
					}
					else if (answer != null)
						answer(form);
					else
						form.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			return messages;
		}

		/// <summary>Shows the Tech Support dialog, so that its Load handler runs.</summary>
		public static dlgTechSupport Open()
		{
			var dlg = new dlgTechSupport();
			Assert.Empty(Modal(() => dlg.Show()));
			return dlg;
		}

		/// <summary>Calls one of a dialog's event handlers, as its control would.</summary>
		public static List<string> Handle(Form dlg, string handler, Action<Form> answer = null)
		{
			MethodInfo method = dlg.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
			return Modal(() => method.Invoke(dlg, new object[] { dlg, EventArgs.Empty }), answer);
		}
	}
}
