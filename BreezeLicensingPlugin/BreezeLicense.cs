/*
 * Implements ILicensePlugin on top of the OPTINTLib licensing interface. It logs on to a database
 * service, walks the installed options by index until the interface reports E_FAIL, enables
 * options read from an activation XML, disables them for an export, and builds a display tree from
 * the export. Each public method starts with a fresh interface object in myLicense. The service
 * and schema set by LoginRequired or Authenticate are kept in fields and reused by later logons,
 * so one of those two must run first. Request and export XML is signed with an enveloped signature
 * that carries a newly generated RSA public key.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

using Talrelor.Licensing.Wizard;


namespace BreezeLicensingPlugin
{
	/// <summary>
	/// License plugin that activates, lists and deactivates options through the OPTINT licensing interface.
	/// </summary>
	public class BreezeLicense : ILicensePlugin
	{
		/// <summary>
		/// Replaced by a new interface object at the start of nearly every method, so no interface
		/// state carries over from one call to the next.
		/// </summary>
		OPTINTLib.LicInterface myLicense = null;
		/// <summary>
		/// Set only by LoginRequired and Authenticate; GetInfoforNewLicense, AddLicenses,
		/// ListLicenses and ExportLicenses pass it to LogonDB, so it is null there if neither has
		/// run.
		/// </summary>
		private string empService;
		private string empSchema;

		/// <summary>
		/// Numeric option identifiers as EnumOptions reports them and EnableOption and
		/// DisableOption take them; shorts from the interface are cast to this enum in switches.
		/// </summary>
		enum Options { OPT_BASE = 0, OPT_PDA = 1, OPT_SYS_SUIT = 2, OPT_GPC = 3, OPT_GPCV = 4, OPT_MASS_SPEC = 5, OPT_TOOLKIT = 6, OPT_CS_LICENSE = 7,
						 OPT_CECIA = 8, OPT_POWER_STATION = 9, OPT_PS_LICENSE = 10, OPT_LS = 11, OPT_DISSOLUTION = 12, OPT_PATTERN_MATCH = 13,
						 OPT_OPEN_ACCESS = 14, OPT_BASE_CS = 15, OPT_BASE_WORKGROUP = 16, OPT_IQOQ = 17, OPT_BREEZE_BASE = 18, OPT_CHEM_STRUCT = 19,
						 OPT_HP1100 = 20, OPT_AUTO_ARCHIVE = 21, OPT_WEB_SERVER = 22, OPT_CONNECTIONS = 23, OPT_GC = 24, OPT_VALIDATION = 25,
						 OPT_WS_LICENSE = 26, OPT_A1100_DAD = 27, OPT_SYS_LICENSE = 28, OPT_PANDA_TRANSFER = 29, OPT_WDC_ACCESSCHROM = 30,
						 OPT_WDC_CHEMSTATION = 31, OPT_WDC_MASSLYNX = 32, OPT_BREEZE_2_BASE = 33, OPT_IQOQ_MVM = 34, OPT_AQT_2 = 35,
						 OPT_KILL_FLOPPIES = 36, OPT_NEW_OPT_2 = 37, OPT_GC_LICENSE = 38, OPT_HP1100_LICENSE = 39, OPT_MV_LICENSE = 40,
						 /// <summary>
						 /// Entry that ListLicenses skips while listing; it is not treated as a
						 /// product.
						 /// </summary>
						 NEW_LICENSING_FLAG = 1000 };


		public BreezeLicense()
		{
		}


		// =============================================
		//  interface functions
		// =============================================

		public string LoginRequired()
		{
			// Logs on with fixed service and schema values and stores them in the fields for later
			// calls.
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			empService = "Local";
			empSchema = "MILLENNIUM";
			myLicense.LogonDB(empService, empSchema);

			return "Use_Local";
		}

/// <summary>
/// Gets the language type.
/// </summary>
/// <returns></returns>
		public string  GetLanguageType()
		{
			
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			string lg="";
			// The interface fills lg by reference; the switch then turns it into a culture name or
			// an empty string.
			myLicense.GetLanguageType(ref lg);

			switch (lg)
			{
				// Only four values are recognised: "zh-CN" is kept, "ja" becomes "ja-JP", "ko"
				// becomes "ko-KR", "zh-CHS" becomes "zh-CN"; anything else, for example "de",
				// returns "".
				case "zh-CN":
					break;
				case "ja":
					lg = "ja-JP";
					break;
				case "ko":
					lg = "ko-KR";
					break;
				case "zh-CHS":
					lg = "zh-CN";
					break;
				default:
					lg = "";
					break;
			}

			return lg;

		}

		/// <summary>
		/// Returns true only when the interface reports access level 1; any other level without an
		/// exception returns false.
		/// </summary>
		public bool Authenticate(string username, string password, ref string service)
		{
			bool retVal = false;
			int accessLevel = -1;
			

			this.myLicense = new OPTINTLib.LicInterfaceClass();

			try
			{
				// The caller's service is stored here and reused by the later logons in the other
				// methods.
				empService = service;
				empSchema = "MILLENNIUM";
				myLicense.LogonDB(empService, empSchema);

				string installTypeS = "";
				myLicense.GetInstallType(ref installTypeS);

				myLicense.Authenticate(username, password, ref accessLevel);
				if (accessLevel == 1)
				{
					retVal = true;
				}
			}
			catch(Exception )
			{
				// accessLevel keeps whatever the interface set before the failure: 2 maps to
				// "NotAdmin", 0 to "NotVerified", and -1 or anything else to "UnknownError".
				if (accessLevel == 2) throw new Exception("NotAdmin");
				else if (accessLevel == 0) throw new Exception("NotVerified");
				else throw new Exception("UnknownError");
			}

			return retVal;
		}

		public string ListServices()
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();
			short serviceNo = 0;
			string serviceName = "";
			string serviceList = "<?xml version=\"1.0\" encoding=\"utf-8\"?><services>";

			try
			{
				// Service indexes 0, 1, 2 and so on are read until the interface throws; an E_FAIL
				// error ends the list normally.
				while(true)
				{
					myLicense.GetServiceNames(serviceNo, ref serviceName);
					serviceList = serviceList + "<service>" + serviceName + "</service>";
					serviceNo++;
				}
			}
			catch (Exception ex)
			{
				// E_FAIL closes the root element, so two services A and B give
				// <services><service>A</service><service>B</service></services>, and none gives an
				// empty <services></services>. Any other error is replaced by a resource message
				// in "title:message" form.
				if (ex.Message.Contains("E_FAIL"))
				{
					serviceList += "</services>";
				}
				else
				{
					throw new Exception(Properties.Resource1.UNAVAILABLE_SERVICE_TITLE + ":" + Properties.Resource1.FAILED_TO_RETREIVE_SERVICES);
				}
			}
  
			return serviceList;
		}

		/// <summary>
		/// Builds a licenseRequest XML holding this installation's ID as profile and its install
		/// type as installation, then signs it.
		/// </summary>
		public string GetInfoforNewLicense()
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			string InstallIDS = "";
			string InstallTypeS = "";

			try
			{
				// Uses the service and schema kept from the earlier logon.
				myLicense.LogonDB(empService, empSchema);
				myLicense.GetInstallType(ref InstallTypeS);
				myLicense.GetInstallID(ref InstallIDS);
			}
			catch (Exception )
			{
				throw new Exception(Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE + ":" + Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE);
			}

			string machineInfo = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><licenseRequest><limits><profile>";
			machineInfo = machineInfo + InstallIDS + "</profile>";
			machineInfo = machineInfo + "<installation>" + InstallTypeS + "</installation></limits></licenseRequest>";
			return AddEnvelopingSignature(machineInfo);
		}

		/// <summary>
		/// Signs a whole XML string with an enveloped XML-DSig signature and returns the signed
		/// document without its XML declaration; throws if the input is not well-formed XML.
		/// </summary>
		public static string AddEnvelopingSignature(string xmlToSign)
		{
			// Create a new XML document.
			XmlDocument xmlDoc = new XmlDocument();

			// Do not preserve white space.
			xmlDoc.PreserveWhitespace = false;

			// Load the passed XML file into the document.
			xmlDoc.LoadXml(xmlToSign);

			// Create a SignedXml object.
			SignedXml signedXml = new SignedXml(xmlDoc);


			// A new RSA key pair is generated on each call; only its public part goes out, inside
			// KeyInfo, so the signature can be checked only against that embedded key.
			RSACryptoServiceProvider rsaKey = new RSACryptoServiceProvider();
			signedXml.SigningKey = rsaKey;

			// Create a reference to be signed.
			Reference reference = new Reference();
			// An empty URI references the whole document; the enveloped transform leaves the
			// Signature element out of the digest, so it can be appended to the root afterwards.
			reference.Uri = "";

			// Add an enveloped transformation to the reference.
			XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
			reference.AddTransform(env);

			// Add the reference to the SignedXml object.
			signedXml.AddReference(reference);

			// Include the public key in the signature.
			KeyInfo keyInfo = new KeyInfo();
			keyInfo.AddClause(new RSAKeyValue(rsaKey));
			signedXml.KeyInfo = keyInfo;

			// Compute the signature.
			signedXml.ComputeSignature();

			// Load the signature node.
			XmlElement xmlDigitalSignature = signedXml.GetXml();

			// Append the element to the XML document.
			xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

			// The declaration is dropped after signing, so the returned string starts at the root
			// element.
			if (xmlDoc.FirstChild is XmlDeclaration)
			{
				xmlDoc.RemoveChild(xmlDoc.FirstChild);
			}

			// Releases the key; it is not kept or reused.
			rsaKey.Clear();

			return xmlDoc.OuterXml;
		}

		/// <summary>
		/// Enables the products listed under /licenseActivation/products in the given XML and
		/// returns "" on success. Throws if the profile does not match this installation, if the
		/// base-license rules fail, or if any product was refused, even though the accepted ones
		/// are already enabled.
		/// </summary>
		public string AddLicenses(string licenseList)
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			int currentConfigType = -1;
			string installTypeS = "";
			// Resource text used as a composite format string further down; the refused-license
			// list is appended to it.
			string errorMessage = Properties.Resource1.SKIPPED_LICENSES;
			string deniedLicense = "";
			string bl = "";
			int length = -1;

			XmlDocument licenseXml = new XmlDocument();
			// No XmlResolver, so LoadXml resolves no external entities or DTDs.
			licenseXml.XmlResolver = null;
			licenseXml.LoadXml(licenseList);
			XmlNodeList licenseNodes = licenseXml.SelectNodes("/licenseActivation/products/product");

			ArrayList enabledOptions = new ArrayList();
			int baseLicense = -1;

			short index = 0;
			short activationNumber = 0;
			string optionName = "";
			string serialNumberS = "";
			string startDateS = "";
			string endDateS = "";
			int users = 0;
			string installIDS = "";
			// Passed by reference to EnumOptions; its value is not read afterwards.
			int worstError = 10000;

			try
			{
				myLicense.GetInstallType(ref installTypeS);
				XmlNode profileNode = licenseXml.SelectSingleNode("/licenseActivation/limits/profile");

				if (profileNode == null)
				{
					// Thrown inside the try; the catch below rewraps it with the same message
					// because the text has no E_FAIL.
					throw new Exception(Properties.Resource1.INCORRECT_ACTIVATION_FILE);
				}

				myLicense.LogonDB(empService, empSchema);
				myLicense.GetInstallID(ref installIDS);

                // Backwards compatibility fix for AccessChrom, SL and older instruments
                myLicense.EnableOption(-1, "", -1, null, null, null);


				// The activation file must name this installation's ID as its profile; otherwise
				// the call stops before anything is enabled.
				if (profileNode == null || (profileNode.InnerXml != installIDS))
				{
					throw new Exception(Properties.Resource1.INCORRECT_DATABASE_TITLE + ":" + Properties.Resource1.PROFILE_ERROR);
				}

				// Records the installed options so that nothing already enabled is enabled again;
				// the loop ends only when EnumOptions throws, and E_FAIL marks the end of the
				// list.
				do
				{
					myLicense.EnumOptions(index, ref activationNumber, ref serialNumberS, ref users, ref optionName, ref startDateS, ref endDateS, ref worstError);
					 
					// baseLicense is therefore either -1 or 33 (OPT_BREEZE_2_BASE), and the checks
					// below depend on that.
					if ((Options)activationNumber == Options.OPT_BREEZE_2_BASE)
					{
						baseLicense = activationNumber;
					}
					// The three counted options are keyed by number, serial and users, for example
					// option 7, serial "S1", 5 users gives "7S15"; all other options are keyed by
					// number alone, such as "3".
					switch (activationNumber)
					{
						case (int)Options.OPT_CONNECTIONS:
						case (int)Options.OPT_SYS_LICENSE:
						case (int)Options.OPT_CS_LICENSE:
							bl = activationNumber + serialNumberS + users;
							break;
						default:
							bl = activationNumber + "";
							break;
					}
					enabledOptions.Add(bl);
					index++;
				}while(true);

			}
			catch (Exception ex)
			{
				// Anything other than E_FAIL, including the profile errors above, is rethrown with
				// its message.
				if (!ex.Message.Contains("E_FAIL"))
				{
					throw new Exception(ex.Message);
				}
			}

			// need to figure out what is the base license
			string optionVal = "";
			// The first product named "24A" fixes the configuration: 33 on a StandAlone install
			// (compared case-insensitively), otherwise 100 for a wrong type; other names leave it
			// at -1.
			foreach (XmlNode currentNode in licenseNodes)
			{
				optionVal = currentNode.Attributes["name"].Value;
				switch(optionVal)
				{
					case "24A":
						if (installTypeS.ToUpper() != "StandAlone".ToUpper())
						{
							currentConfigType = 100;  //counts as bad configuration type
						}
						else
						{
							currentConfigType = (int)Options.OPT_BREEZE_2_BASE;  //33
						}
                        break;
                    default:
                        break;
				}
					if (currentConfigType != -1) break;

			}
			// Without "24A" in the file, a base already on the machine is required. Because
			// baseLicense can only be 33, a StandAlone install continues with configuration 33 and
			// any other install type ends in a mismatch.
			if (currentConfigType == -1)
			{
				if (baseLicense != -1) //there must already be a base license on the machine
				{
					currentConfigType = baseLicense;
					if (installTypeS.ToUpper() == "StandAlone".ToUpper())
					{
						if (currentConfigType != (int)Options.OPT_BREEZE_2_BASE) throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" + Properties.Resource1.CONFIGURATION_TYPE_MISMATCH);
					}
					else
					{
						if (currentConfigType == (int)Options.OPT_BREEZE_2_BASE) throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" + Properties.Resource1.CONFIGURATION_TYPE_MISMATCH);
					}
				}
				else
				{
					throw new Exception(Properties.Resource1.BASE_LICENSE_PROBLEM_TITLE + ":" + Properties.Resource1.BASE_LICENSE_NOT_FOUND);
				}
			}
			else if (currentConfigType == 100)
			{
				throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" + Properties.Resource1.CONFIGURATION_TYPE_MISMATCH_PER);
			}
			else
			{
				// With "24A" in the file, an installed base always equals the file's 33, so this
				// reaches the duplicate-base error and stops the activation.
				if ((baseLicense != -1) && (currentConfigType != baseLicense))
				{
					throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" + Properties.Resource1.CONFIGURATION_TYPE_MISMATCH);
				}
				else if ((baseLicense != -1) && (currentConfigType == baseLicense))
				{
					throw new Exception(Properties.Resource1.DUPLICATE_BASE_LICENSE_TITLE + ":" + Properties.Resource1.DUPLICATE_BASE_LICENSE);
				}
			}


			try
			{
				// Each product needs name and serial attributes and a users child element holding
				// an integer; startDate, endDate and instName default to "".
				foreach (XmlNode currentNode in licenseNodes)
				{
					optionVal = currentNode.Attributes["name"].Value;
					serialNumberS = currentNode.Attributes["serial"].Value;
					startDateS  = (currentNode.Attributes["startDate"] != null) ? currentNode.Attributes["startDate"].Value : "";
					endDateS  = (currentNode.Attributes["endDate"] != null) ? currentNode.Attributes["endDate"].Value : "";
					installIDS  = (currentNode.Attributes["instName"] != null) ? currentNode.Attributes["instName"].Value : "";
					XmlNode usersNode = currentNode.SelectSingleNode("users");
					string usersS = usersNode.InnerXml;
					short userCount = (short)Convert.ToInt32(usersS);
					bool ignoreUser = false;
					// optionNumber returns 9999 for a code that is not valid under the
					// configuration or user count; it also sets ignoreUser, which is false only
					// for "02A" and "03A".
					activationNumber = optionNumber(optionVal, currentConfigType, userCount, ref ignoreUser);

					// Default key for the counted options; it is used in the default branch when
					// the option is 23, 28 or 7.
					bl = activationNumber + serialNumberS + usersS;
					if (activationNumber == 9999) //config type vs option mismatch
					{
						bl = Properties.Resource1.CONFIGURATION_TYPE_MISMATCH;
						// Keeps only the text after the last colon of the mismatch resource; with
						// no colon, LastIndexOf gives -1 and the whole text is kept. Each refused
						// serial adds a "\n[serial - text] " entry.
						length = bl.LastIndexOf(":");
						length++;
						bl = bl.Substring(length, bl.Length - (length));
						bl = "\n[" + serialNumberS + " - " + bl + "] ";
						deniedLicense = deniedLicense + bl;
					}
					else
					{
						switch((Options)activationNumber)
						{
							case Options.OPT_GPC:
								bl = activationNumber + "";
								if (!enabledOptions.Contains(bl))
								{
									// A count of zero or less, or an option whose count is
									// ignored, is sent to EnableOption as -1.
									if (userCount <= 0 || ignoreUser) userCount = -1;
									myLicense.EnableOption(activationNumber, serialNumberS, userCount, installIDS, startDateS, endDateS);
									enabledOptions.Add(bl);
								}
								break;
							case Options.OPT_BREEZE_2_BASE:
								bl = activationNumber + "";
								if (!enabledOptions.Contains(bl))
								{
									// The base itself is always enabled with -1 users.
									myLicense.EnableOption(activationNumber, serialNumberS, -1, installIDS, startDateS, endDateS);
									enabledOptions.Add(bl);
								}
								//once activated, enable the options that come with the 24A base option
								bl = "02A" + serialNumberS + usersS;
								enabledOptions.Add(bl);
								activationNumber = (short)Options.OPT_GPC; //07A
								// userCount is set to 0 and the check below turns it into -1, so
								// the bundled options 3 and 2 are enabled with -1 users.
								userCount = 0;
								bl = activationNumber + "";
								if (!enabledOptions.Contains(bl))
								{
									if (userCount <= 0 || ignoreUser) userCount = -1;
									myLicense.EnableOption(activationNumber, serialNumberS, userCount, installIDS, startDateS, endDateS);
									enabledOptions.Add(bl);
								}
								activationNumber = (short)Options.OPT_SYS_SUIT; //06A
								userCount = 0;
								bl = activationNumber + "";
								if (!enabledOptions.Contains(bl))
								{
									if (userCount <= 0 || ignoreUser) userCount = -1;
									myLicense.EnableOption(activationNumber, serialNumberS, userCount, installIDS, startDateS, endDateS);
									enabledOptions.Add(bl);
								}
								//sys
								activationNumber = (short)Options.OPT_SYS_LICENSE; //03A
								// The bundled option 28 is keyed and enabled with exactly 1 user.
								bl = activationNumber + serialNumberS + "1";
								if (!enabledOptions.Contains(bl))
								{
									if (userCount <= 0 || ignoreUser) userCount = -1;
									myLicense.EnableOption(activationNumber, serialNumberS, 1, installIDS, startDateS, endDateS);
									enabledOptions.Add(bl);
								}
								break;
							default:
								// For 23, 28 and 7, bl keeps the number+serial+users key made
								// above, so the same option with another serial or count is
								// enabled again; other options are enabled once by number.
								switch (activationNumber)
								{
									case (int)Options.OPT_CONNECTIONS:
									case (int)Options.OPT_SYS_LICENSE:
									case (int)Options.OPT_CS_LICENSE:
										break;
									default:
										bl = activationNumber + "";
										break;
								}
								if (!enabledOptions.Contains(bl))
								{
									if (userCount <= 0 || ignoreUser) userCount = -1;
									myLicense.EnableOption(activationNumber, serialNumberS, userCount, installIDS, startDateS, endDateS);
									enabledOptions.Add(bl);
								}
								break;
						}
					}

				
				}
				// The scheme switch runs only after every product has been handled; if it reports
				// failure, the exception thrown here is caught just below and rewrapped.
				if (!SetNewLicensingScheme())
				{
					if (deniedLicense.Length != 0)
					{
						 errorMessage = string.Format(errorMessage, " ");
						 errorMessage += deniedLicense;
					}
					else
					{
						errorMessage = "";
					}
					throw new Exception(Properties.Resource1.CANNOT_COMPLETE_ACTIVATION_TITLE + ":" + Properties.Resource1.NEW_LICENSING_SCHEME_FAILED + "\n\n"+errorMessage);
				}
			}
			catch (Exception ex)
			{
				// Any failure in this block is reported under the activation title. The E_FAIL
				// case gets the generic failure text, and other cases include the original
				// message; both append the refused-license list when there is one.
				if (ex.Message.Contains("E_FAIL"))
				{
					if (deniedLicense.Length != 0)
					{
						errorMessage = String.Format(errorMessage, " ");
						errorMessage += deniedLicense;
					}
					else
					{
						errorMessage = "";
					}
					throw new Exception(Properties.Resource1.CANNOT_ACTIVATE_TITLE + ":" + Properties.Resource1.FAILED_TO_ACTIVATE_LICENSE + "\n\n" + errorMessage);
				}
				else
				{
					if (deniedLicense.Length != 0)
					{
						errorMessage = string.Format(errorMessage, " ");
						errorMessage += deniedLicense;
					}
					else
					{
						errorMessage = "";
					}
					throw new Exception(Properties.Resource1.CANNOT_ACTIVATE_TITLE + ":" + ex.Message +":"+ errorMessage);
				}
			}

			// Reached only when everything ran. Refused licenses still turn the call into an
			// exception, with a colon passed to the format string.
			if (deniedLicense.Length != 0)
			{
				if (deniedLicense.Length != 0)
				{
					errorMessage = String.Format(errorMessage, ":");
					errorMessage += deniedLicense;
				}
				else
				{
					errorMessage = "";
				}
				throw new Exception(Properties.Resource1.CANNOT_ACTIVATE_TITLE + ":" + errorMessage);
			}

			return "";
		}

		/// <summary>
		/// Returns an XML licenseExport with the installation ID and type and one product element
		/// for each installed option, in the form that BuildDisplayData reads.
		/// </summary>
		public string ListLicenses()
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			short index = 0;
			short activationNumber = 0;
			string optionName = "";
			string serialNumberS = "";
			string startDateS = "";
			string endDateS = "";
			string installIDS = "";
			string installTypeS = "";
			int users = 0;
			int baseLicense = -1;
			string baseLicenseSerial = "";
			int worstError = 10000;
			string exportLicense = "<?xml version=\"1.0\" encoding=\"utf-8\"?><licenseExport>";

			try
			{
				myLicense.LogonDB(empService, empSchema);

				//figure out what top option is here, this will give base configuration type
				do
				{
					myLicense.EnumOptions(index, ref activationNumber, ref serialNumberS, ref users, ref optionName, ref startDateS, ref endDateS, ref worstError);
					if ((Options)activationNumber == Options.OPT_BREEZE_2_BASE)
					{
						baseLicense = activationNumber;
						baseLicenseSerial = serialNumberS;
					}
					if (baseLicense != -1) break;
					index++;
				}while(baseLicense == -1);
			}
			catch (Exception ex)
			{
				if (ex.Message.Contains("E_FAIL"))
				{
					//good
				}
				else
				{
					//unexpected problem
					throw new Exception(Properties.Resource1.BASE_LICENSE_PROBLEM_TITLE + ":" + Properties.Resource1.BASE_LICENSE_NOT_FOUND_DURING_VIEW);
				}
			}

			// Resets the enumeration state so the second pass starts again at index 0.
			index = 0;
			activationNumber = 0;
			optionName = "";
			serialNumberS = "";
			startDateS = "";
			endDateS = "";
			users = 0;
			worstError = 10000;

			try
			{
				myLicense.GetInstallID(ref installIDS);
				exportLicense = exportLicense + "<limits><profile><databaseID>" + installIDS + "</databaseID></profile>";
				myLicense.GetInstallType(ref installTypeS);
				exportLicense = exportLicense + "<installation>" + installTypeS + "</installation></limits><products>";


				do
				{
				
					myLicense.EnumOptions(index, ref activationNumber, ref serialNumberS, ref users, ref optionName, ref startDateS, ref endDateS, ref worstError);

					// The flag entry is skipped, and the index still advances so that the
					// enumeration moves on.
					if (activationNumber == (int)Options.NEW_LICENSING_FLAG)
					{
						index++;
						continue;
					}

					// A connections entry that carries the base serial is not listed.
					if ((activationNumber == (int)Options.OPT_CONNECTIONS) && (baseLicenseSerial == serialNumberS))
					{
						index++;
						continue;
					}
					else
					{
						int tempUsers = users;
						// users, startDate and endDate elements are written only when the count is
						// above zero or the date is non-empty; the display name depends on
						// baseLicense, which is -1 or 33 here.
						exportLicense = exportLicense + "<product><option>" + activationNumber + "</option><export>false</export><productOption>" + displayName(activationNumber, tempUsers, baseLicense) + 
							"</productOption><serialNumber>" + serialNumberS + "</serialNumber>" + (users > 0 ? "<users>" + users + "</users>" : "") + 
							(startDateS.Length > 0 ?"<startDate>" + startDateS + "</startDate>" : "") + 
							(endDateS.Length > 0 ?"<endDate>" + endDateS + "</endDate>" : "") + "</product>";
						//the base option also brings a 5-user license
						if (activationNumber == (int)Options.OPT_BREEZE_2_BASE)
						{
							// The base entry is followed by an extra option-7 product with 5 users
							// under the same serial and dates; it is added in the listing only and
							// does not come from the enumeration.
							exportLicense = exportLicense + "<product><option>" + (int)Options.OPT_CS_LICENSE + "</option><export>false</export><productOption>" + displayName((int)Options.OPT_CS_LICENSE, 5, baseLicense) + 
							"</productOption><serialNumber>" + serialNumberS + "</serialNumber><users>5</users>" + 
							(startDateS.Length > 0 ?"<startDate>" + startDateS + "</startDate>" : "") + 
							(endDateS.Length > 0 ?"<endDate>" + endDateS + "</endDate>" : "") + "</product>";
						}
						index++;
					}
				}while(true);
			}
			catch (Exception ex)
			{
				// E_FAIL ends the enumeration and closes the XML; any other error discards the
				// partial listing.
				if (ex.Message.Contains("E_FAIL"))
				{
					exportLicense = exportLicense + "</products></licenseExport>";
				}
				else
				{
					throw new Exception(Properties.Resource1.CANNOT_RETRIEVE_ALL_LICS_TITLE + ":" + Properties.Resource1.FAILED_TO_RETRIEVE_ALL_LICENSES);
				}
			}

			return exportLicense;
		}

		/// <summary>
		/// Returns the resource text for an option under a given configuration, falling back to the
		/// INVALID_OPTION text formatted with the number. For example, (7, 5, 33) gives
		/// OPT_CS_LICENSE formatted with "5", while configuration -1 gives the fallback.
		/// </summary>
		private string displayName(short numOpts, int licNo, int configType)
		{
			string displayName = string.Format(Properties.Resource1.INVALID_OPTION, numOpts);

			switch((Options)numOpts)
			{
				case Options.OPT_SYS_SUIT:
					if (configType == (int)Options.OPT_BREEZE_2_BASE) return Properties.Resource1.OPT_SYS_SUIT;
					break;
				case Options.OPT_GPC:
					if (configType == (int)Options.OPT_BREEZE_2_BASE) return Properties.Resource1.OPT_GPC;
					break;
				case Options.OPT_CS_LICENSE:
					if (configType != -1) return string.Format(Properties.Resource1.OPT_CS_LICENSE, licNo.ToString());
					break;
				case Options.OPT_CONNECTIONS:
					// Connections get a name only under configuration 0 or 16 with a non-zero
					// count; otherwise the fallback is used.
					switch (configType)
					{
						case (int)Options.OPT_BASE:
						case (int)Options.OPT_BASE_WORKGROUP:
							if (licNo != 0)
							{
								 return Properties.Resource1.OPT_CONNECTIONS;
							}
							else
							{
								return displayName;
							}
					}
					break;
				case Options.OPT_SYS_LICENSE:
					switch (configType)
					{
						case (int)Options.OPT_BREEZE_2_BASE:
							return string.Format(Properties.Resource1.OPT_SYS_LICENSE, licNo);
					}
					break;
				case Options.OPT_BREEZE_2_BASE:
					return Properties.Resource1.OPT_BREEZE_2_BASE;
			}
			return displayName;
		}

		/// <summary>
		/// Reverse of optionNumber: turns an option number into its file code under a
		/// configuration, or into the INVALID_OPTION text when no code fits.
		/// </summary>
		private string optionName(short numOpts, int licNo, int configType)
		{
			string optionName = string.Format(Properties.Resource1.INVALID_OPTION, numOpts);

			switch((Options)numOpts)
			{
				case Options.OPT_SYS_SUIT:
					if (configType == (int)Options.OPT_BREEZE_2_BASE) return "06A";
					break;
				case Options.OPT_GPC:
					if (configType == (int)Options.OPT_BREEZE_2_BASE) return "07A";
					break;
				case Options.OPT_CS_LICENSE:
					// Only these user counts have a code: "02A" under configuration 33 and "02D"
					// under any other; for example, a count of 25 falls through to the fallback
					// text.
					switch (licNo)
					{
						case 1:
						case 5:
						case 10:
						case 15:
						case 20:
						case 50:
						case 100:
							if (configType == (int)Options.OPT_BREEZE_2_BASE) return "02A";
							else	  return "02D";
					}
					break;
				case Options.OPT_SYS_LICENSE:
					switch (configType)
					{
						case (int)Options.OPT_BREEZE_2_BASE:
							switch(licNo)
							{
								case 1:
								case 4:
									return "03A";
							}
							break;
					}
					break;
				case Options.OPT_CONNECTIONS:
					switch (configType)
					{
						case (int)Options.OPT_BASE_WORKGROUP:
							if (licNo != 0)
							{
								return "23B";
							}
							else
							{
								return optionName;
							}
					}
					break;
				case Options.OPT_BREEZE_2_BASE:
					return "24A";
			}
			return optionName;
		}

		/// <summary>
		/// Turns a file option code into an option number, returning 9999 when the code,
		/// configuration or user count is not accepted. "24A" is accepted under any configuration;
		/// "06A" and "07A" only under 33; "02A" only for 1, 5, 10, 15, 20, 50 or 100 users under
		/// 33; "03A" only for 1 user under 33.
		/// </summary>
		private short optionNumber(string optionName, int configType, short licNo, ref bool ignoreUser)
		{
			// Starts true, so every code except "02A" and "03A" has its user count replaced by -1
			// when it is enabled.
			ignoreUser = true;
			switch(optionName)
			{
				case "24A":	//breeze base
					return (short)Options.OPT_BREEZE_2_BASE;
				case "06A":
					if (configType == (int)Options.OPT_BREEZE_2_BASE) return (short)Options.OPT_SYS_SUIT;
					break;
				case "07A":
					switch (configType)
					{
						case (int)Options.OPT_BREEZE_2_BASE:
							return (short)Options.OPT_GPC;
					}
					break;
				case "02A":
					ignoreUser = false;
					switch (licNo)
					{
						case 1:
						case 5:
						case 10:
						case 15:
						case 20:
						case 50:
						case 100:
							switch (configType)
							{
								case (int)Options.OPT_BREEZE_2_BASE:
									return (short)Options.OPT_CS_LICENSE;
							}
							break;
					}
					break;
				case "03A":
					ignoreUser = false;
					switch (licNo)
					{
						case 1:
							switch (configType)
							{
								case (int)Options.OPT_BREEZE_2_BASE:
									return (short)Options.OPT_SYS_LICENSE;
							}
							break;
					}
					break;
			}
			return 9999; //error
		}
		
		/// <summary>
		/// Disables the installed options and returns a signed licenseExport holding the
		/// installation profile and the base product entry.
		/// </summary>
		public string ExportLicenses(string licenseList)
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			string exportLicense = "";

			int baseLicense = -1;
			string installIDS = "";
			string installTypeS = "";

			// Uses the stored service and schema; any failure here is reported as a
			// machine-profile error.
			try
			{
				myLicense.LogonDB(empService, empSchema);
				myLicense.GetInstallID(ref installIDS);
				myLicense.GetInstallType(ref installTypeS);
			}
			catch
			{
				throw new Exception(Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE + ":" + Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE);
			}

			exportLicense = exportLicense + "<?xml version=\"1.0\" encoding=\"utf-8\"?><licenseExport>";
			exportLicense = exportLicense + "<limits><profile>" + installIDS + "</profile>" + 
						"<installation>" + installTypeS + "</installation></limits><products>";

			short index = 0;
			short activationNumber = 0;
			string optionNameS = "";
			string serialNumberS = "";
			string startDateS = "";
			string endDateS = "";
			int userCount = 0;
			int worstError = 10000;


			try
			{
				// A base option must exist. Reaching the E_FAIL end without finding it is also an
				// exception here, and that is reported as base-not-found.
				do
				{
					myLicense.EnumOptions(index, ref activationNumber, ref serialNumberS, ref userCount, ref optionNameS, ref startDateS, ref endDateS, ref worstError);
					if ((Options)activationNumber == Options.OPT_BREEZE_2_BASE)
					{
						baseLicense = activationNumber;
					}
					if (baseLicense != -1) break;
					index++;
				}while(baseLicense == -1);
			}
			catch (Exception)
			{
				throw new Exception(Properties.Resource1.BASE_LICENSE_PROBLEM_TITLE + ":" + Properties.Resource1.BASE_LICENSE_NOT_FOUND_DURING_DEACTVATE);
			}
					

			//deactivate every license that is currently listed
			XmlDocument licenseXml = new XmlDocument();

			// The products to disable come from ListLicenses, which makes its own interface object
			// and logon; the licenseList argument is not used.
			licenseList = ListLicenses();

			licenseXml.LoadXml(licenseList);
			XmlNodeList deactNodes = licenseXml.SelectNodes("/licenseExport/products/product");

			bool disabledOLSWS = false;
			string additionalOptions = "";

			foreach (XmlNode deactivateNode in deactNodes)
			{
				serialNumberS = deactivateNode.SelectSingleNode("serialNumber").InnerText;
				startDateS  = (deactivateNode.SelectSingleNode("startDate") != null) ? deactivateNode.SelectSingleNode("startDate").InnerText : "";
				endDateS  = (deactivateNode.SelectSingleNode("endDate") != null) ? deactivateNode.SelectSingleNode("endDate").InnerText : "";
				installIDS  = (deactivateNode.SelectSingleNode("instName") != null) ? deactivateNode.SelectSingleNode("instName").InnerText : "";
				string optionVal = deactivateNode.SelectSingleNode("option").InnerText;
				XmlNode usersNode = deactivateNode.SelectSingleNode("users");
				string users = (usersNode != null) ? usersNode.InnerText : "";
				
				short usersI = -1;

				// A product without users is disabled with -1, and "0" is used only when building
				// the base entry's name.
				if (users == "") users = "0";
				else
				{
					usersI = (short)Convert.ToInt32(users);
				}

				activationNumber = (short)Convert.ToInt32(optionVal);

				bool specOption = false;
				switch((Options)activationNumber)
				{
					// Option-7 entries, including the one ListLicenses adds beside the base, are
					// not disabled.
					case Options.OPT_CS_LICENSE:
						specOption = true;
						break;
					case Options.OPT_BREEZE_2_BASE:
						// The export's products are filled only through this Replace. The base
						// entry is written with name, serial and date attributes and a users child
						// of 5, the same form AddLicenses reads from each product.
						additionalOptions = additionalOptions + "<product name=\"" + optionName(activationNumber, Convert.ToInt32(users), baseLicense) + "\" serial=\"" +
								serialNumberS + "\" startDate=\"" + startDateS + "\" endDate=\"" + endDateS + "\"><users>5</users></product>";
						exportLicense = exportLicense.Replace("<products>", "<products>"+ additionalOptions);
						break;
				}
				if (!specOption)
				{
					try
					{
						myLicense.DisableOption(activationNumber, serialNumberS, usersI, installIDS, startDateS, endDateS);
						switch((Options)activationNumber)
						{
							case Options.OPT_BREEZE_2_BASE:
								// Disabling the base is what triggers the licensing-scheme reset
								// after the loop.
								disabledOLSWS = true;
								break;
						}
					}
					catch (Exception)
					{
						// The first failing DisableOption stops the loop, so options listed after
						// it stay enabled.
						throw new Exception(Properties.Resource1.CANNOT_DEACTIVATE_LICENSE_TITLE + ":" + Properties.Resource1.FAILED_TO_DEACTIVATE_LICENSE);
					}
				}
			}
			
			exportLicense = exportLicense + "</products></licenseExport>"; 
			
			try
			{			
				int worstError2 = 0;

				if (disabledOLSWS)
				{
					myLicense.ResetNewLicensingScheme(ref worstError2);
				}
			}
			catch (Exception)
			{
				throw new Exception(Properties.Resource1.DEACTIVATION_INCOMPLETE_TITLE + ":" + Properties.Resource1.DEACTIVATION_NOT_COMPLETED);
			}
			
			// Signed with a new key, the same way as the license request.
			return AddEnvelopingSignature(exportLicense);
		}

		/// <summary>
		/// Builds a two-level tree from a licenseExport document: the base product becomes a child
		/// of treeView, and every other product becomes a child of that base node. Always returns
		/// true.
		/// </summary>
		public bool BuildDisplayData(LicenseViewData treeView, XmlDocument dataDoc)
		{
			string olswsSerial = "";
			int counter = 0;
			LicenseViewData productNode = new LicenseViewData();
			// An absolute path, so it is resolved from the document root whatever context node is
			// used.
			XmlNode licenseList = dataDoc.DocumentElement.SelectSingleNode("/licenseExport/products");
				
			foreach (XmlNode currentNode in licenseList.ChildNodes)
			{
				XmlNode optionNode = currentNode.SelectSingleNode("option");
				XmlNode usersNode = currentNode.SelectSingleNode("users");
				XmlNode serialNode = currentNode.SelectSingleNode("serialNumber");
				XmlNode expDateNode = currentNode.SelectSingleNode("endDate");
				XmlNode productOptionNode = currentNode.SelectSingleNode("productOption");

				ArrayList listData = new ArrayList();

				// The row's values are, in order, the bracketed product name, the users text or
				// "", the serial text and an optional expiry. Values[2] is the serial entry that
				// the checks below search.
				listData.Add("[" + productOptionNode.InnerXml + "] ");
				listData.Add((usersNode != null ? (Properties.Resource1.USERS + " " + usersNode.InnerXml) : ""));
				listData.Add(" " + Properties.Resource1.SERIAL_NO + " " + serialNode.InnerXml);
				if (expDateNode != null) listData.Add(" " + Properties.Resource1.EXPDATE + " " + expDateNode.InnerText);
				short opNumber = (short)Convert.ToInt32(optionNode.InnerText);
				if (opNumber == (int)Options.OPT_BREEZE_2_BASE)
				{//building treeview can be changed and made generic so this node can be added last
					// productNode is shared by the whole loop, so products listed before the base
					// are already its children. Its children are attached to treeView only if a
					// base product appears.
					productNode.TabIndex = counter;
					productNode.Values = listData;
					treeView.Children.Add(productNode);
					olswsSerial = serialNode.InnerXml;
					foreach (LicenseViewData child in productNode.Children)
					{
						// Rows whose serial text contains the base serial are disabled, so the
						// products that come with the base cannot be selected on their own.
						if (((string)child.Values[2]).Contains(olswsSerial))
						{
							child.IsEnabled = false;
						}
					}
				}
				else
				{
					LicenseViewData childNode = new LicenseViewData(listData);
					childNode.TabIndex = counter;
					productNode.Children.Add(childNode);
				}
				counter++;
			}
			// Repeats the disabling after the loop so that children added after the base node are
			// covered too.
			if (olswsSerial != "")
			{
				foreach (LicenseViewData child in productNode.Children)
				{
					if (((string)child.Values[2]).Contains(olswsSerial))
					{
						child.IsEnabled = false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the scheme reported by the interface, cast to LicensingSchemeType; any exception
		/// gives ALLOWS_NOTHING.
		/// </summary>
		public LicensingSchemeType WhichLicensingSchemeAllowed()
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			int licScheme = 0;
			try
			{
				//this is just to make sure DB is connected before we check licensing scheme
				myLicense.EnableOption(-1,"",-1,"","","");
				// The integer is cast without a range check, so a value with no named member is
				// returned as it is.
				myLicense.WhichSchemeUsed(ref licScheme);
				return (LicensingSchemeType)licScheme;
			}
			catch(Exception )
			{
				return LicensingSchemeType.ALLOWS_NOTHING;
			}
		}

		/// <summary>
		/// True when the interface reports a non-zero flag; an exception gives false.
		/// </summary>
		public bool IsNewLicensingFlag()
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			int newLicensingScheme = 0;
			try
			{
				myLicense.IsNewLicensingFlag(ref newLicensingScheme);
				return (newLicensingScheme == 0) ? false : true;
			}
			catch(Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// Switches to the new licensing scheme and reports success by a non-zero result;
		/// AddLicenses calls it after enabling options and treats false as an activation failure.
		/// </summary>
		private bool SetNewLicensingScheme()
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			int newLicensingScheme = 0;
			try
			{			
				myLicense.SetNewLicensingScheme(ref newLicensingScheme);
				return (newLicensingScheme == 0) ? false : true;
			}
			catch(Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// Same pattern as SetNewLicensingScheme for the reset call: a non-zero result is true and
		/// an exception is false.
		/// </summary>
		private bool ResetNewLicensingScheme()
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			int newLicensingScheme = 0;
			try
			{			
				myLicense.ResetNewLicensingScheme(ref newLicensingScheme);
				return (newLicensingScheme == 0) ? false : true;
			}
			catch(Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// The force value is passed straight to the interface; a non-zero result means success,
		/// and an exception gives false.
		/// </summary>
		public bool ClearAllLicenses(int force)
		{
			this.myLicense = new OPTINTLib.LicInterfaceClass();

			int newLicensingScheme = 0;
			try
			{			
				myLicense.ClearAllLicenses(force, ref newLicensingScheme);
				return (newLicensingScheme == 0) ? false : true;
			}
			catch(Exception )
			{
				return false;
			}
		}
	
	}
}
