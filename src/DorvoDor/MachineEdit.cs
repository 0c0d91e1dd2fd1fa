/*
 * Reads, writes and removes diagnostics and appSettings entries in the machine.config file under
 * each version directory that PolicyEdit.GetVersionDirs returns. Every public method runs the same
 * cycle per directory: it loads the file into one reused XmlDocument, closes the reader, finds the
 * target element with the recursive findNode, changes it, and writes the whole document back over
 * the file. The read methods return the first match in directory order, while the write and clear
 * methods go on through all directories. A missing Config directory is skipped, but other failures
 * set errMsg and return at once or propagate as exceptions, so files handled earlier in the loop
 * stay changed.
 */
using System;
using System.Xml;
using System.IO;

namespace DorvoDor
{
	public class MachineEdit
	{
		/// <summary>
		/// Holds the reason for the last false or null result. It is set only on failure paths and
		/// never reset, so a caller should read it right after a failing call.
		/// </summary>
		public string errMsg;
		
		public MachineEdit()
		{
			errMsg = "";
		}
		
		// -------------------------------
		
		public bool clearAssertEntries() {
		
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			// When GetVersionDirs returns null, its own error text is copied into errMsg.
			string [] versionDir = pe.GetVersionDirs();
			if (versionDir == null) {
				errMsg = pe.getError();
				return false;
			}
			// One document serves every directory, because each Load replaces the previous
			// contents.
			XmlDocument  txtDoc = new XmlDocument();

			for (int i = 0; i < versionDir.Length; i++) {
				// The path is made by appending "/Config/machine.config" to each directory string
				// as returned.
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				// With no resolver, external DTDs and entities referenced by the file are not
				// fetched while loading.
				txtReader.XmlResolver = null;
				
				try {
					// Only DirectoryNotFoundException is caught, so a version without a Config
					// folder is skipped. Other I/O or XML parse errors propagate to the caller, after
					// the finally below has closed the reader.
					txtDoc.Load(txtReader);
					// The reader is closed before any writer opens the same file for output. The
					// second Close in finally covers the path where Load throws.
					txtReader.Close();

					XmlNode diagNode = txtDoc.GetElementsByTagName("system.diagnostics").Item(0);
					// Returning here stops the loop, so later directories are not processed, and
					// files already written in earlier iterations keep their changes.
					if (diagNode == null){
						errMsg = "Unable to find system.diagnostics element.";
						return false;
					}
					
					// Because the attribute value is empty, the first element named assert
					// matches, whatever its attributes. The walk starts at system.diagnostics and
					// can continue into its following siblings.
					XmlNode node = findNode(txtDoc.GetElementsByTagName("system.diagnostics").Item(0), "assert", "", "", true);
					
					if (node != null) {
						diagNode.RemoveChild(node);	// need to remove element as the last child of system.diagosctics element

						// The whole document is written with WriteRaw of InnerXml, replacing the
						// file's previous contents.
						XmlTextWriter txtWriter = new XmlTextWriter(fname, System.Text.Encoding.UTF8);
						txtWriter.Formatting = Formatting.Indented;
						txtWriter.Indentation = 3;
						txtWriter.WriteRaw(txtDoc.InnerXml);
						txtWriter.Close();   // very IMPORTANT to correctly display the XML file
					}
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			// True is also returned when no directory contained an assert element.
			return true;
		}
		
		// -------------------------------
		
		public string readAssertEntries(string attribName) {
		
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();
			if (versionDir == null) {
				errMsg = pe.getError();
				return null;
			}
			XmlDocument  txtDoc = new XmlDocument();
			
			// The first directory whose file has a matching assert element decides the result, and
			// later files are not read.
			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;
				
				try {
					txtDoc.Load(txtReader);
					txtReader.Close();

					XmlNode diagNode = txtDoc.GetElementsByTagName("system.diagnostics").Item(0);
					if (diagNode == null){
						errMsg = "Unable to find system.diagnostics element.";
						return null;
					}
					
					// An empty attribValue makes findNode return the first assert element found,
					// even if it lacks attribName; then null is returned.
					XmlNode node = findNode(txtDoc.GetElementsByTagName("system.diagnostics").Item(0), "assert", attribName, "", true);

					if (node != null) {
						return node.Attributes.GetNamedItem(attribName)?.Value;
					}
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			return null;
		}

		// -------------------------------
	
		public bool writeAssertEntries(string strAssertUIEnabled, string strLogFilename) {

			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();			
			if (versionDir == null) {
				errMsg = pe.getError();
				return false;
			}
			XmlDocument  txtDoc = new XmlDocument();

			// The assert element is built once, before the loop, and is appended only to files
			// that have no assert element yet.
			XmlNode assertNode = txtDoc.CreateNode(XmlNodeType.Element, "assert", "");
			XmlAttribute assertuienabledAttr = txtDoc.CreateAttribute("assertuienabled");
			assertuienabledAttr.Value = strAssertUIEnabled;
			assertNode.Attributes.Append(assertuienabledAttr);
			XmlAttribute logfilenameAttr = txtDoc.CreateAttribute("logfilename");
			logfilenameAttr.Value = strLogFilename;
			assertNode.Attributes.Append(logfilenameAttr);

			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;

				try {
					txtDoc.Load(txtReader);
					txtReader.Close();

					// check if we need to add the node
					if (txtDoc.GetElementsByTagName("system.diagnostics").Item(0) == null) {
						// A missing system.diagnostics element is created as the last child of
						// configuration, so the assert element can be placed under it.
						XmlNode configNode = txtDoc.GetElementsByTagName("configuration").Item(0);
						if (configNode == null) {
							errMsg = "Unable to find configuration element.";
							return false;
						}
						
						XmlNode diagNode = txtDoc.CreateNode(XmlNodeType.Element, "system.diagnostics", "");
						configNode.AppendChild(diagNode);
					}

					// may already be existing keys
					XmlNode node = findNode(txtDoc.GetElementsByTagName("system.diagnostics").Item(0), "assert", "", "", true);
					if (node == null) {
						XmlNode parentNode = txtDoc.GetElementsByTagName("system.diagnostics").Item(0);
						parentNode.AppendChild(assertNode);
					}
					else {
						// The existing element is updated in place; a missing attribute is added.
						((XmlElement) node).SetAttribute("assertuienabled", strAssertUIEnabled);
						((XmlElement) node).SetAttribute("logfilename", strLogFilename);
					}

					// Unlike the clear methods, this one rewrites every file it loads, whether an
					// element was added or updated.
					XmlTextWriter txtWriter = new XmlTextWriter(fname, System.Text.Encoding.UTF8);
					txtWriter.Formatting = Formatting.Indented;
					txtWriter.Indentation = 3;
					txtWriter.WriteRaw(txtDoc.InnerXml);
					txtWriter.Close();   // very IMPORTANT to correctly display the XML file
					
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			// True means every directory was handled or skipped for a missing Config folder.
			return true;
		}


		// --------------------------

		public bool clearSwitchEntries(string strSwitchName) {
						
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();
			if (versionDir == null) {
				errMsg = pe.getError();
				return false;
			}
			XmlDocument  txtDoc = new XmlDocument();

			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;
				
				try {
					txtDoc.Load(txtReader);
					txtReader.Close();

					XmlNode diagNode = txtDoc.GetElementsByTagName("system.diagnostics").Item(0);
					if (diagNode == null) {
						errMsg = "Unable to find system.diagnostics element.";
						return false;
					}
					
					// The add lookup below searches inside this switches element only.
					XmlNode parentNode = findNode(diagNode, "switches", "", "", true);
					if (parentNode == null) {
						errMsg = "Unable to locate switches element.";
						return false;
					}
					
					// Starting at the first child of switches keeps the search to the contents of
					// switches. A switch matches only when its name attribute equals strSwitchName
					// exactly.
					XmlNode node = findNode(parentNode.FirstChild, "add", "name", strSwitchName, true);
					if (node != null) {
						parentNode.RemoveChild(node);	// need to remove element as the last child of switches element

						XmlTextWriter txtWriter = new XmlTextWriter(fname, System.Text.Encoding.UTF8);
						txtWriter.Formatting = Formatting.Indented;
						txtWriter.Indentation = 3;
						txtWriter.WriteRaw(txtDoc.InnerXml);
						txtWriter.Close();   // very IMPORTANT to correctly display the XML file
					}
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			// True is also returned when no file had the named switch.
			return true;
		}
		
		// -------------------------------
		
		public string readSwitchEntries(string strSwitchName) {
		
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();
			if (versionDir == null) {
				errMsg = pe.getError();
				return null;
			}
			XmlDocument  txtDoc = new XmlDocument();
			
			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;
				
				try {
					txtDoc.Load(txtReader);
					txtReader.Close();

					XmlNode diagNode = txtDoc.GetElementsByTagName("system.diagnostics").Item(0);
					if (diagNode == null){
						errMsg = "Unable to find system.diagnostics element.";
						return null;
					}
					
					XmlNode switchesNode = findNode(diagNode, "switches", "", "", true);
					if (switchesNode == null) {
						errMsg = "Unable to locate switches element.";
						return null;
					}
					
					// Switches are matched by the exact value of their name attribute, inside
					// the switches element only.
					XmlNode node = findNode(switchesNode.FirstChild, "add", "name", strSwitchName, true);

					if (node != null) {
						// The switch's value attribute is returned from the first file that
						// defines the name.
						return node.Attributes.GetNamedItem("value").Value;
					}
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			return null;
		}
		
		// -------------------------------
	
		public bool writeSwitchEntries(string strSwitchName, string strSwitchValue) {
			
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();			
			if (versionDir == null) {
				errMsg = pe.getError();
				return false;
			}
			XmlDocument  txtDoc = new XmlDocument();

			// The same add node is appended for each version file, after any existing switch with
			// the same name is removed.
			XmlNode addNode = txtDoc.CreateNode(XmlNodeType.Element, "add", "");
			XmlAttribute nameAttr = txtDoc.CreateAttribute("name");
			nameAttr.Value = strSwitchName;
			addNode.Attributes.Append(nameAttr);
			XmlAttribute valueAttr = txtDoc.CreateAttribute("value");
			valueAttr.Value = strSwitchValue;
			addNode.Attributes.Append(valueAttr);

			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;

				try {
					txtDoc.Load(txtReader);
					txtReader.Close();
					// When system.diagnostics is missing, Item(0) is null and findNode returns
					// null at once, which leads to the error branch below.
					XmlNode node = findNode(txtDoc.GetElementsByTagName("system.diagnostics").Item(0), "switches", "", "", true);

					if (node != null) {
						XmlNode oldNode = findNode(node.FirstChild, "add", "name", strSwitchName, true);
						// Any existing switch with this name is removed so the name appears only
						// once, with the new add element as the last child.
						if (oldNode != null)
							node.RemoveChild(oldNode);
						node.AppendChild(addNode);

						XmlTextWriter txtWriter = new XmlTextWriter(fname, System.Text.Encoding.UTF8);
						txtWriter.Formatting = Formatting.Indented;
						txtWriter.Indentation = 3;
						txtWriter.WriteRaw(txtDoc.InnerXml);
						txtWriter.Close();   // very IMPORTANT to correctly display the XML file
					} else {
						// The message covers both a missing system.diagnostics and a missing
						// switches element.
						errMsg = "Unable to find system.diagnostics/switches element.";
						return false;
					}
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			return true;
		}		
		
		// --------------------------

		public bool clearAppSettingEntries(string strSettingName) {
						
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();
			if (versionDir == null) {
				errMsg = pe.getError();
				return false;
			}
			XmlDocument  txtDoc = new XmlDocument();

			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;
				
				try {
					txtDoc.Load(txtReader);
					txtReader.Close();
					
					// GetElementsByTagName finds the first appSettings element anywhere in the
					// document, not only directly under configuration.
					XmlNode appSettingsNode = txtDoc.GetElementsByTagName("appSettings").Item(0);
					if (appSettingsNode == null) {
						// Nothing to clear here; later version files are still cleared.
						continue;
					}

					// A setting matches only when its key attribute equals strSettingName exactly.
					XmlNode valueNode = findNode(appSettingsNode.FirstChild, "add", "key", strSettingName, true);

					if (valueNode != null) {
						appSettingsNode.RemoveChild(valueNode);	// need to remove element as the last child of appSettings element

						XmlTextWriter txtWriter = new XmlTextWriter(fname, System.Text.Encoding.UTF8);
						txtWriter.Formatting = Formatting.Indented;
						txtWriter.Indentation = 3;
						txtWriter.WriteRaw(txtDoc.InnerXml);
						txtWriter.Close();   // very IMPORTANT to correctly display the XML file
					}
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			return true;
		}
		
		// -------------------------------
		
		public string readAppSettingEntries(string strSettingName) {
		
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();
			if (versionDir == null) {
				errMsg = pe.getError();
				return null;
			}
			XmlDocument  txtDoc = new XmlDocument();
			
			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;
				
				try {
					txtDoc.Load(txtReader);
					txtReader.Close();

					XmlNode appSettingsNode = txtDoc.GetElementsByTagName("appSettings").Item(0);
					if (appSettingsNode == null) {
						// A file without appSettings is passed over; a later version's file may
						// have the key.
						continue;
					}

					XmlNode valueNode = findNode(appSettingsNode.FirstChild, "add", "key", strSettingName, true);

					if (valueNode != null) {
						// The value attribute of the first matching setting, in directory order,
						// is returned.
						return valueNode.Attributes.GetNamedItem("value").Value;
					}
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			return null;
		}
		
		// -------------------------------
	
		public bool writeAppSettingEntries(string strSettingName, string strSettingValue) {
			
			string fname;
			XmlTextReader txtReader;

			PolicyEdit pe = new PolicyEdit();
			string [] versionDir = pe.GetVersionDirs();			
			if (versionDir == null) {
				errMsg = pe.getError();
				return false;
			}
			XmlDocument  txtDoc = new XmlDocument();

			// The add element is built once from txtDoc and reused for every directory, carrying
			// both the key and the value attributes.
			XmlNode valueNode = txtDoc.CreateNode(XmlNodeType.Element, "add", "");
			XmlAttribute addAttr = txtDoc.CreateAttribute("key");
			addAttr.Value = strSettingName;
			valueNode.Attributes.Append(addAttr);
			XmlAttribute valueAttr = txtDoc.CreateAttribute("value");
			valueAttr.Value = strSettingValue;
			valueNode.Attributes.Append(valueAttr);

			for (int i = 0; i < versionDir.Length; i++) {
				fname  = versionDir[i] + "/Config/machine.config";
				txtReader = new XmlTextReader(fname);
				txtReader.XmlResolver = null;

				try {
					txtDoc.Load(txtReader);
					txtReader.Close();

					XmlNode appSettingsNode = txtDoc.GetElementsByTagName("appSettings").Item(0);
					if (appSettingsNode == null) {
						XmlNode configNode = txtDoc.GetElementsByTagName("configuration").Item(0);
						if (configNode == null) {
							errMsg = "Root element, configuration, not found.";
							return false;
						}
						// A new appSettings element is appended as the last child of
						// configuration. It then holds only the new setting.
						appSettingsNode = txtDoc.CreateElement("appSettings");
						configNode.AppendChild(appSettingsNode);
					}
					else {
						// remove the node first as it has to be at the end

						XmlNode node = findNode(appSettingsNode.FirstChild, "add", "key", strSettingName, true);
						if (node != null) {
							appSettingsNode.RemoveChild(node);
						}
					}
					
					// The setting always ends up as the last child of appSettings, whether the
					// section was new or an older entry was removed.
					appSettingsNode.AppendChild(valueNode);

					XmlTextWriter txtWriter = new XmlTextWriter(fname, System.Text.Encoding.UTF8);
					txtWriter.Formatting = Formatting.Indented;
					txtWriter.Indentation = 3;
					txtWriter.WriteRaw(txtDoc.InnerXml);		
					
					txtWriter.Close();   // very IMPORTANT to correctly display the XML file
				} catch (System.IO.DirectoryNotFoundException) {
				// ignore this error and continue
				} finally {
					txtReader.Close();
				}
			}
			return true;
		}		
		
		
		
		// ----------------------------------------------
		
		private XmlNode findNode(XmlNode parentNode, string nodeName, string attribName, string attribValue, bool bExact) {
			XmlAttributeCollection attribs;
			XmlNode tempNode;
			XmlNode out_node;
			
			// A null start node ends the loop at once, so the method returns null.
			for (XmlNode node = parentNode; node != null; node = node.NextSibling) {
				if (node.Name.Equals(nodeName) || (false == bExact && node.Name.StartsWith(nodeName))) {
					if (attribValue.Length == 0) {
						return node;
					} else {
						 attribs = node.Attributes;
						 tempNode = attribs.GetNamedItem(attribName);

						if (tempNode != null) {
							if (attribValue.Length == 0) {
								// just interested in the existance of this attrib
								return node;
							}
							else if (tempNode.Value.Equals(attribValue) || (false == bExact && tempNode.Name.StartsWith(nodeName))) {
								return node;
							}
						}
					}
				}
				
				// The recursion starts at the first child, and its own sibling loop covers the
				// rest of the children. The depth of the recursion grows with the nesting depth of
				// the XML.
				if (node.HasChildNodes) {
					out_node = findNode(node.FirstChild, nodeName, attribName, attribValue, bExact);
					if (out_node != null) {
						return out_node;
					}
				}
			}
			// No node in the walked range matched.
			return null;
		}
	}
}
