/*
 * Reads embedded resources: Bitmap, Icon and Text fetch named entries from the "Resource" table of
 * this object's assembly, and the Binary overloads return manifest resource streams from a
 * file-loaded or the executing assembly.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
namespace DorvoDor
{
	public class ExtractAssemblyResource
	{
		/// <summary>
		/// Last load-failure message from Binary(Name, Path); later calls never clear it.
		/// </summary>
		public string errMsg;
		public ExtractAssemblyResource()
		{
			errMsg = "";
		}

		public System.Drawing.Bitmap Bitmap(string Name, object parent)
		{
			System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager("Resource",this.GetType().Assembly);
			// An unknown name gives null from GetObject, so the cast returns null.
			return (System.Drawing.Bitmap) resmgr.GetObject(Name);
		}
		public System.Drawing.Icon Icon(string Name, object parent)
		{
			System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager("Resource",this.GetType().Assembly);
			return (System.Drawing.Icon) resmgr.GetObject(Name);
		}
		public string Text(string Name, object parent)
		{
			System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager("Resource",this.GetType().Assembly);
			return (string) resmgr.GetObject(Name);
		}
		public Stream Binary(string Name, string Path)
		{
			Assembly	myAssembly; 
			
			// Only the five caught types set errMsg; other load errors propagate.
			try
			{
				myAssembly = Assembly.LoadFrom(Path);
			}
			catch (ArgumentNullException e)
			{
				errMsg = e.Message;
				return null;
			}
			catch (FileNotFoundException e)
			{
				errMsg = e.Message;
				return null;
			}
			catch (BadImageFormatException e) 
			{
				errMsg = e.Message;
				return null;
			}
			catch (System.Security.SecurityException e)
			{
				errMsg = e.Message;
				return null;
			}
			catch (PathTooLongException e)
			{
				errMsg = e.Message;
				return null;
			}
			// A missing resource returns null without setting errMsg.
			return myAssembly.GetManifestResourceStream(Name);
		}
		public Stream Binary(string Name)
		{
			// Searches the assembly containing this code.
			return Assembly.GetExecutingAssembly().GetManifestResourceStream(Name);
		}
	}
}
