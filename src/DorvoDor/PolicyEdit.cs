using System;
using System.Xml;
using System.Security;
using System.Security.Policy;
using System.Security.Permissions;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace DorvoDor
{
	/// <summary>
	/// Edits the code-access-security policy by XML in each installed framework's
	/// Config\security.config, adding full-trust code groups under All_Code or removing them.
	/// errMsg collects text from every directory processed; callers read it through getError.
	/// </summary>
	public class PolicyEdit
	{
		private const int MachinePolicyLevel = 0;
		private static string noMachinePolicyLevel = "No Machine Policy";
		private const int UserPolicyLevel = 1;
		private static string noUserPolicyLevel = "No User Policy";
		private const int EnterprisePolicyLevel = 2;
		private static string noEnterprisePolicyLevel = "No Enterprise Policy";
		private string currentPolicyError;
		private PolicyLevel pLevel;
		private string errMsg;

		/// <summary>
		/// Site names for the per-site code groups. Null means no site groups are written, but
		/// checkPolicy and the command-line path read Count directly, so they need it set.
		/// </summary>
		public System.Collections.Specialized.StringCollection collDMS = null;
		/// <summary>
		/// When true, removal deletes every code group whose Name starts with
		/// PrirorioCodeGroupName, site groups included; when false, only names starting with that
		/// prefix plus "Strong_Name".
		/// </summary>
		public bool bRemoveAllPrirorioNodes = true;

		// MR#11098
		private string PrirorioCodeGroupName = "PRIRORIO_DS_";
		private string PrirorioCodeGroupDescription = "Code from PRIRORIO Dealer Services should be trusted and granted Full Permissions";

		// Prirorio public key MR#11098 (160-byte strong-name public key blob placeholder)
		private byte[] PrirorioPublicKey = new byte[160];

		// MR#12250
		private string InfragisticsCodeGroupName = "INFRAGISTICS_";
		private string InfragisticsCodeGroupDescription = "Code from Infragistics should be trusted and granted Full Permissions for Prirorio Applications to work from IE.";

		// Infragistics public key MR#12250 (160-byte strong-name public key blob placeholder)
		private byte[] InfragisticsPublicKey = new byte[160];

		// Add in the Strong Name information per field 1.9.6 in
		//   defect 7358 (160-byte strong-name public key blob placeholder)
		private byte[] publicKey = new byte[160];

		/// <summary>
		/// constructor, initilizes member variables and gets the MachinePolicyLevel.
		/// </summary>
		public PolicyEdit()
		{
			currentPolicyError = noMachinePolicyLevel;
			collDMS = null;
			bRemoveAllPrirorioNodes = true;
			errMsg = "";
			// Only the machine level is looked up here, and createPolicy refuses to run when it
			// was not found.
			pLevel = getPolicyLevel();

			if (pLevel == null)
				errMsg = currentPolicyError;
		}

		/// <summary>
		/// provides access to the error text associated with this instance of PolicyEdit class
		/// </summary>
		/// <returns></returns>
		public string getError()
		{
			return errMsg;
		}

		/// <summary>
		/// adds the full-trust Code Groups to the policy files of every framework version.
		/// </summary>
		/// <returns></returns>
		public bool createPolicy()
		{
			errMsg = "";
			if (pLevel == null)
			{
				errMsg = noMachinePolicyLevel;
				return false;
			}
			DOMPolicyChange(false);

			return true;
		}

		/// <summary>
		/// removes the full-trust Code Groups from the policy files of every framework version.
		/// </summary>
		/// <returns></returns>
		public bool removePolicy()
		{		
			DOMPolicyChange(true);

			return true;
		}

		/// <summary>
		/// Get .NET Machine Policy Level
		/// </summary>
		/// <returns>PolicyLevel for the .NET machine poliy</returns>
		public PolicyLevel getPolicyLevel()
		{
			currentPolicyError = noMachinePolicyLevel;
			return getPolicyLevel ("machine");
		}

		/// <summary>
		/// Get .NET Policy Level
		/// </summary>
		/// <param name="plevel"></param>
		/// <returns>PolicyLevel for the .NET machine poliy</returns>
		private PolicyLevel getPolicyLevel (int plevel)
		{
			string level = "";

			// Any other value leaves the label empty, so no level matches and null is returned.
			switch (plevel)
			{
				case MachinePolicyLevel:
					currentPolicyError = noMachinePolicyLevel;
					level = "machine";
					break;

				case UserPolicyLevel:
					currentPolicyError = noUserPolicyLevel;
					level = "user";
					break;

				case EnterprisePolicyLevel:
					currentPolicyError = noEnterprisePolicyLevel;
					level = "enterprise";
					break;
			}

			return getPolicyLevel (level);
		}

		/// <summary>
		/// Get .NET Policy Level
		/// </summary>
		/// <param name="level"></param>
		/// <returns>specified level of PolicyLevel in the .NET poliy, null if not found</returns>
		private PolicyLevel getPolicyLevel (string level)
		{
			PolicyLevel plevel = null;

			try
			{
				IEnumerator levels = SecurityManager.PolicyHierarchy();

				while (levels.MoveNext())
				{
					PolicyLevel current = (PolicyLevel) levels.Current;
					// Labels are compared case-insensitively, so "machine" matches "Machine". The
					// first match wins.
					if (current.Label.ToLower().Equals(level.ToLower()))
					{
						plevel = current;
						currentPolicyError = "";
						break;
					}
				}
			} 
			catch (SecurityException e)
			{
				// A SecurityException is recorded in errMsg and null is returned.
				errMsg = e.Message;
			} 
			return plevel;
		}

		/// <summary>
		/// creates the Strongname-based Code Group with Internet permissions
		/// </summary>
		/// <returns></returns>
		private bool APIPolicyChange()
		{
			try
			{
				// Grants the Internet set, not FullTrust, to code signed with publicKey, as a
				// child of the machine level's root group.
				PermissionSet pset = new NamedPermissionSet ("Internet" );
				StrongNamePublicKeyBlob keyBlob = new StrongNamePublicKeyBlob(publicKey);
				IMembershipCondition membershipCondition = new StrongNameMembershipCondition (keyBlob,null,null);
				PolicyStatement pstmt = new PolicyStatement (pset) ;

				CodeGroup codeGroup = new UnionCodeGroup( membershipCondition, pstmt);

				codeGroup.Description = "Internet Permissions for PRIRORIO Dealer Services";
				codeGroup.Name = "PRIRORIO Dealer Services";
				pLevel.RootCodeGroup.AddChild(codeGroup);

				SecurityManager.SavePolicy();
				SecurityManager.SavePolicy();
			}
			catch (SecurityException e)
			{
				errMsg = e.Message;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Add or remove Policy for each framework version directory
		/// </summary>
		/// <param name="bRemovePolicy"></param>
		/// <returns></returns>
		private bool DOMPolicyChange(bool bRemovePolicy)
		{
			bool rc = true;
			string sCfg = "";
			string[] versionDirs = GetVersionDirs();

			if (versionDirs == null)
				return false;

			foreach (string s1 in versionDirs)
			{
				// For example, ...\Framework\v4.0.30319 becomes ...\Framework\v4.0.30319\Config,
				// the folder holding security.config.
				sCfg = s1 + @"\Config";

				if (!DOMPolicyChangeItem(sCfg, bRemovePolicy))
					rc = false;
			}

			return rc;
		}

		/// <summary>
		/// Check Policy for each framework version directory
		/// </summary>
		/// <returns>Did any Framework XML files need changing?</returns>
		public bool checkPolicy()
		{
			// True only when every framework's file already holds all the groups. A single missing
			// group, an unreadable file or an unusable windir makes it false.
			bool bNoChange = true;
			string sCfg = "";
			string[] versionDirs = GetVersionDirs();

			if (versionDirs == null)
				return false;

			foreach (string s1 in versionDirs)
			{
				sCfg = s1 + @"\Config";

				if (!DOMPolicyCheck(sCfg))
					bNoChange = false;
			}

			return bNoChange;
		}


		/// <summary>
		/// In the event we can't add the policy since existing policy exists w/ higher serial version
		///   we'll attempt to use CasPol (version 2.0.0) to update the policy.
		/// </summary>
		/// <param name="strFrameworkPath"></param>
		/// <returns></returns>
		private bool AddCasPolEntries(string strFrameworkPath)
		{
			string descr, cgname, args;

			Process p = new Process();
			p.StartInfo.FileName = strFrameworkPath + @"\caspol.exe";
			p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

			try
			{
				// The first two passes add the strong-name groups, then one pass per collDMS
				// entry. For example, three sites give five caspol runs.
				int Domains = 2 + collDMS.Count;
				for ( int Domain = 0; Domain < Domains; Domain++ )
				{
					switch (Domain)
					{
						case 0:
							// PRIRORIO Strong Name code group
							args = @" -strong -hex ""PUBLIC_KEY_HEX_PLACEHOLDER"" -noname -noversion ";
							cgname = "PRIRORIO_DS_Strong_Name"; 
							descr = "Code from PRIRORIO Dealer Services should be trusted and granted Full Permissions"; 
							break;
						case 1:
							// Infragistics Strong Name code group
							args = @" -strong -hex ""PUBLIC_KEY_HEX_PLACEHOLDER"" -noname -noversion ";
							cgname = "INFRAGISTICS_Strong_Name"; 
							descr = "Code from Infragistics should be trusted and granted Full Permissions for Prirorio Applications to work from IE."; 
							break;
						default:
							// DMS site code groups
							string site = collDMS[Domain-2].ToUpper().Replace("\"", "").Replace("\\", "");
							args = @" -site """ + site + @""" ";
							cgname = PrirorioCodeGroupName + site;
							descr = "Code from PRIRORIO Dealer Services should be trusted and granted Full Permissions ";
							break;
					}

					// -m targets the machine level, -ag 1 adds under group label 1 (All_Code), and
					// -quiet suppresses the confirmation prompt.
					p.StartInfo.Arguments = "-quiet -m -ag 1 " + args + @" ""FullTrust"" -name """ + cgname + @""" -description """ + descr + @"""";
					p.Start();
					// Runs are sequential, so each caspol finishes before the next edits the same
					// policy.
					p.WaitForExit();
				}
			}
			catch (Exception e)
			{
				// A start failure, such as caspol.exe being absent from the version folder, is
				// logged and the remaining groups are skipped.
				errMsg += "Error modifying CasPol at " + strFrameworkPath + "\n";
				errMsg += e.Message + "\n";
				return false;
			}
			finally
			{
				p.Dispose();
			}
			return true;
		}

		/// <summary>
		/// Check Policy for Framework XML Files
		/// </summary>
		/// <param name="strFrameworkPath"></param>
		/// <returns></returns>
		private bool DOMPolicyCheck(string strFrameworkPath)
		{
			try
			{
				XmlDocument DOM = new XmlDocument();
				String Path = strFrameworkPath + "/security.config";

				XmlTextReader reader = new XmlTextReader(Path);
				// A null resolver stops the reader from fetching a DTD or external entities while
				// loading.
				reader.XmlResolver = null;
				try
				{
					DOM.Load(reader);
				}
				finally
				{
					reader.Close();
				}

				// All_Code is searched among the first CodeGroup element and its following
				// siblings only, not deeper.
				XmlNode codeGroupNode = findNode(DOM.GetElementsByTagName ("CodeGroup").Item (0), "CodeGroup", "Name", "All_Code", false);

				if (codeGroupNode == null)
				{
					return false;
				}

				// Look for Prirorio Strong Name, Infragistics Strong Name and the DMS sites
				string codeName;
				int CodeNameElements = 2 + collDMS.Count;
				for (int jj = 0; jj < CodeNameElements; jj++)
				{
					switch (jj)
					{
						case 0:
							codeName = PrirorioCodeGroupName + @"Strong_Name";
							break;
						case 1:
							codeName = InfragisticsCodeGroupName + @"Strong_Name";
							break;
						default:
							// DMS site sites
							codeName = PrirorioCodeGroupName + collDMS[jj-2].ToUpper();
							break;
					}
					// Only direct children of All_Code are searched.
					XmlNode cgNode = findNode( codeGroupNode.FirstChild, "CodeGroup", "Name", codeName, false );

					// Missing Node, will cause  (re)write of Framework config.
					if ( cgNode == null)
					{
						// The first missing group settles the result; the rest are not checked.
						return false;
					}
				}
			}
			catch (Exception e)
			{
				errMsg += "Error validating " + strFrameworkPath + "\n";
				errMsg += e.Message + "\n";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Change Policy for Framework XML files
		/// </summary>
		/// <param name="strFrameworkPath"></param>
		/// <param name="bRemovePolicy"></param>
		/// <returns></returns>
		private bool DOMPolicyChangeItem(string strFrameworkPath, bool bRemovePolicy)
		{
			try
			{
				XmlDocument DOM = new XmlDocument();
				String Path = strFrameworkPath + "/security.config";

				XmlTextReader reader = new XmlTextReader (Path);
				reader.XmlResolver = null;
				try
				{
					DOM.Load(reader);
				}
				finally
				{
					reader.Close();
				}

				XmlNode codeGroupNode;

				// Look for node that contains the default Code Group for non-zone specific perms for all code.
				codeGroupNode = findNode(DOM.GetElementsByTagName ("CodeGroup").Item (0), "CodeGroup", "Name", "All_Code", false );

				if (codeGroupNode == null)
					return false;

				// All three zone groups must be direct children of All_Code; otherwise the file is
				// not rewritten.
				XmlNode codeGroupZoneMyComputerNode = findNode(codeGroupNode.ChildNodes.Item(0), "CodeGroup", "Name", "My_Computer_Zone", false );

				if (codeGroupZoneMyComputerNode == null)
					return false;

				XmlNode codeGroupZoneInternetNode = findNode(codeGroupNode.ChildNodes.Item(0), "CodeGroup", "Name", "Internet_Zone", false );

				if (codeGroupZoneInternetNode == null)
					return false;

				XmlNode codeGroupZoneIntranetNode = findNode(codeGroupNode.ChildNodes.Item(0), "CodeGroup", "Name", "LocalIntranet_Zone", false );

				if (codeGroupZoneIntranetNode == null)
					return false;

				if (bRemovePolicy)
				{
					// Removal sweeps the vendor groups from All_Code and from each of the three
					// zone groups.
					cleanConfig (codeGroupNode.ChildNodes.Item(0));
					cleanConfig (codeGroupZoneMyComputerNode.ChildNodes.Item(0));
					cleanConfig (codeGroupZoneInternetNode.ChildNodes.Item(0));
					cleanConfig (codeGroupZoneIntranetNode.ChildNodes.Item(0));
				}
				else
				{
					string sCompName;

					if (collDMS != null)
					{
						// SiteMembershipCondition must be registered in SecurityClasses before a
						// site group can name it as its class.
						XmlNode securityClassNode = findNode(DOM.GetElementsByTagName ("SecurityClasses").Item (0), "SecurityClasses", null, null, false);

						if (securityClassNode == null)
						{
							errMsg = "Missing SecurityClasses from .NET configuration settings.";
							return false;
						}

						XmlNode SMCNode = findNode(securityClassNode.ChildNodes.Item(0), "SecurityClass", "Name", "SiteMembershipCondition", false);

						if (SMCNode == null)
						{
							XmlNode SnMCNode = findNode(securityClassNode.ChildNodes.Item(0), "SecurityClass", "Name", "StrongNameMembershipCondition", false);

							if (SnMCNode != null)
							{
								// add DMS SiteMembershipCondition security class node
								SMCNode = DOM.CreateNode(XmlNodeType.Element, "SecurityClass", "");

								XmlAttribute nameAttibute = DOM.CreateAttribute("Name");
								nameAttibute.Value = "SiteMembershipCondition";
								
								XmlAttribute descriptionAttibute = DOM.CreateAttribute("Description");
								// Substring(54) drops
								// "System.Security.Policy.StrongNameMembershipCondition, " (23 +
								// 29 + 2 characters), keeping the assembly-qualified tail, so both
								// classes name the same framework assembly.
								descriptionAttibute.Value = "System.Security.Policy.SiteMembershipCondition, " + SnMCNode.Attributes.GetNamedItem("Description").Value.Substring(54);
								
								SMCNode.Attributes.Append(nameAttibute);
								SMCNode.Attributes.Append(descriptionAttibute);

								securityClassNode.AppendChild(SMCNode);
							}
						}

						for (int i = 0; i < collDMS.Count; i++)
						{
							sCompName = PrirorioCodeGroupName + collDMS[i].ToUpper();

							// first check to see if this CodeGroup node already exist
							findNode(codeGroupNode.ChildNodes.Item(0), "CodeGroup", "Name", sCompName, true );

							// The group name is the prefix plus the upper-cased site. For example,
							// site "abc" gives prefix + "ABC".
							addPrirorioCodeGroup(DOM, codeGroupNode, sCompName, PrirorioCodeGroupDescription, "SiteMembershipCondition", "Site", collDMS[i].ToUpper());
						}
					}

					sCompName = PrirorioCodeGroupName + "Strong_Name";
					findNode(codeGroupNode.ChildNodes.Item(0), "CodeGroup", "Name", sCompName, true);
					addPrirorioCodeGroup(DOM, codeGroupNode, sCompName, PrirorioCodeGroupDescription, PrirorioPublicKey);

					// MR#12250 - Infragistics Developer Support
					sCompName = InfragisticsCodeGroupName + "Strong_Name";
					findNode(codeGroupNode.ChildNodes.Item(0), "CodeGroup", "Name", sCompName, true);
					addPrirorioCodeGroup(DOM, codeGroupNode, sCompName, InfragisticsCodeGroupDescription, InfragisticsPublicKey);
				}

				// WriteRaw copies InnerXml unchanged, so the indentation settings do not reformat
				// it. UTF-8 keeps characters outside ASCII.
				XmlTextWriter textWriter = new XmlTextWriter(Path, System.Text.Encoding.UTF8 );
				textWriter.Formatting = Formatting.Indented;
				textWriter.Indentation = 3;
				textWriter.WriteRaw( DOM.InnerXml );
				textWriter.Close();
			}

			catch (System.IO.IOException ioError)
			{
				// Example: for "...\Framework\v2.0.50727\Config", cutting "\Config" and taking the
				// text after the last backslash gives "v2.0.50727\Config". The next line drops the
				// "v" and "\Config", leaving "2.0.50727".
				string sCfg = strFrameworkPath.Substring(strFrameworkPath.Substring(0, strFrameworkPath.Length - 7).ToLower().LastIndexOf(@"\") + 1);
				sCfg = sCfg.Substring(1, sCfg.Length - 8);

				// This is a string comparison: "2.0.50727" and "4.0.30319" pass, while "1.1.4322"
				// does not and only gets the I/O error logged. caspol only adds groups here, so a
				// removal gets the I/O error logged too.
				if (!bRemovePolicy && sCfg.CompareTo("2.0.0") >= 0)
				{
					// The version folder itself is passed, since caspol.exe lives there.
					return AddCasPolEntries( strFrameworkPath.Substring(0, strFrameworkPath.Length  - 7) );
				}
				
				errMsg += "Error modifying IO " + strFrameworkPath + "\n";
				errMsg += ioError.Message;
				return true;
			}

			catch (Exception e)
			{
				errMsg += "Error modifying " + strFrameworkPath + "\n";
				errMsg += e.Message;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Exact-match overload, for both the element name and the attribute value.
		/// </summary>
		private XmlNode findNode(XmlNode inNode, string nodeName, string nodeAttrib, string attribValue, bool bDelete)
		{
			return findNode(inNode, nodeName, nodeAttrib, attribValue, bDelete, false, false);
		}

		/// <summary>
		/// Walks inNode and its following siblings, not its children. Names and values match
		/// exactly, or by prefix when the matching flag is set. With nodeAttrib null, the first
		/// name match is returned. Every element whose name matches must carry nodeAttrib. With
		/// bDelete, the match is removed from inNode's parent before being returned, so callers
		/// pass a first child.
		/// </summary>
		private XmlNode findNode(XmlNode inNode, string nodeName, string nodeAttrib, string attribValue, bool bDelete, bool bnodeStartsWith, bool battribStartsWith)
		{
			for (XmlNode nNode = inNode; nNode != null; nNode = nNode.NextSibling)
			{
				bool bResult = false;

				if (nNode.Name.Equals(nodeName))
				{
					bResult = true;
				}

				if (nNode.Name.StartsWith(nodeName))
				{
					if (bnodeStartsWith)
						bResult = true;
				}

				if (bResult)
				{
					if (nodeAttrib != null)
					{
						XmlAttributeCollection attribs = nNode.Attributes;
						XmlNode nNodeName = attribs.GetNamedItem(nodeAttrib);

						bResult = false;

						if (nNodeName.Value.Equals(attribValue))
						{
							bResult = true;
						}

						if (nNodeName.Value.StartsWith (attribValue))
						{
							if (battribStartsWith)
								bResult = true;
						}

						if (bResult)
						{
							if (bDelete)
							{
								inNode.ParentNode.RemoveChild (nNode);
							}

							return nNode;
						}
					}
					else
					{
						return nNode;
					}
				}
			}

			return null;
		}

		private bool cleanConfig (XmlNode inNode)
		{
			// A null inNode means no pass runs.
			XmlNode delNode = inNode;

			while ( delNode != null )
			{
				// Each pass deletes at most one group per search. Passes repeat while either
				// search still finds a group.
				if ( bRemoveAllPrirorioNodes )
					delNode = findNode (inNode, @"CodeGroup", @"Name", PrirorioCodeGroupName, true, true, true);
				else
					delNode = findNode (inNode, @"CodeGroup", @"Name", PrirorioCodeGroupName + @"Strong_Name", true, true, true);

				delNode = findNode (inNode, @"CodeGroup", @"Name", InfragisticsCodeGroupName, true, true, true) ?? delNode;
			}
			return true;
	
		}

		private bool addPrirorioCodeGroup (XmlDocument inDom, XmlNode inNode, string groupName, string groupDesc, byte[] groupKey)
		{
			string strKey = "";

			// Each byte becomes two uppercase hex digits, so 0x0A gives "0A" and 160 bytes give
			// 320 characters.
			for (int i = 0; i < groupKey.Length; i++)
			{
				strKey += Convert.ToString (groupKey[i], 16).PadLeft (2, '0').ToUpper();
			}

			return addPrirorioCodeGroup (inDom, inNode, groupName, groupDesc, "StrongNameMembershipCondition", "PublicKeyBlob", strKey);
		}

		private bool addPrirorioCodeGroup (XmlDocument inDom, XmlNode inNode, string groupName, string groupDesc, string conditionName, string conditionKey, string conditionValue)
		{
			// Builds a CodeGroup element of class UnionCodeGroup with PermissionSetName FullTrust
			// and one IMembershipCondition whose conditionKey attribute holds conditionValue, then
			// appends it as inNode's last child. It always returns true.
			XmlNode CodeGroupNode = inDom.CreateNode(XmlNodeType.Element, "CodeGroup", "");

			XmlAttribute classAttribute = inDom.CreateAttribute("class");
			classAttribute.Value = "UnionCodeGroup";

			XmlAttribute versionAttribute = inDom.CreateAttribute("version");
			versionAttribute.Value = "1";

			XmlAttribute permissionAttribute = inDom.CreateAttribute("PermissionSetName");
			permissionAttribute.Value = "FullTrust";
	
			XmlAttribute cgNameAttibute = inDom.CreateAttribute("Name");
			cgNameAttibute.Value = groupName;

			XmlAttribute cgDescriptionAttibute = inDom.CreateAttribute("Description");
			cgDescriptionAttibute.Value = groupDesc;

			XmlAttributeCollection cgAttributes = CodeGroupNode.Attributes;
			cgAttributes.Append(classAttribute);
			cgAttributes.Append(versionAttribute);
			cgAttributes.Append(permissionAttribute);
			cgAttributes.Append(cgNameAttibute);
			cgAttributes.Append(cgDescriptionAttibute);

			//==========================================================================
			//	ADD MEMBERSHIP CONDITION SUBELEMENT TO CODE GROUP
			//==========================================================================

			XmlAttribute classAttribute2 = inDom.CreateAttribute("class");
			classAttribute2.Value = conditionName;

			XmlAttribute versionAttribute2 = inDom.CreateAttribute("version");
			versionAttribute2.Value = "1";

			XmlAttribute keyAttibute = inDom.CreateAttribute(conditionKey);
			keyAttibute.Value = conditionValue;

			XmlNode CodeGroupMebershipConditionNode = inDom.CreateNode(XmlNodeType.Element, "IMembershipCondition", "");
			XmlAttributeCollection keyAttributes = CodeGroupMebershipConditionNode.Attributes;
			keyAttributes.Append(classAttribute2);
			keyAttributes.Append(versionAttribute2);
			keyAttributes.Append(keyAttibute);

			CodeGroupNode.AppendChild(CodeGroupMebershipConditionNode);

			//==========================================================================
			//	APPEND TO THE "root"/ALL_CODE CodeGroup.
			//==========================================================================
			inNode.AppendChild(CodeGroupNode);

			return true;
		}

		public string[] GetVersionDirs()
		{
			string[] dirs;
		
			// When windir cannot be used, this returns null and errMsg takes SystemInfo's text.
			SystemInfo si = new SystemInfo();
			dirs = si.GetFrameworkDirectories();

			if (dirs == null)
			{
				errMsg = si.errMsg;
				return null;
			}
			return dirs;
		}
	}
}
