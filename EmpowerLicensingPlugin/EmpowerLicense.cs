/*
 * Connects the license wizard to the COM licensing interface. It authenticates against a database
 * service, lists services and installed licenses as XML, builds signed license requests, applies
 * activation files, and disables licenses into a signed export document. Most public methods
 * create a fresh LicInterfaceClass instance. The database methods log on with the service and
 * schema that Authenticate stores, so Authenticate has to run before them. Installed options are
 * read with EnumOptions by index until the call throws an error whose message contains E_FAIL,
 * which marks the end of the list. optionNumber maps activation-file names to option numbers,
 * while displayName and optionName turn option numbers back into display text and export names.
 */
using OPTINTLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Talrelor.Licensing.Wizard;

namespace EmpowerLicensingPlugin
{
    /// <summary>
    /// License plugin that activates, lists and deactivates licenses through the licensing interface.
    /// </summary>
    public class EmpowerLicense : ILicensePlugin
    {
        private const int serialPos = 3;

        /// <summary>
        /// Option number returned when a license name does not apply to the configuration.
        /// </summary>
        private const short NO_OPTION = 9999;

        /// <summary>
        /// Upper bound on user seats when the workgroup base (option 16) is the key configuration
        /// in AddLicenses. A CS, multi-database or split user license is skipped when the users
        /// already counted plus its own count would exceed this value. For example, with 8 counted
        /// users a 3-user license gives 11, which is over 10, so it is reported instead of enabled.
        /// The field is static and not readonly, so one value is shared by every instance.
        /// </summary>
        private static int wrkMaxUserCount = 10;

        /// <summary>
        /// Handle to the COM licensing interface. Most public methods assign a new
        /// LicInterfaceClass here before use, and the methods that touch the database repeat
        /// LogonDB with empService and empSchema on that new instance.
        /// </summary>
        private LicInterface myLicense;

        /// <summary>
        /// Snapshot of enumerated licenses shared by ListLicenses and FillInfo. It is only created
        /// in GetLanguageType, so ListLicenses relies on that call having run first. ListLicenses
        /// empties it again when it finishes successfully.
        /// </summary>
        private List<LicenseInfo> storeLicenses;

        /// <summary>
        /// Service name handed to Authenticate and reused by every later LogonDB call in this
        /// class. It stays null until Authenticate runs, and it keeps the name as passed in even
        /// when Authenticate swaps the caller's value for the computer name.
        /// </summary>
        private string empService;

        /// <summary>
        /// Schema name for LogonDB. Authenticate sets it to a fixed literal instead of taking it
        /// from the caller.
        /// </summary>
        private string empSchema;

        public EmpowerLicense() { }

        /// <summary>
        /// Returns an empty string on every call.
        /// </summary>
        public string LoginRequired()
        {
            return "";
        }

        /// <summary>
        /// Returns the culture name of the installed language, or "" for US English.
        /// </summary>
        /// <returns></returns>
        public string GetLanguageType()
        {
            // Creating the list here is what makes storeLicenses usable by ListLicenses. Calling
            // this method again discards any snapshot left in it.
            storeLicenses = new List<LicenseInfo>();
            myLicense = new LicInterfaceClass();
            string language = "";
            myLicense.GetLanguageType(ref language);
            switch (language)
            {
                // zh-CN passes through unchanged and zh-CHS is normalised to the same name. ja and
                // ko gain their region suffix, and any other value, including an empty one, falls
                // to the empty string.
                case "zh-CN":
                    break;
                case "ja":
                    language = "ja-JP";
                    break;
                case "ko":
                    language = "ko-KR";
                    break;
                case "zh-CHS":
                    language = "zh-CN";
                    break;
                default:
                    language = ""; // Default to US English.
                    break;
            }
            return language;
        }

        /// <summary>
        /// Logs on to the given service and checks the user's credentials.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="service"></param>
        /// <returns></returns>
        public bool Authenticate(string username, string password, ref string service)
        {
            // Stays false unless the interface reports result 1, so a non-1 result without an
            // exception returns false rather than throwing.
            bool authenticated = false;
            // Starts at -1 so the catch block can tell whether the Authenticate call ever set it.
            int result = -1;
            myLicense = new LicInterfaceClass();
            try
            {
                // The service and schema are stored before logon, so they remain set even when the
                // logon below throws.
                empService = service;
                empSchema = "MILLENNIUM";
                myLicense.LogonDB(empService, empSchema);
                string installType = "";
                myLicense.GetInstallType(ref installType);
                // Result 1 means the credentials were accepted. The catch block below also reads 2
                // and 0 to choose its message.
                myLicense.Authenticate(username, password, ref result);
                if (result == 1)
                {
                    authenticated = true;
                }
                // Install type is compared case-insensitively by upper-casing both sides. On a
                // standalone install the caller's service argument is overwritten with the
                // computer name through the ref parameter, while empService keeps the original
                // name.
                if (installType.ToUpper() == "StandAlone".ToUpper())
                {
                    myLicense.ComputerName(ref service);
                }
            }
            catch (Exception)
            {
                // If logon or GetInstallType throws, result is still -1 and the outcome is
                // UnknownError. The same happens when ComputerName throws after a successful
                // result of 1. Only a failure that leaves result at 2 or 0 produces NotAdmin or
                // NotVerified.
                if (result == 2)
                {
                    throw new Exception("NotAdmin");
                }
                if (result == 0)
                {
                    throw new Exception("NotVerified");
                }
                throw new Exception("UnknownError");
            }
            return authenticated;
        }

        /// <summary>
        /// Lists the available services as xml.
        /// </summary>
        /// <returns></returns>
        public string ListServices()
        {
            // Lists service names without logging on, so this can run before Authenticate.
            myLicense = new LicInterfaceClass();

            short i = 0;
            string txt = "";
            string xmlList = ("<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                    "<services>");
            try
            {
                // Index i counts up until GetServiceNames throws, so the loop has no normal exit.
                // With no services at all, the first call ends it and the result is an empty
                // services element after the declaration.
                for (; ; )
                {
                    myLicense.GetServiceNames(i, ref txt);
                    // Each name is inserted into the XML exactly as the interface returned it.
                    xmlList += ("<service>" + txt + "</service>");

                    i++;
                }
            }
            catch (Exception e)
            {
                // Detect if call was successful
                // Have to base on the returned message as the E_FAIL error code is common to all the methods
                if (e.Message.Contains("E_FAIL"))
                {
                    // End call creation as this means no more instance was found
                    xmlList += ("</services>");
                }
                else
                {
                    // Any failure whose message lacks E_FAIL discards the partial list and raises
                    // the resource error in title:text form.
                    throw new Exception(Properties.Resource1.UNAVAILABLE_SERVICE_TITLE + ":" +
                        Properties.Resource1.FAILED_TO_RETREIVE_SERVICES);

                }
            }
            return xmlList;
        }

        /// <summary>
        /// Builds the signed license request for this installation.
        /// </summary>
        /// <returns></returns>
        public string GetInfoforNewLicense()
        {
            // Logs on again with the values stored by Authenticate, then reads the install id,
            // install type and computer name. A failure in any of these four calls becomes the
            // same machine-profile error.
            myLicense = new LicInterfaceClass();
            string installId = "";
            string installType = "";
            string computerName = "";
            try
            {
                myLicense.LogonDB(empService, empSchema);
                myLicense.GetInstallType(ref installType);
                myLicense.GetInstallID(ref installId);
                myLicense.ComputerName(ref computerName);

            }
            catch (Exception)
            {
                throw new Exception(Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE + ":" +
                    Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE);
            }

            // The request carries the install id as the profile and the install type. The software
            // type literal matches the one AddLicenses requires in an activation file.
            string request = ("<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
                    "<licenseRequest>" +
                    "<limits>" +
                        "<profile>");
            request += (installId + "</profile>");
            request += ("<installation>" + installType + "</installation>");
            request += ("<softwareType>EMPOWER3</softwareType>");
            request += ("</limits></licenseRequest>");
            // The request is returned signed, with the public key embedded in it.
            return AddEnvelopingSignature(request);
        }

        /// <summary>
        /// Signs the whole document with an enveloped XML-DSig signature. The Reference with an
        /// empty URI covers the entire document, and the enveloped transform leaves the Signature
        /// element itself out of the digest. The public half of a fresh 1024-bit RSA key goes into
        /// KeyInfo, so a receiver can check the signature with the key carried inside the document.
        /// The result is the root element's outer XML with the signature appended and no XML
        /// declaration.
        /// </summary>
        public static string AddEnvelopingSignature(string xmlToSign)
        {
            XmlDocument doc = new XmlDocument();
            // Insignificant whitespace is dropped on load, so the digest and the returned OuterXml
            // are based on the same compacted document.
            doc.PreserveWhitespace = false;
            doc.LoadXml(xmlToSign);

            SignedXml signedXml = new SignedXml(doc);
            // Sign with a newly created key.
            CspParameters cspParams = new CspParameters();
            // The key container lives in the machine key store rather than the current user's
            // profile.
            cspParams.Flags = CspProviderFlags.UseMachineKeyStore;

            RSACryptoServiceProvider key = new RSACryptoServiceProvider(1024, cspParams);
            signedXml.SigningKey = (AsymmetricAlgorithm) key;

            try
            {
                Signature signature = signedXml.Signature;
                // An empty URI selects the whole containing document as the signed content.
                Reference reference = new Reference("");

                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                reference.AddTransform(env);

                signature.SignedInfo.AddReference(reference);

                KeyInfo keyInfo = new KeyInfo();

                keyInfo.AddClause(new RSAKeyValue(key));
                signature.KeyInfo = keyInfo;

                // Compute signature.
                signedXml.ComputeSignature();
            }
            catch (Exception e)
            {
                _ = e.Data;
                _ = e.Source;
            }
            // Append the element to the XML document.
            XmlElement xmlDigitalSignature = signedXml.GetXml();
            // GetXml builds the Signature element outside doc, so it must be imported into doc
            // before it can be appended as the last child of the root element.
            doc.DocumentElement.AppendChild(doc.ImportNode(xmlDigitalSignature, true));
            // Removing the XML declaration after signing leaves the digest valid, because
            // canonical XML does not include the declaration.
            if (doc.FirstChild is XmlDeclaration)
            {
                // Remove the node
                doc.RemoveChild(doc.FirstChild);
            }

            // Release the RSA key.
            key.Clear();
            // Key material is cleared before returning, so the key object is not reused across
            // calls.
            return doc.OuterXml;

        }

        /// <summary>
        /// Activates the licenses of an activation file. Licenses that cannot be applied are skipped and reported.
        /// </summary>
        /// <param name="licenseList"></param>
        /// <returns></returns>
        public string AddLicenses(string licenseList)
        {
            // Applies an activation file in three stages. First it enumerates installed options to
            // learn the base type and remember a key for each one. Next it picks the key
            // configuration from the file's base license or the installed one, rejecting
            // mismatches and obsolete names. Finally it enables each product through EnableOption.
            // Products that cannot be applied are collected in messageString; if any were
            // collected, an exception listing them is thrown after the others were enabled.
            // Otherwise the result is empty or a note about workgroup user licenses over the cap.
            myLicense = new LicInterfaceClass();

            // Stays -1 until a base license name in the file sets it. Values 0, 15 and 16 are the
            // base option numbers. Values 100, 101 and 102 only record a base that does not fit
            // the install type, and the switch below turns each into its own exception.
            int keymatch = -1;
            bool haveGC = false;
            bool haveHP1100 = false;
            bool haveValidation = false;
            bool haveAutoarchive = false;
            bool haveSdmsInterface = false;

            string installType = "";
            string skippedText = "";
            string returnMsg = "";
            string skippedOwnerMsg = "";
            string messageString = "";
            string errorMsg = "";
            int i1 = -1;
            // Set when the file carries 32B on a non-standalone, non-enterprise install. It sends
            // the addition stage down the upgrade path and makes the product loop skip the 32B
            // entry.
            bool ignoreKeyConflict = false;

            // The wg variables hold the 32B product's counts, count texts, serial and dates. The
            // counting loop captures them, and the upgrade path replays them under OPT_BASE_CS.
            short totalSystems = 0;
            short wgSystems = 0;
            short wgUsers = 0;
            string wgSystemsStr = "";
            string wgUsersStr = "";
            string wgSerial = "";
            string wgStartDate = "";
            string wgExpDate = "";

            // Format of the license list:

            // <licenseActivation>
            //	<limits>
            //		<profile></profile>
            //		<softwareType>EMPOWER3</softwareType>
            //	</limits>
            //	<products>
            //		<product name="01A" serial="" startDate="" endDate=""><users>2</users><systems>3</systems></product>
            //	</products>
            //</licenseActivation>

            XmlDocument licenseDoc = new XmlDocument();
            // A null resolver stops LoadXml from fetching external DTDs or entities that the file
            // refers to.
            licenseDoc.XmlResolver = null;

            licenseDoc.LoadXml(licenseList);
            XmlNodeList productList = licenseDoc.SelectNodes("/licenseActivation/products/product");
            // Same query as productList, kept as a separate list for the inner search for a
            // validation base while productList is being walked.
            XmlNodeList baseProducts = licenseDoc.SelectNodes("/licenseActivation/products/product");
            // Keys of installed and newly enabled options, used to spot duplicates. The key shape
            // depends on the option. Single-instance options use just the number. Count-bearing
            // licenses use number, serial and count. The timed options use number, serial and both
            // dates.
            ArrayList activatedOptions = new ArrayList();

            // Base option found among the installed options, or -1 when none is installed. The 32B
            // case later resets it to -1.
            int configType = -1;

            try
            {
                short licenseCount = 0;
                short numOpts = 0;
                string serialNo = "";
                string startDate = "";
                string expDate = "";
                string instName = "";
                int licCount = 0;
                string installId = "";
                int daysRemain = 10000;

                myLicense.GetInstallType(ref installType);

                XmlNode profile = licenseDoc.SelectSingleNode("/licenseActivation/limits/profile");
                XmlNode softwareType = licenseDoc.SelectSingleNode("/licenseActivation/limits/softwareType");
                // These checks throw inside the try. The catch below rethrows with the same
                // message unless that message contains E_FAIL.
                if ((profile == null) || (softwareType == null) || (softwareType.InnerXml != "EMPOWER3"))
                {
                    throw new Exception(Properties.Resource1.INCORRECT_ACTIVATION_FILE);
                }

                myLicense.LogonDB(empService, empSchema);
                myLicense.GetInstallID(ref installId);
                // Made after logon and before enumeration. WhichLicensingSchemeAllowed opens with
                // the same call using -1 and empty strings.
                myLicense.EnableOption((short)-1, "", (short)-1, "", "", "");

                // The file's profile text must equal this installation's id exactly. An activation
                // file built for another database is refused before any option is read or enabled.
                if ((profile == null) || (profile.InnerXml != installId))
                {
                    throw new Exception(Properties.Resource1.INCORRECT_DATABASE_TITLE + ":" +
                                        Properties.Resource1.PROFILE_ERROR);
                }

                // Walks installed options from index 0 until EnumOptions throws. The E_FAIL
                // message is the normal end, so an empty installation ends on the first call with
                // nothing recorded.
                for (; ; )
                {
                    // Get the option information
                    // The installed licenses are remembered to detect duplicates
                    myLicense.EnumOptions(licenseCount, ref numOpts, ref serialNo, ref licCount, ref instName,
                                            ref startDate, ref expDate, ref daysRemain);

                    switch (numOpts)
                    {
                        case (short)Options.OPT_BASE:
                        case (short)Options.OPT_BASE_CS:
                        case (short)Options.OPT_BASE_WORKGROUP:
                            // The installed base option number becomes configType. If more than
                            // one base option were enumerated, the last one would win.
                            configType = numOpts;
                            break;

                        case (short)Options.OPT_GC:
                            haveGC = true;
                            break;

                        case (short)Options.OPT_HP1100:
                            haveHP1100 = true;
                            break;

                        case (short)Options.OPT_VALIDATION:
                            haveValidation = true;
                            break;

                        case (short)Options.OPT_AUTO_ARCHIVE:
                            haveAutoarchive = true;
                            break;

                        case (short)Options.OPT_PANDA_TRANSFER:
                            haveSdmsInterface = true;
                            break;

                        default:
                            break;
                    }

                    // Count-bearing licenses are keyed by number, serial and count; for example,
                    // option 7 with serial ABC and count 5 gives 7ABC5. The next check reduces
                    // every other option to its number alone, so a second copy of such an option
                    // counts as a duplicate whatever its serial.
                    string keyString = numOpts.ToString() + serialNo.ToString() + licCount.ToString();
                    if ((numOpts != (short)Options.OPT_SYS_LICENSE) && (numOpts != (short)Options.OPT_CS_LICENSE) &&
                        (numOpts != (short)Options.OPT_SPLIT_USER_LIC) && (numOpts != (short)Options.OPT_MULTI_DB_CS_LIC) &&
                        (numOpts != (short)Options.OPT_MV_LICENSE) && (numOpts != (short)Options.OPT_HP1100_LICENSE) &&
                        (numOpts != (short)Options.OPT_GC_LICENSE) && (numOpts != (short)Options.OPT_ORACLE_DATAGUARD))
                    {
                        keyString = numOpts.ToString();
                    }
                    // The timed options use number, serial and both dates, with the T separator
                    // replaced by a space. The keys built later from the file get the same
                    // replacement, so the two sets can match.
                    if ((numOpts == (short)Options.OPT_AQT_2) || (numOpts == (short)Options.OPT_IQOQ) ||
                        (numOpts == (short)Options.OPT_IQOQ_MVM))
                    {
                        startDate = startDate.Replace("T", " ");
                        expDate = expDate.Replace("T", " ");
                        keyString = numOpts.ToString() + serialNo.ToString() + startDate.ToString() + expDate.ToString();
                    }

                    activatedOptions.Add(keyString);
                    licenseCount++;
                }
            }
            catch (Exception e1)
            {
                // Detect if call was successful
                // Have to base on the returned message as the E_FAIL error code is common to all the methods
                if (!e1.Message.Contains("E_FAIL"))
                {
                    // Any failure other than the E_FAIL end of list stops the method here. That
                    // includes the file, software type and profile checks above, and only the
                    // message is kept.
                    throw new Exception(e1.Message);
                }
            }

            // Find the base license of the activation file
            string currLicenseNo = "";
            // Chooses keymatch from the file's base license names and the install type.
            foreach (XmlNode product in productList)
            {
                currLicenseNo = product.Attributes["name"].Value;
                XmlAttribute licenseAttribute = product.Attributes["startDate"];
                // Every product must carry a startDate attribute, even products that are not base
                // licenses. One missing attribute rejects the whole file before anything is
                // enabled.
                if (licenseAttribute == null)
                {
                    throw new Exception(Properties.Resource1.INCORRECT_ACTIVATION_FILE);
                }
                switch (currLicenseNo)
                {
                    // 01A is only valid on a standalone install, where it maps to option 0. On any
                    // other install it records 100, which the switch below turns into the matching
                    // mismatch error.
                    case "01A":
                        if (installType.ToUpper() != "StandAlone".ToUpper())
                        {
                            keymatch = 100;
                        }
                        else
                        {
                            keymatch = 0;
                        }
                        break;
                    // 01B and 01C are only valid on non-standalone installs, mapping to options 16
                    // and 15. On a standalone install they record 101 or 102 instead.
                    case "01B":
                        if (installType.ToUpper() == "StandAlone".ToUpper())
                        {
                            keymatch = 101;
                        }
                        else
                        {
                            keymatch = 16;
                        }
                        break;
                    case "01C":
                        if (installType.ToUpper() == "StandAlone".ToUpper())
                        {
                            keymatch = 102;
                        }
                        else
                        {
                            keymatch = 15;
                        }
                        break;
                    // 32B is refused on a standalone install and when the installed base is 0 or
                    // 15. Otherwise the installed base is treated as replaced, so the duplicate
                    // and mismatch checks below see configType -1 and let the OPT_BASE_CS key
                    // through.
                    case "32B":
                        if ((installType.ToUpper() == "StandAlone".ToUpper()) || (configType == 0) || (configType == 15))
                        {
                            throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" +
                                Properties.Resource1.CANNOT_APPLY_WORK_TO_ENTERPRISE);
                        }
                        else
                        {
                            ignoreKeyConflict = true;
                            configType = -1; // the installed workgroup base is replaced
                            keymatch = 15;
                        }
                        break;
                    default:
                        break;
                }
                // Scanning stops at the first decisive result, but 16 does not stop it, so a later
                // 01C or 32B in the same file can still replace a workgroup match. For example,
                // products 01B, 06B, 01C on a non-standalone install end with keymatch 15.
                if ((keymatch != -1) && (keymatch != 16)) break;

            }

            switch (keymatch)
            {
                // With no base license in the file, the installed base is used. It must agree with
                // the install type: standalone needs option 0, and any other type needs a non-zero
                // base.
                case -1:
                    if (configType == -1)
                    {
                        throw new Exception(Properties.Resource1.BASE_LICENSE_PROBLEM_TITLE + ":" +
                            Properties.Resource1.BASE_LICENSE_NOT_FOUND);
                    }
                    keymatch = configType;
                    if ((installType.ToUpper() == "StandAlone".ToUpper()) ? (keymatch != 0) : (keymatch == 0))
                    {
                        throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" +
                            Properties.Resource1.CONFIGURATION_TYPE_MISMATCH);
                    }
                    break;

                // Each of the three marker codes maps to its own mismatch text, so the message
                // says which base was wrong for the install.
                case 100:
                    throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" +
                        Properties.Resource1.CONFIGURATION_TYPE_MISMATCH_PER);

                case 101:
                    throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" +
                        Properties.Resource1.CONFIGURATION_TYPE_MISMATCH_WRK);

                case 102:
                    throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" +
                        Properties.Resource1.CONFIGURATION_TYPE_MISMATCH_ENT);

                // A base license in the file is only accepted when no base is installed. The same
                // base type counts as a duplicate and a different one as a mismatch. After the 32B
                // case configType is -1, so neither check fires.
                default:
                    if (configType != -1 && keymatch != configType)
                    {
                        throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" +
                                    Properties.Resource1.CONFIGURATION_TYPE_MISMATCH);
                    }
                    else if (configType != -1 && keymatch == configType)
                    {
                        throw new Exception(Properties.Resource1.DUPLICATE_BASE_LICENSE_TITLE + ":" +
                                            Properties.Resource1.DUPLICATE_BASE_LICENSE);

                    }
                    break;
            }

            // Count the systems of the base licenses and reject obsolete licenses
            foreach (XmlNode node in productList)
            {
                // Second pass over the file. It rejects obsolete names, sums the systems of
                // base-related names that fit keymatch, and captures the 32B data. Counts are
                // converted with Convert.ToInt32 and a short cast outside any try, so non-numeric
                // text raises a format exception straight to the caller. In the default unchecked
                // context, a value outside the short range is truncated by the cast.
                string name = node.Attributes["name"].Value;
                string serialNo = node.Attributes["serial"].Value;
                XmlNode users = node.SelectSingleNode("users");
                string stringusers = (users == null ? "" : users.InnerXml);
                short userCount = (stringusers == "" ? (short)0 : (short)Convert.ToInt32(stringusers));
                XmlNode systemNode = (node.SelectSingleNode("systems"));
                string stringsystems = systemNode == null ? "" : systemNode.InnerXml;
                short systemCount = (stringsystems == "" ? (short)0 : (short)Convert.ToInt32(stringsystems));

                string startDate = (node.Attributes["startDate"] != null ? node.Attributes["startDate"].Value : "");
                string expDate = (node.Attributes["endDate"] != null ? node.Attributes["endDate"].Value : "");
                // Dates get the same T-to-space change as the installed keys, so the timed keys
                // compare equal.
                startDate = startDate.Replace("T", " ");
                expDate = expDate.Replace("T", " ");

                switch (name)
                {
                    case "07A":
                    case "07B":
                    case "07C":
                    case "09A":
                    case "09B":
                    case "09C":
                    case "11A":
                    case "11B":
                    case "11C":
                    case "12A":
                    case "12B":
                    case "12C":
                    case "15G":
                    case "16G":
                    case "17G":
                    case "23B":
                        // One obsolete name rejects the whole file. This loop runs before the
                        // addition stage, so no option has been enabled at that point.
                        string obsoleteMsg = string.Format(Properties.Resource1.OBSOLETE_LIC_FOUND, name);
                        throw new Exception(Properties.Resource1.INCORRECT_LICENSE_FILE_TITLE + ":" + obsoleteMsg);
                    // 03A and 01A add their systems only under the standalone base. The other base
                    // names follow their own base, the D names count under the workgroup or CS
                    // base, and the G names count whenever keymatch is set.
                    case "03A":
                    case "01A":
                        if (keymatch == (int)Options.OPT_BASE)
                        {
                            totalSystems += systemCount;
                        }
                        break;
                    case "01B":
                        if (keymatch == (int)Options.OPT_BASE_WORKGROUP)
                        {
                            totalSystems += systemCount;
                        }
                        break;
                    case "01C":
                        if (keymatch == (int)Options.OPT_BASE_CS)
                        {
                            totalSystems += systemCount;
                        }
                        break;
                    case "01D":
                    case "03D":
                        if ((keymatch == (int)Options.OPT_BASE_WORKGROUP) || (keymatch == (int)Options.OPT_BASE_CS))
                        {
                            totalSystems += systemCount;
                        }
                        break;
                    // Only the last 32B product in the file is remembered, since each one
                    // overwrites these variables.
                    case "32B":
                        wgSystemsStr = stringsystems;
                        wgUsersStr = stringusers;
                        wgSystems = systemCount;
                        wgUsers = userCount;
                        wgSerial = serialNo;
                        wgStartDate = startDate;
                        wgExpDate = expDate;
                        break;
                    case "01G":
                    case "03G":
                        if (keymatch != -1)
                        {
                            totalSystems += systemCount;
                        }
                        break;
                    default:
                        break;
                }
            }

            //Now we can start the addition job.
            try
            {
                short totalUsers = 0;
                string usedOptionName;

                if (ignoreKeyConflict)
                {
                    // Workgroup to enterprise upgrade
                    myLicense.EnableOption((short)Options.OPT_WG_TO_ENT_OPTION, "", (short)-1, "", "", "");
                    // OPT_BASE_CS is enabled with the 32B serial and dates unless its number is
                    // already among the keys. The 32B users and systems then go in as separate
                    // OPT_CS_LICENSE and OPT_SYS_LICENSE entries under the same serial, each only
                    // when its count is above zero.
                    short baseOption = (short)Options.OPT_BASE_CS;
                    usedOptionName = baseOption.ToString();
                    if (!activatedOptions.Contains(usedOptionName))
                    {
                        myLicense.EnableOption(baseOption, wgSerial, (short)-1, "", wgStartDate, wgExpDate);
                        activatedOptions.Add(usedOptionName);
                    }
                    if (wgUsers > 0)
                    {
                        usedOptionName = "02D" + wgSerial + wgUsersStr;
                        activatedOptions.Add(usedOptionName);
                        myLicense.EnableOption((short)Options.OPT_CS_LICENSE, wgSerial, wgUsers, "", wgStartDate, wgExpDate);
                    }
                    if (wgSystems > 0)
                    {
                        usedOptionName = "03D" + wgSerial + wgSystemsStr;
                        activatedOptions.Add(usedOptionName);
                        myLicense.EnableOption((short)Options.OPT_SYS_LICENSE, wgSerial, wgSystems, "", wgStartDate, wgExpDate);
                    }
                    // Negative counts from the file add nothing to the running totals.
                    totalSystems += (short)(wgSystems > 0 ? wgSystems : 0);
                    totalUsers += (short)(wgUsers > 0 ? wgUsers : 0);
                }

                short installedSystems = 0;
                // Installed counts are read before the product loop. totalUsers is passed by
                // reference to HowManyLicenses, and the value it leaves there is where the
                // workgroup user cap below starts.
                myLicense.HowManySystems(ref installedSystems);
                totalSystems += installedSystems;
                short a1100Systems = 0;
                myLicense.HowManyA1100Systems(ref a1100Systems);
                short agcSystems = 0;
                myLicense.HowManyAGCSystems(ref agcSystems);
                myLicense.HowManyLicenses(ref totalUsers);

                // Third pass. Each product is mapped to an option number for keymatch and enabled,
                // unless it is rejected, a duplicate or over the workgroup cap.
                foreach (XmlNode node in productList)
                {
                    string name = node.Attributes["name"].Value;
                    string serialNo = node.Attributes["serial"].Value;
                    string startDate = (node.Attributes["startDate"] != null ? node.Attributes["startDate"].Value : "");
                    string expDate = (node.Attributes["endDate"] != null ? node.Attributes["endDate"].Value : "");
                    startDate = startDate.Replace("T", " ");
                    expDate = expDate.Replace("T", " ");

                    XmlNode users = node.SelectSingleNode("users");
                    string userList = (users == null ? "" : users.InnerXml);
                    short userCount = (userList == "" ? (short)0 : (short)Convert.ToInt32(userList));
                    XmlNode systemNode = (node.SelectSingleNode("systems"));
                    string stringsystems = systemNode == null ? "" : systemNode.InnerXml;
                    short systemCount = (stringsystems == "" ? (short)0 : (short)Convert.ToInt32(stringsystems));

                    // The upgrade path above already applied 32B, so its entry is not mapped
                    // again.
                    if ((name == "32B") && ignoreKeyConflict)
                    {
                        continue;
                    }

                    bool ignoreUser = false;
                    // The larger of users and systems is passed as the count. ignoreUser comes
                    // back true for names that optionNumber does not mark as count-bearing.
                    short tempNumOpts = optionNumber(name, keymatch, userCount >= systemCount ? userCount : systemCount, ref ignoreUser);
                    // Default key is number, serial and users text. Most cases below replace it
                    // with their own shape.
                    usedOptionName = tempNumOpts.ToString() + serialNo + userList;

                    // A method validation license needs a validation base license
                    if (tempNumOpts == (short)Options.OPT_MV_LICENSE && !haveValidation)
                    {
                        // Looks for a validation base in the same file by mapping every product's
                        // name. The first product that maps to OPT_VALIDATION satisfies the check,
                        // wherever it appears in the list.
                        bool foundbase = false;
                        foreach (XmlNode baseProduct in baseProducts)
                        {
                            string baseName = baseProduct.Attributes["name"].Value;
                            XmlNode userNode = baseProduct.SelectSingleNode("users");
                            string userCountStr = (userNode == null ? "" : userNode.InnerXml);
                            short baseUserCount = (userCountStr == "" ? (short)0 : (short)Convert.ToInt32(userCountStr));
                            bool baseIgnoreUser = false;
                            short baseNumOpts = optionNumber(baseName, keymatch, baseUserCount, ref baseIgnoreUser);
                            if (baseNumOpts == (short)Options.OPT_VALIDATION)
                            {
                                foundbase = true;
                                break;
                            }
                        }
                        if (!foundbase)
                        {
                            // Resource texts are cut to what follows their last colon. A text
                            // without a colon is kept whole, because LastIndexOf gives -1 and the
                            // start becomes 0. For example, "Title:Base missing" becomes "Base
                            // missing", which is added as "[serial - Base missing]".
                            errorMsg = Properties.Resource1.METH_VAL_BASE_MISSING;
                            i1 = errorMsg.LastIndexOf(":");
                            i1++;
                            errorMsg = errorMsg.Substring(i1, errorMsg.Length - i1);
                            messageString += "\n[" + serialNo + " - " + errorMsg + "] ";
                            continue;
                        }
                    }

                    // Auto archive and OPT_PANDA_TRANSFER exclude each other. Both flags start
                    // from the installed options and are also set when either is enabled from this
                    // file, so the second of the pair in one file is refused.
                    if ((tempNumOpts == (short)Options.OPT_AUTO_ARCHIVE) && (haveSdmsInterface != false))
                    {
                        errorMsg = Properties.Resource1.AUTOARCHIVE_REJECTED_BY_SDMS_INTERFACE;
                        i1 = errorMsg.LastIndexOf(":");
                        i1++;
                        errorMsg = errorMsg.Substring(i1, errorMsg.Length - i1);
                        messageString += "\n[" + serialNo + " - " + errorMsg + "] ";
                        continue;
                    }

                    if ((tempNumOpts == (short)Options.OPT_PANDA_TRANSFER) && (haveAutoarchive != false))
                    {
                        errorMsg = Properties.Resource1.SDMS_INTERFACE_REJECTED_BY_AUTOARCHIVE;
                        i1 = errorMsg.LastIndexOf(":");
                        i1++;
                        errorMsg = errorMsg.Substring(i1, errorMsg.Length - i1);
                        messageString += "\n[" + serialNo + " - " + errorMsg + "] ";
                        continue;
                    }

                    // A name that does not fit keymatch is reported as a configuration mismatch
                    // for that product only, and the loop carries on with the rest.
                    if (tempNumOpts == NO_OPTION)
                    {
                        errorMsg = Properties.Resource1.CONFIGURATION_TYPE_MISMATCH;
                        i1 = errorMsg.LastIndexOf(":");
                        i1++;
                        errorMsg = errorMsg.Substring(i1, errorMsg.Length - i1);
                        messageString += "\n[" + serialNo + " - " + errorMsg + "] ";
                        continue;
                    }

                    switch (tempNumOpts)
                    {
                        // Single-instance option keyed by its number. The flag is set before the
                        // duplicate check, so even a duplicate entry blocks auto archive later in
                        // the file. A count of zero or less, or one marked ignored, is sent as -1.
                        case (short)Options.OPT_PANDA_TRANSFER:
                            usedOptionName = tempNumOpts.ToString();
                            haveSdmsInterface = true;
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                if ((userCount <= 0) || ignoreUser)
                                {
                                    userCount = -1;
                                }
                                myLicense.EnableOption(tempNumOpts, serialNo, userCount, "", startDate, expDate);
                                activatedOptions.Add(usedOptionName);
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            break;

                        // Mirror of the case above, setting haveAutoarchive so a later
                        // OPT_PANDA_TRANSFER is refused.
                        case (short)Options.OPT_AUTO_ARCHIVE:
                            usedOptionName = tempNumOpts.ToString();
                            haveAutoarchive = true;
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                if ((userCount <= 0) || ignoreUser)
                                {
                                    userCount = -1;
                                }
                                myLicense.EnableOption(tempNumOpts, serialNo, userCount, "", startDate, expDate);
                                activatedOptions.Add(usedOptionName);
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            break;

                        // The GC option itself is enabled only when neither the installation nor
                        // an earlier product has it. Every GC product then adds an OPT_GC_LICENSE
                        // with its system count, keyed by number, serial and systems text.
                        case (short)Options.OPT_GC:
                            if (!haveGC)
                            {
                                usedOptionName = tempNumOpts.ToString();
                                if (!activatedOptions.Contains(usedOptionName))
                                {
                                    myLicense.EnableOption(tempNumOpts, serialNo, (short)-1, "", startDate, expDate);
                                    activatedOptions.Add(usedOptionName);
                                }
                                else
                                {
                                    DuplicateError(ref messageString, serialNo);
                                }
                                haveGC = true;
                            }
                            tempNumOpts = (short)Options.OPT_GC_LICENSE;
                            usedOptionName = tempNumOpts.ToString() + serialNo.ToString() + stringsystems;
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                myLicense.EnableOption(tempNumOpts, serialNo, systemCount, "", startDate, expDate);
                                activatedOptions.Add(usedOptionName);
                                agcSystems += systemCount;
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            break;

                        // Same pattern as GC. The first HP1100 option also brings OPT_A1100_DAD,
                        // and each product adds an OPT_HP1100_LICENSE with its system count.
                        case (short)Options.OPT_HP1100:
                            if (!haveHP1100)
                            {
                                usedOptionName = tempNumOpts.ToString();
                                if (!activatedOptions.Contains(usedOptionName))
                                {
                                    myLicense.EnableOption(tempNumOpts, serialNo, (short)-1, "", startDate, expDate);
                                    activatedOptions.Add(usedOptionName);
                                    // OPT_A1100_DAD is only enabled when the HP1100 option itself
                                    // was enabled just now. Its key is its number alone.
                                    tempNumOpts = (short)Options.OPT_A1100_DAD;
                                    if (!activatedOptions.Contains(tempNumOpts.ToString()))
                                    {
                                        myLicense.EnableOption(tempNumOpts, serialNo, (short)-1, "", startDate, expDate);
                                        activatedOptions.Add(tempNumOpts.ToString());
                                    }
                                    else
                                    {
                                        DuplicateError(ref messageString, serialNo);
                                    }
                                }
                                else
                                {
                                    DuplicateError(ref messageString, serialNo);
                                }
                                haveHP1100 = true;
                            }
                            tempNumOpts = (short)Options.OPT_HP1100_LICENSE;
                            usedOptionName = tempNumOpts.ToString() + serialNo.ToString() + stringsystems;
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                myLicense.EnableOption(tempNumOpts, serialNo, systemCount, "", startDate, expDate);
                                activatedOptions.Add(usedOptionName);
                                a1100Systems += systemCount;
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            break;

                        // The validation option is enabled once. haveValidation is then set, so
                        // later MV licenses in the file pass the validation-base check.
                        case (short)Options.OPT_VALIDATION:
                            usedOptionName = tempNumOpts.ToString();
                            if (!haveValidation)
                            {
                                if (!activatedOptions.Contains(usedOptionName))
                                {
                                    myLicense.EnableOption(tempNumOpts, serialNo, (short)-1, "", startDate, expDate);
                                    activatedOptions.Add(usedOptionName);
                                }
                                else
                                {
                                    DuplicateError(ref messageString, serialNo);
                                }
                            }
                            haveValidation = true;
                            // Every validation product also enables an MV license with the
                            // product's own user count, keyed by number, serial and users text.
                            tempNumOpts = (short)Options.OPT_MV_LICENSE;
                            usedOptionName = tempNumOpts.ToString() + serialNo.ToString() + userList;
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                myLicense.EnableOption(tempNumOpts, serialNo, userCount, "", startDate, expDate);
                                activatedOptions.Add(usedOptionName);
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            break;

                        case (short)Options.OPT_IQOQ:
                        case (short)Options.OPT_IQOQ_MVM:
                        case (short)Options.OPT_AQT_2:
                            // The dates were already converted when read, so this replacement
                            // leaves them unchanged. The key then matches the installed timed keys
                            // built the same way.
                            startDate = startDate.Replace("T", " ");
                            expDate = expDate.Replace("T", " ");
                            usedOptionName = tempNumOpts.ToString() + serialNo + startDate + expDate;
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                if ((userCount <= 0) || ignoreUser)
                                {
                                    userCount = -1;
                                }
                                myLicense.EnableOption(tempNumOpts, serialNo, userCount, "", startDate, expDate);
                                activatedOptions.Add(usedOptionName);
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            break;

                        // The base option goes in once. Its users and systems become separate
                        // OPT_CS_LICENSE and OPT_SYS_LICENSE entries under the base's serial, and
                        // the users count toward the workgroup cap.
                        case (short)Options.OPT_BASE:
                        case (short)Options.OPT_BASE_CS:
                        case (short)Options.OPT_BASE_WORKGROUP:
                            usedOptionName = tempNumOpts.ToString();
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                myLicense.EnableOption(tempNumOpts, serialNo, (short)-1, "", startDate, expDate);
                                activatedOptions.Add(usedOptionName);
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            if (userCount > 0)
                            {
                                usedOptionName = "02D" + serialNo + userList;
                                activatedOptions.Add(usedOptionName);
                                myLicense.EnableOption((short)Options.OPT_CS_LICENSE, serialNo, userCount, "", startDate, expDate);
                            }
                            if (systemCount > 0)
                            {
                                usedOptionName = "03D" + serialNo + stringsystems;
                                activatedOptions.Add(usedOptionName);
                                myLicense.EnableOption((short)Options.OPT_SYS_LICENSE, serialNo, systemCount, "", startDate, expDate);
                            }
                            totalUsers += (short)(userCount > 0 ? userCount : 0);
                            break;

                        default:
                            if (keymatch == (int)Options.OPT_BASE_WORKGROUP)
                            {
                                if ((tempNumOpts == (short)Options.OPT_CS_LICENSE) ||
                                    (tempNumOpts == (short)Options.OPT_MULTI_DB_CS_LIC) ||
                                    (tempNumOpts == (short)Options.OPT_SPLIT_USER_LIC))
                                {
                                    // For example, with totalUsers 8 a 3-user license gives 11,
                                    // which is over 10, so it is not enabled. It is listed in
                                    // skippedOwnerMsg rather than messageString, so it does not
                                    // make the method throw.
                                    if (wrkMaxUserCount < (totalUsers + userCount))
                                    {
                                        string add_mess = "[";
                                        add_mess += displayName(tempNumOpts, userCount, keymatch);
                                        add_mess += (userCount > 0 ? "  " + Properties.Resource1.USERS + " " + userCount.ToString() : "");
                                        add_mess += (systemCount > 0 ? "  " + Properties.Resource1.SYSTEMS + " " + systemCount.ToString() : "");
                                        add_mess += "  " + Properties.Resource1.SERIAL_NO + " " + serialNo.ToString();
                                        skippedOwnerMsg += add_mess + "] ";
                                        // This break only leaves the switch, so the loop goes on
                                        // with the next product.
                                        break;
                                    }
                                }
                            }

                            // Options outside the count-bearing set are keyed by number alone. The
                            // count-bearing ones keep the number, serial and users key from above.
                            if ((tempNumOpts != (short)Options.OPT_SYS_LICENSE)
                                    && (tempNumOpts != (short)Options.OPT_CS_LICENSE)
                                    && (tempNumOpts != (short)Options.OPT_MULTI_DB_CS_LIC)
                                    && (tempNumOpts != (short)Options.OPT_SPLIT_USER_LIC)
                                    && (tempNumOpts != (short)Options.OPT_MV_LICENSE)
                                    && (tempNumOpts != (short)Options.OPT_ORACLE_DATAGUARD))
                            {
                                usedOptionName = tempNumOpts.ToString();
                            }
                            // System licenses pass their system count as the count argument and
                            // are keyed by systems text. A negative count becomes -1.
                            if (tempNumOpts == (short)Options.OPT_SYS_LICENSE)
                            {
                                userCount = systemCount;
                                if (userCount < 0)
                                {
                                    userCount = -1;
                                }
                                usedOptionName = tempNumOpts.ToString() + serialNo + stringsystems;
                            }
                            else if (userCount <= 0 || ignoreUser)
                            {
                                userCount = -1;
                            }
                            // totalUsers only grows when a user license is actually enabled, so
                            // duplicates do not use up the workgroup cap.
                            if (!activatedOptions.Contains(usedOptionName))
                            {
                                myLicense.EnableOption(tempNumOpts, serialNo, userCount, "", startDate, expDate);

                                activatedOptions.Add(usedOptionName);
                                if ((tempNumOpts == (short)Options.OPT_CS_LICENSE) ||
                                    (tempNumOpts == (short)Options.OPT_SPLIT_USER_LIC) ||
                                    (tempNumOpts == (short)Options.OPT_MULTI_DB_CS_LIC))
                                {
                                    totalUsers += userCount;
                                }
                            }
                            else
                            {
                                DuplicateError(ref messageString, serialNo);
                            }
                            break;
                    }
                }

                // Activation ends by switching on the new licensing scheme. A false result is
                // thrown here, and because it is inside the try, the catch below wraps it again
                // under the cannot-activate title.
                if (!SetNewLicensingScheme())
                {
                    throw new Exception(Properties.Resource1.CANNOT_COMPLETE_ACTIVATION_TITLE + ":" +
                        Properties.Resource1.NEW_LICENSING_SCHEME_FAILED + "\n\n" + Properties.Resource1.CONTACT_TALRELOR);
                }

                // skippedOwnerMsg only reaches the caller through returnMsg. When other products
                // were also skipped, the note is added to the exception text thrown after the try.
                // Otherwise it becomes the return value, with the activation message in front.
                if (skippedOwnerMsg != "")
                {
                    if (messageString.Length != 0)
                    {
                        returnMsg = skippedOwnerMsg != "" ? "\n\n" + Properties.Resource1.SKIPPED_USER_LICENSES + skippedOwnerMsg : "";
                    }
                    else
                    {
                        returnMsg = Properties.Resource1.ACTIVATION_MESSAGE_TITLE + Properties.Resource1.ACTIVATION_MESSAGE +
                            (skippedOwnerMsg != "" ? Properties.Resource1.SKIPPED_USER_LICENSES + skippedOwnerMsg : "");
                    }
                }
            }
            catch (Exception e1)
            {
                // An E_FAIL failure while enabling gets the generic failed-to-activate text, and
                // any other failure keeps its own message. Both list the products skipped so far.
                // No EnableOption call made before the failure is undone here.
                if (e1.Message.Contains("E_FAIL"))
                {
                    if (messageString.Length != 0)
                    {
                        skippedText = Properties.Resource1.SKIPPED_LICENSES;
                        skippedText += messageString;
                    }
                    else
                    {
                        skippedText = "";
                    }
                    throw new Exception(Properties.Resource1.CANNOT_ACTIVATE_TITLE + ":" +
                        Properties.Resource1.FAILED_TO_ACTIVATE_LICENSE + "\n\n" + skippedText);
                }
                if (messageString.Length != 0)
                {
                    skippedText = Properties.Resource1.SKIPPED_LICENSES;
                    skippedText += messageString;
                    skippedText += returnMsg;
                }
                else
                {
                    skippedText = "";
                }
                throw new Exception(Properties.Resource1.CANNOT_ACTIVATE_TITLE + ":" +
                    e1.Message + ":" + skippedText);
            }

            // Skipped products turn a finished activation into an exception, even though every
            // other product was enabled above.
            if (messageString.Length != 0)
            {
                skippedText = Properties.Resource1.SKIPPED_LICENSES;
                skippedText += messageString;
                skippedText += returnMsg;
                skippedText += "\n\n" + Properties.Resource1.CONTACT_TALRELOR;
                throw new Exception(Properties.Resource1.CANNOT_ACTIVATE_TITLE + ":" + skippedText);
            }
            // Contact text is only added to a non-empty message, so a run with nothing skipped
            // returns an empty string.
            returnMsg += (returnMsg != "" ? "\n\n" + Properties.Resource1.CONTACT_TALRELOR : "");

            return returnMsg;
        }

        /// <summary>
        /// Appends "[serial - text]" on a new line to the caller's message, with the duplicate
        /// resource text cut after its last colon as in AddLicenses. The string is passed by ref,
        /// so the addition reaches the caller's messageString.
        /// </summary>
        public void DuplicateError(ref string dupError, string serialNo)
        {
            string errorMsg = Properties.Resource1.DUPLICATE_ERROR;
            int i1 = errorMsg.LastIndexOf(":");
            i1++;
            errorMsg = errorMsg.Substring(i1, errorMsg.Length - i1);
            string messageString = "\n[" + serialNo + " - " + errorMsg + "] ";
            dupError += messageString;
        }

        /// <summary>
        /// Copies the stored entry at position index into the ref arguments. An index past the end
        /// of the list makes the List indexer throw.
        /// </summary>
        public void FillInfo(short index, ref short numOpts, ref string serialNo, ref int licCount, ref string instName,
                             ref string startDate, ref string expDate, ref int daysRemain)
        {
            if (storeLicenses[index] != null)
            {
                // index is replaced by the entry's stored Index before the other reads. After one
                // ListLicenses run this equals the position, because both count up from 0.
                index = storeLicenses[index].Index;
                numOpts = storeLicenses[index].NumOpts;
                serialNo = storeLicenses[index].SerialNo;
                licCount = storeLicenses[index].LicCount;
                instName = storeLicenses[index].InstName;
                startDate = storeLicenses[index].StartDate;
                expDate = storeLicenses[index].ExpDate;
                daysRemain = storeLicenses[index].DaysRemain;
            }
        }

        /// <summary>
        /// Lists the installed licenses as xml.
        /// </summary>
        /// <returns></returns>
        public string ListLicenses()
        {
            // Lists installed options in three passes over a snapshot. The first enumerates into
            // storeLicenses. The second finds the user and system counts tied to the base and
            // validation serials. The third writes one product element per option. It needs
            // storeLicenses from GetLanguageType and the logon values from Authenticate.
            // BuildDisplayData reads this output, and ExportLicenses reads the same product
            // element names back.
            myLicense = new LicInterfaceClass();
            short count = 0;         // start index at 0;
            short total = 0;
            short numOpts = 0;
            // Stays -1 until a base option is enumerated. It is passed to displayName as
            // configType, so with no base installed most options show the invalid-option text.
            short regnumOpts = -1;
            string serialNo = "";
            string startDate = "";
            string instName = "";
            string expDate = "";
            string installId = "";
            string installType = "";
            string baseSN = "";
            string validationSN = "";
            int licCount = 0;
            int daysRemain = 10000;
            int baseUsers = -1;
            int baseSystems = -1;
            int validationUsers = -1;
            string xmlList = "<?xml version=\"1.0\" encoding=\"utf-8\"?><licenseExport>";

            try
            {
                myLicense.LogonDB(empService, empSchema);
                // Each option is stored as it is enumerated, and the base and validation serials
                // are noted for the second pass.
                for (; ; )
                {
                    myLicense.EnumOptions(count, ref numOpts, ref serialNo, ref licCount, ref instName,
                        ref startDate, ref expDate, ref daysRemain);

                    // Store this now
                    storeLicenses.Add(new LicenseInfo(count, numOpts, serialNo, licCount, instName, startDate, expDate, daysRemain));

                    // Just record the base license here
                    switch (numOpts)
                    {
                        case (short)Options.OPT_BASE:
                        case (short)Options.OPT_BASE_CS:
                        case (short)Options.OPT_BASE_WORKGROUP:
                            regnumOpts = numOpts;
                            baseSN = serialNo;
                            break;
                        case (short)Options.OPT_VALIDATION:
                            validationSN = serialNo;
                            break;
                    }

                    count++;
                }
            }
            catch (Exception e)
            {
                // The loop only ends through this catch, so total is the number of entries
                // enumerated before the end of the list.
                total = count;
                // Detect if call was successful
                // Have to base on the returned message as the E_FAIL error code is common to all the methods
                if (!e.Message.Contains("E_FAIL"))
                {
                    // Any failure other than the E_FAIL end of list is reported as a missing base
                    // license, whatever its real cause.
                    throw new Exception(Properties.Resource1.BASE_LICENSE_PROBLEM_TITLE + ":" +
                        Properties.Resource1.BASE_LICENSE_NOT_FOUND_DURING_VIEW);
                }
            }

            // Find the users and systems that belong to the base and validation licenses
            count = 0;
            // Second pass over the snapshot: it collects the counts tied to the base and
            // validation serials.
            while (count < total)
            {
                FillInfo(count, ref numOpts, ref serialNo, ref licCount, ref instName, ref startDate, ref expDate, ref daysRemain);
                switch (numOpts)
                {
                    case (short)Options.OPT_CS_LICENSE:
                        // A CS license counts as the base's users only when it shares the base
                        // serial. If there are several, the last one wins.
                        if (baseSN != "" && baseSN == serialNo)
                        {
                            baseUsers = licCount;
                        }
                        break;
                    case (short)Options.OPT_SYS_LICENSE:
                        if (baseSN != "" && baseSN == serialNo)
                        {
                            baseSystems = licCount;
                        }
                        break;
                    case (short)Options.OPT_MV_LICENSE:
                        if (validationSN != "" && validationSN == serialNo)
                        {
                            validationUsers = licCount;
                        }
                        break;
                }
                count++;
            }

            // If no CS license shares the base serial, the standalone base gets 5 systems,
            // replacing any system count found above, and its users stay -1. Any other base gets 0
            // users.
            if (baseUsers == -1)
            {
                if (regnumOpts == (short)Options.OPT_BASE)
                {
                    baseSystems = 5;
                }
                else
                {
                    baseUsers = 0;
                }
            }
            if (baseSystems == -1)
            {
                baseSystems = 0;
            }

            // The shared variables are reset so the third pass starts from clean values.
            count = 0;
            numOpts = 0;
            serialNo = "";
            startDate = "";
            instName = "";
            expDate = "";
            licCount = 0;
            daysRemain = 10000;

            myLicense.GetInstallID(ref installId);
            // Unlike the request and export documents, the id is nested inside a databaseID
            // element here.
            xmlList += "<limits><profile><databaseID>" + installId + "</databaseID></profile>";
            myLicense.GetInstallType(ref installType);
            xmlList += "<installation>" + installType + "</installation></limits><products>";

            while (count < total)
            {
                FillInfo(count, ref numOpts, ref serialNo, ref licCount, ref instName, ref startDate, ref expDate, ref daysRemain);

                // The licensing flag and OPT_A1100_DAD entries are left out of the list.
                // OPT_A1100_DAD is enabled and disabled together with HP1100.
                if (numOpts == (short)Options.NEW_LICENSING_FLAG || numOpts == (short)Options.OPT_A1100_DAD)
                {
                    count++;
                    continue;
                }

                // An MV license with count 0 is passed to displayName as 1.
                int displayCount = (numOpts == (short)Options.OPT_MV_LICENSE && licCount == 0) ? 1 : licCount;
                string usersText;
                string systemsText;
                // Base rows take the counts found for the base serial, and the validation row
                // takes the MV users found for its serial. User licenses show their count as users
                // and system licenses show it as systems. Every other option shows 0 for both.
                switch (numOpts)
                {
                    case (short)Options.OPT_BASE:
                    case (short)Options.OPT_BASE_CS:
                    case (short)Options.OPT_BASE_WORKGROUP:
                        usersText = baseUsers.ToString();
                        systemsText = baseSystems.ToString();
                        break;
                    case (short)Options.OPT_CS_LICENSE:
                    case (short)Options.OPT_MV_LICENSE:
                    case (short)Options.OPT_MULTI_DB_CS_LIC:
                    case (short)Options.OPT_SPLIT_USER_LIC:
                    case (short)Options.OPT_ORACLE_DATAGUARD:
                        usersText = licCount.ToString();
                        systemsText = "0";
                        break;
                    case (short)Options.OPT_VALIDATION:
                        usersText = validationUsers.ToString();
                        systemsText = "0";
                        break;
                    case (short)Options.OPT_SYS_LICENSE:
                    case (short)Options.OPT_GC_LICENSE:
                    case (short)Options.OPT_HP1100_LICENSE:
                        usersText = "0";
                        systemsText = licCount.ToString();
                        break;
                    default:
                        usersText = "0";
                        systemsText = "0";
                        break;
                }

                // Start and end dates are written only when non-empty, so readers find no element
                // for a missing date. Every row is marked with export set to false.
                xmlList += "<product><option>" + numOpts.ToString() + "</option><export>false</export><productOption>" +
                           displayName(numOpts, displayCount, regnumOpts) + "</productOption><serialNumber>" + serialNo +
                           "</serialNumber><users>" + usersText + "</users><systems>" + systemsText + "</systems>" +
                           (startDate.Length > 0 ? "<startDate>" + startDate + "</startDate>" : "") +
                           (expDate.Length > 0 ? "<endDate>" + expDate + "</endDate>" : "") +
                           "</product>";
                count++;
            }

            xmlList += "</products></licenseExport>";
            // Emptying the snapshot lets the next call start from index 0 again.
            storeLicenses.Clear();
            return xmlList;
        }

        /// <summary>
        /// Returns the resource display text for an option number. If the option does not fit
        /// configType, it returns the INVALID_OPTION text formatted with the number. configType is
        /// the installation's base option, or -1 when there is none. Most cases only need some base
        /// to exist, while a few need a specific one. licCount only matters for the HP1100 and GC
        /// texts and as a gate for the MV license.
        /// </summary>
        private string displayName(short numOpts, int licCount, int configType)
        {
            String display_name = string.Format(Properties.Resource1.INVALID_OPTION, numOpts);

            switch (numOpts)
            {
                case (short)Options.OPT_BASE:
                    return Properties.Resource1.OPT_BASE;
                case (short)Options.OPT_BASE_CS:
                    return Properties.Resource1.OPT_BASE_CS;
                case (short)Options.OPT_BASE_WORKGROUP:
                    return Properties.Resource1.OPT_BASE_WG;

                case (short)Options.OPT_SYS_SUIT:
                    // configType -1 means no base is known, so the option falls back to the
                    // invalid text. The same gate repeats through most cases below.
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_SYS_SUIT;
                    }
                    return display_name;

                case (short)Options.OPT_POLYMER_ANALYSIS:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_POLYMER_ANALYSIS;
                    }
                    return display_name;

                case (short)Options.OPT_CS_LICENSE:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_CS_LICENSE;
                    }
                    return display_name;

                case (short)Options.OPT_ORACLE_DATAGUARD:
                    // The Oracle option is only named under OPT_BASE_CS.
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return Properties.Resource1.OPT_ORACLE_DATAGUARD;
                    }
                    return display_name;

                // Under the standalone base OPT_BASE, this option is shown with the OPT_CS_LICENSE
                // text.
                case (short)Options.OPT_WS_LICENSE:
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return Properties.Resource1.OPT_CS_LICENSE;
                    }
                    return display_name;

                case (short)Options.OPT_DISSOLUTION:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_DISSOLUTION;
                    }
                    return display_name;

                case (short)Options.OPT_IQOQ:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_IQOQ;
                    }
                    return display_name;

                case (short)Options.OPT_CHEM_STRUCT:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_CHEM_STRUCT;
                    }
                    return display_name;

                case (short)Options.OPT_HP1100:
                case (short)Options.OPT_HP1100_LICENSE:
                    if (configType != -1)
                    {
                        // A nonzero licCount selects the OPT_HP1100 resource and zero selects
                        // OPT_HP1100_OPTION. Both option numbers share this logic.
                        if (licCount != 0)
                            return Properties.Resource1.OPT_HP1100;
                        else
                            return Properties.Resource1.OPT_HP1100_OPTION;
                    }
                    return display_name;

                case (short)Options.OPT_AUTO_ARCHIVE:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_AUTO_ARCHIVE;
                    }
                    return display_name;

                case (short)Options.OPT_GC:
                case (short)Options.OPT_GC_LICENSE:
                    // The gates are nested the other way round from HP1100, but the result is the
                    // same: no base gives the invalid text, and licCount picks between the two GC
                    // resources.
                    if (licCount != 0)
                    {
                        if (configType != -1)
                            return Properties.Resource1.OPT_GC;
                        return display_name;
                    }
                    if (configType != -1)
                        return Properties.Resource1.OPT_GC_OPTION;
                    return display_name;

                case (short)Options.OPT_VALIDATION:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_VALIDATION;
                    }
                    return display_name;

                case (short)Options.OPT_MV_LICENSE:
                    // Needs a non-negative count as well as a base.
                    if (licCount >= 0 && configType != -1)
                    {
                        return Properties.Resource1.OPT_MV_LICENSE;
                    }
                    return display_name;

                case (short)Options.OPT_A1100_DAD:
                    if (configType != -1)
                    {
                        return "A1100 DAD";
                    }
                    return display_name;

                case (short)Options.OPT_SYS_LICENSE:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_SYS_LICENSE;
                    }
                    return display_name;

                case (short)Options.OPT_PANDA_TRANSFER:
                    // Named under any configuration except OPT_BASE, including -1 when no base is
                    // known.
                    if (configType != (int)Options.OPT_BASE)
                    {
                        return Properties.Resource1.OPT_PANDA_TRANSFER;
                    }
                    return display_name;

                case (short)Options.OPT_IQOQ_MVM:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_IQOQ_MVM;
                    }
                    return display_name;

                case (short)Options.OPT_AQT_2:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_AQT_2;
                    }
                    return display_name;

                case (short)Options.OPT_MULTI_DB_CS_LIC:
                    // Only named under the workgroup or OPT_BASE_CS base.
                    if ((configType == (int)Options.OPT_BASE_WORKGROUP) || (configType == (int)Options.OPT_BASE_CS))
                    {
                        return Properties.Resource1.OPT_MULTI_DB_CS_LIC;
                    }
                    return display_name;

                case (short)Options.OPT_SPLIT_USER_LIC:
                    if (configType != -1)
                    {
                        return Properties.Resource1.OPT_SPLIT_USER_LIC;
                    }
                    return display_name;

                default:
                    return display_name;
            }
        }

        /// <summary>
        /// Maps an option number to the short code written as the name attribute of exported
        /// products. If the option does not fit configType, it returns the INVALID_OPTION text
        /// instead. ExportLicenses detects that fallback by searching the result for the formatted
        /// INVALID_OPTION text. All three base options give the same code.
        /// </summary>
        private string optionName(short numOpts, int licCount, int configType)
        {
            String display_name = string.Format(Properties.Resource1.INVALID_OPTION, numOpts);

            switch (numOpts)
            {
                case (short)Options.OPT_BASE:
                    return "01";
                case (short)Options.OPT_BASE_WORKGROUP:
                    return "01";
                case (short)Options.OPT_BASE_CS:
                    return "01";

                case (short)Options.OPT_SYS_SUIT:
                    // 0 is OPT_BASE, so these options accept any of the three base types but not
                    // -1.
                    switch (configType)
                    {
                        case 0:
                            return "06";
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "06";
                        case (int)Options.OPT_BASE_CS:
                            return "06";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_POLYMER_ANALYSIS:
                    switch (configType)
                    {
                        case 0:
                            return "30";
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "30";
                        case (int)Options.OPT_BASE_CS:
                            return "30";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_CS_LICENSE:
                    return "02";

                case (short)Options.OPT_DISSOLUTION:
                    switch (configType)
                    {
                        case 0:
                            return "08";
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "08";
                        case (int)Options.OPT_BASE_CS:
                            return "08";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_IQOQ:
                    if (configType != -1)
                    {
                        return "20";
                    }
                    return display_name;

                case (short)Options.OPT_CHEM_STRUCT:
                    switch (configType)
                    {
                        case 0:
                            return "10";
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "10";
                        case (int)Options.OPT_BASE_CS:
                            return "10";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_HP1100:
                case (short)Options.OPT_HP1100_LICENSE:
                    switch (configType)
                    {
                        case 0:
                            return "05";
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "05";
                        case (int)Options.OPT_BASE_CS:
                            return "05";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_AUTO_ARCHIVE:
                    switch (configType)
                    {
                        case 0:
                            return "13";
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "13";
                        case (int)Options.OPT_BASE_CS:
                            return "13";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_GC:
                case (short)Options.OPT_GC_LICENSE:
                    return "04";

                case (short)Options.OPT_VALIDATION:
                    switch (configType)
                    {
                        case 0:
                            return "18";
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "18";
                        case (int)Options.OPT_BASE_CS:
                            return "18";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_MV_LICENSE:
                    switch (configType)
                    {
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "19";
                        case (int)Options.OPT_BASE_CS:
                            return "19";
                        case 0:
                            return "19";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_A1100_DAD:
                    if (configType != -1)
                    {
                        return "A1100 DAD";
                    }
                    return display_name;

                case (short)Options.OPT_SYS_LICENSE:
                    switch (configType)
                    {
                        case 0:
                            return "03";
                        case (int)Options.OPT_BASE_CS:
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "03";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_PANDA_TRANSFER:
                    // Named under any configuration except 0, including -1.
                    if (configType != 0)
                    {
                        return "14";
                    }
                    return display_name;

                case (short)Options.OPT_WDC_ACCESSCHROM:
                    if (configType != -1)
                    {
                        return "15";
                    }
                    return display_name;

                case (short)Options.OPT_WDC_CHEMSTATION:
                    if (configType != -1)
                    {
                        return "16";
                    }
                    return display_name;

                case (short)Options.OPT_WDC_MASSLYNX:
                    if (configType != -1)
                    {
                        return "17";
                    }
                    return display_name;

                case (short)Options.OPT_IQOQ_MVM:
                    if (configType != -1)
                    {
                        return "22";
                    }
                    return display_name;

                case (short)Options.OPT_AQT_2:
                    if (configType != -1)
                    {
                        return "21";
                    }
                    return display_name;

                case (short)Options.OPT_MULTI_DB_CS_LIC:
                    switch (configType)
                    {
                        case (int)Options.OPT_BASE_WORKGROUP:
                            return "31";
                        case (int)Options.OPT_BASE_CS:
                            return "31";
                        default:
                            return display_name;
                    }

                case (short)Options.OPT_SPLIT_USER_LIC:
                    if (configType != -1)
                    {
                        return "33";
                    }
                    return display_name;

                case (short)Options.OPT_ORACLE_DATAGUARD:
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return "36";
                    }
                    return display_name;

                default:
                    return display_name;
            }
        }


        /// <summary>
        /// Maps a license name of the activation file to its option number for the given configuration.
        /// </summary>
        /// <param name="optionName"></param>
        /// <param name="configType"></param>
        /// <param name="licCount"></param>
        /// <param name="ignoreUser"></param>
        /// <returns></returns>
        private short optionNumber(string optionName, int configType, short licCount, ref bool ignoreUser)
        {
            // ignoreUser starts true. The names that carry a count (02x, 03x, 04x, 05x, 19x, 31D,
            // 33x, 36C) set it to false. In the AddLicenses paths that read it, true replaces the
            // file's count with -1.
            ignoreUser = true;
            switch (optionName)
            {
                // The base names and a few others below map without looking at configType.
                case "01A":
                    return (short)Options.OPT_BASE;
                case "01B":
                    return (short)Options.OPT_BASE_WORKGROUP;
                case "01C":
                    return (short)Options.OPT_BASE_CS;

                // Letter suffixes select the base: A needs OPT_BASE, B the workgroup base, and C
                // OPT_BASE_CS. A name whose letter does not match breaks out of the switch and
                // gets NO_OPTION. For example, 06B under configType 15 returns NO_OPTION, which
                // AddLicenses reports as a configuration mismatch.
                case "06A":
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_SYS_SUIT;
                    }
                    break;
                case "06B":
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_SYS_SUIT;
                    }
                    break;
                case "06C":
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_SYS_SUIT;
                    }
                    break;

                case "30A":
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_POLYMER_ANALYSIS;
                    }
                    break;
                case "30B":
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_POLYMER_ANALYSIS;
                    }
                    break;
                case "30C":
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_POLYMER_ANALYSIS;
                    }
                    break;

                // Most D names accept the workgroup or OPT_BASE_CS base. 04D and 05D only test for
                // not OPT_BASE, which also lets -1 through.
                case "02D":
                    ignoreUser = false;
                    if ((configType == (int)Options.OPT_BASE_WORKGROUP)
                        || (configType == (int)Options.OPT_BASE_CS))
                    {
                        return (short)Options.OPT_CS_LICENSE;
                    }
                    break;
                case "02A":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_CS_LICENSE;
                    }
                    break;

                case "08A":
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_DISSOLUTION;
                    }
                    break;
                case "08B":
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_DISSOLUTION;
                    }
                    break;
                case "08C":
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_DISSOLUTION;
                    }
                    break;

                // G names accept any base but not -1.
                case "20G":
                    if (configType != -1)
                    {
                        return (short)Options.OPT_IQOQ;
                    }
                    break;

                case "10A":
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_CHEM_STRUCT;
                    }
                    break;
                case "10B":
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_CHEM_STRUCT;
                    }
                    break;
                case "10C":
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_CHEM_STRUCT;
                    }
                    break;

                case "05A":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_HP1100;
                    }
                    break;
                case "05B":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_HP1100;
                    }
                    break;
                case "05C":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_HP1100;
                    }
                    break;
                case "05G":
                    ignoreUser = false;
                    if (configType != -1)
                    {
                        return (short)Options.OPT_HP1100;
                    }
                    break;
                case "05D":
                    ignoreUser = false;
                    if (configType != (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_HP1100;
                    }
                    break;

                case "13A":
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_AUTO_ARCHIVE;
                    }
                    break;
                case "13B":
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_AUTO_ARCHIVE;
                    }
                    break;
                case "13C":
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_AUTO_ARCHIVE;
                    }
                    break;

                case "04C":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_GC;
                    }
                    break;
                case "04D":
                    ignoreUser = false;
                    if (configType != (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_GC;
                    }
                    break;
                case "04G":
                    ignoreUser = false;
                    if (configType != -1)
                    {
                        return (short)Options.OPT_GC;
                    }
                    break;

                case "18A":
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_VALIDATION;
                    }
                    break;
                case "18B":
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_VALIDATION;
                    }
                    break;
                case "18C":
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_VALIDATION;
                    }
                    break;

                case "19B":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_MV_LICENSE;
                    }
                    break;
                case "19C":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_MV_LICENSE;
                    }
                    break;
                case "19G":
                    ignoreUser = false;
                    if (configType != -1)
                    {
                        return (short)Options.OPT_MV_LICENSE;
                    }
                    break;

                // This literal name maps directly, with no base check.
                case "A1100 DAD":
                    return (short)Options.OPT_A1100_DAD;

                case "03A":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_SYS_LICENSE;
                    }
                    break;
                case "03D":
                    ignoreUser = false;
                    if ((configType == (int)Options.OPT_BASE_CS) || (configType == (int)Options.OPT_BASE_WORKGROUP))
                    {
                        return (short)Options.OPT_SYS_LICENSE;
                    }
                    break;
                case "03G":
                    ignoreUser = false;
                    if (configType != -1)
                    {
                        return (short)Options.OPT_SYS_LICENSE;
                    }
                    break;

                case "14D":
                    if ((configType == (int)Options.OPT_BASE_CS) || (configType == (int)Options.OPT_BASE_WORKGROUP))
                    {
                        return (short)Options.OPT_PANDA_TRANSFER;
                    }
                    break;

                // 22G and 21G map without a base check, unlike 20G.
                case "22G":
                    return (short)Options.OPT_IQOQ_MVM;

                case "21G":
                    return (short)Options.OPT_AQT_2;

                case "31D":
                    ignoreUser = false;
                    if ((configType == (int)Options.OPT_BASE_WORKGROUP) || (configType == (int)Options.OPT_BASE_CS))
                    {
                        return (short)Options.OPT_MULTI_DB_CS_LIC;
                    }
                    break;

                // 32B maps to the upgrade option under the workgroup base or with no base.
                // AddLicenses handles 32B separately and skips it in the product loop.
                case "32B":
                    if ((configType == (int)Options.OPT_BASE_WORKGROUP) || (configType == -1))
                    {
                        return (short)Options.OPT_WG_TO_ENT_OPTION;
                    }
                    break;

                case "33A":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE)
                    {
                        return (short)Options.OPT_SPLIT_USER_LIC;
                    }
                    break;
                case "33B":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_WORKGROUP)
                    {
                        return (short)Options.OPT_SPLIT_USER_LIC;
                    }
                    break;
                case "33C":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_SPLIT_USER_LIC;
                    }
                    break;
                case "33D":
                    ignoreUser = false;
                    if ((configType == (int)Options.OPT_BASE_CS) || (configType == (int)Options.OPT_BASE_WORKGROUP))
                    {
                        return (short)Options.OPT_SPLIT_USER_LIC;
                    }
                    break;
                case "33G":
                    ignoreUser = false;
                    if (configType != -1)
                    {
                        return (short)Options.OPT_SPLIT_USER_LIC;
                    }
                    break;

                case "36C":
                    ignoreUser = false;
                    if (configType == (int)Options.OPT_BASE_CS)
                    {
                        return (short)Options.OPT_ORACLE_DATAGUARD;
                    }
                    break;

                // Unknown names and names whose base check failed both end in NO_OPTION.
                default:
                    return NO_OPTION;
            }
            return NO_OPTION;
        }

        /// <summary>
        /// Deactivates the selected licenses and returns the signed export document.
        /// </summary>
        /// <param name="licenseList"></param>
        /// <returns></returns>
        public string ExportLicenses(string licenseList)
        {
            // Disables each product listed in the given XML and returns a signed activation-style
            // document of the products that can be reactivated elsewhere. The input uses the
            // product element names ListLicenses writes (option, serialNumber, users, systems,
            // startDate, endDate), plus an optional instName. Options that share the installed
            // base serial are disabled without an entry of their own. Timed licenses get an entry
            // only when their end date contains 9999.
            myLicense = new LicInterfaceClass();
            string activationString = "";
            string installId = "";
            string installType = "";
            string computerName = "";
            int configType = -1;
            short numOpts = 0;
            string serialNo = "";
            string startDate = "";
            string expDate = "";
            string instName = "";
            string baseSN = "";
            string validationSN = "";
            int licCount = 0;
            short count = 0;
            int daysRemain = 10000;
            try
            {
                myLicense.LogonDB(empService, empSchema);
                myLicense.GetInstallID(ref installId);
                myLicense.GetInstallType(ref installType);
                myLicense.ComputerName(ref computerName);
            }
            catch
            {
                throw new Exception(Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE + ":" +
                  Properties.Resource1.FAILED_TO_ACCESS_MACHINE_PROFILE);
            }

            // The install id goes straight into profile, the same shape AddLicenses checks on the
            // activation side.
            activationString = activationString + "<?xml version=\"1.0\" encoding=\"utf-8\"?><licenseExport><limits><profile>" + installId +
                                    "</profile><installation>" + installType +
                                    "</installation></limits><products>";

            // Find the installed base license
            try
            {
                // Enumerates only until the first base option is found, then records its number as
                // configType and its serial as baseSN.
                do
                {
                    myLicense.EnumOptions(count, ref numOpts, ref serialNo, ref licCount, ref instName,
                        ref startDate, ref expDate, ref daysRemain);
                    switch (numOpts)
                    {
                        case (short)Options.OPT_BASE:
                        case (short)Options.OPT_BASE_CS:
                        case (short)Options.OPT_BASE_WORKGROUP:
                            configType = numOpts;
                            baseSN = serialNo;
                            break;
                    }
                    count++;
                }
                while (configType == -1);
            }
            catch (Exception)
            {
                // If no base option exists, the enumeration throws at the end of the list like the
                // other loops. That failure, like any other here, is reported as a missing base.
                throw new Exception(Properties.Resource1.BASE_LICENSE_PROBLEM_TITLE + ":" +
                    Properties.Resource1.BASE_LICENSE_NOT_FOUND_DURING_DEACTVATE);
            }

            XmlDocument licenseDoc = new XmlDocument();
            licenseDoc.XmlResolver = null;
            licenseDoc.LoadXml(licenseList);
            XmlNodeList productList = licenseDoc.SelectNodes("/licenseExport/products/product");

            // Installed system totals are read and reduced by the systems of each listed system,
            // GC and HP1100 license.
            short systemCount = 0;
            myLicense.HowManySystems(ref systemCount);
            short a1100SystemCount = 0;
            myLicense.HowManyA1100Systems(ref a1100SystemCount);
            short agcSystemCount = 0;
            myLicense.HowManyAGCSystems(ref agcSystemCount);

            foreach (XmlNode node in productList)
            {
                short productOpts = (short)Convert.ToInt32(node.SelectSingleNode("option").InnerText);
                XmlNode systemNode = node.SelectSingleNode("systems");
                string stringsystems = systemNode != null ? systemNode.InnerText : "";
                short systems = 0;
                if (stringsystems != "")
                {
                    systems = (short)Convert.ToInt32(stringsystems);
                }

                switch (productOpts)
                {
                    case (short)Options.OPT_SYS_LICENSE:
                        systemCount -= systems;
                        break;
                    case (short)Options.OPT_GC_LICENSE:
                        agcSystemCount -= systems;
                        break;
                    case (short)Options.OPT_HP1100_LICENSE:
                        a1100SystemCount -= systems;
                        break;
                }
            }

            bool baseDeactivated = false;
            string baseXml = "";
            foreach (XmlNode node in productList)
            {
                string productSerial = node.SelectSingleNode("serialNumber").InnerText;
                string productStart = node.SelectSingleNode("startDate") != null ? node.SelectSingleNode("startDate").InnerText : "";
                string productEnd = node.SelectSingleNode("endDate") != null ? node.SelectSingleNode("endDate").InnerText : "";
                string productInst = node.SelectSingleNode("instName") != null ? node.SelectSingleNode("instName").InnerText : "";
                string optionText = node.SelectSingleNode("option").InnerText;

                XmlNode users = node.SelectSingleNode("users");
                string stringusers = users != null ? users.InnerText : "";
                // userCount stays -1 when the users element is missing or empty, while the text
                // becomes 0 for the export entry. Systems follow the same rule.
                short userCount = -1;
                if (stringusers == "")
                {
                    stringusers = "0";
                }
                else
                {
                    userCount = (short)Convert.ToInt32(stringusers);
                }
                XmlNode systemNode = node.SelectSingleNode("systems");
                string stringsystems = systemNode != null ? systemNode.InnerText : "";
                short productSystems = -1;
                if (stringsystems == "")
                {
                    stringsystems = "0";
                }
                else
                {
                    productSystems = (short)Convert.ToInt32(stringsystems);
                }

                short productOpts = (short)Convert.ToInt32(optionText);
                string productName;

                // Licenses that are exported get an entry for reactivation on another installation
                switch (productOpts)
                {
                    // Base entries are spliced in right after the opening products tag, ahead of
                    // any option entries already appended.
                    case (short)Options.OPT_BASE:
                    case (short)Options.OPT_BASE_CS:
                        baseXml += ExportProduct(optionName(productOpts, Convert.ToInt32(stringusers), configType),
                            productSerial, productStart, productEnd, stringusers, stringsystems);
                        activationString = activationString.Replace("<products>", "<products>" + baseXml);
                        break;

                    case (short)Options.OPT_BASE_WORKGROUP:
                        productName = optionName(productOpts, Convert.ToInt32(stringusers), configType);
                        // A name is only exported when it is valid; the check looks for the
                        // formatted INVALID_OPTION text inside the returned name.
                        if (!productName.Contains(string.Format(Properties.Resource1.INVALID_OPTION, productOpts)))
                        {
                            baseXml += ExportProduct(productName, productSerial, productStart, productEnd, stringusers, stringsystems);
                            activationString = activationString.Replace("<products>", "<products>" + baseXml);
                        }
                        break;

                    case (short)Options.OPT_IQOQ:
                    case (short)Options.OPT_IQOQ_MVM:
                    case (short)Options.OPT_AQT_2:
                        // Temporary licenses are not exported
                        if (productEnd.Contains("9999"))
                        {
                            // Permanent timed licenses are exported under their code, with users
                            // and systems as given.
                            productName = optionName(productOpts, Convert.ToInt32(stringusers), configType);
                            if (!productName.Contains(string.Format(Properties.Resource1.INVALID_OPTION, productOpts)))
                            {
                                activationString += ExportProduct(productName, productSerial, productStart, productEnd, stringusers, stringsystems);
                            }
                        }
                        break;

                    case (short)Options.OPT_MV_LICENSE:
                        // An MV license whose serial matches a validation product seen earlier in
                        // this list gets no entry, because that validation entry already covers
                        // it. If the MV license comes before its validation product, it still gets
                        // its own entry.
                        if (productSerial != validationSN)
                        {
                            productName = optionName(productOpts, Convert.ToInt32(stringusers), configType);
                            if (!productName.Contains(string.Format(Properties.Resource1.INVALID_OPTION, productOpts)))
                            {
                                // A zero-user MV license is written under the validation code with
                                // 1 user.
                                if (stringusers == "0")
                                {
                                    activationString += ExportProduct(optionName((short)Options.OPT_VALIDATION, 1, configType),
                                        productSerial, productStart, productEnd, "1", stringsystems);
                                }
                                else
                                {
                                    activationString += ExportProduct(productName, productSerial, productStart, productEnd, stringusers, stringsystems);
                                }
                            }
                        }
                        break;

                    case (short)Options.OPT_VALIDATION:
                        // A validation product is always exported with 1 user. Its serial is
                        // remembered for the MV check above.
                        activationString += ExportProduct(optionName(productOpts, Convert.ToInt32(stringusers), configType),
                            productSerial, productStart, productEnd, "1", stringsystems);
                        validationSN = productSerial;
                        break;

                    // The HP1100 and GC options get no entry themselves. Their per-serial license
                    // entries fall to the default case.
                    case (short)Options.OPT_HP1100:
                    case (short)Options.OPT_GC:
                        break;

                    default:
                        // Options of the base license are deactivated with it
                        if (productSerial != baseSN)
                        {
                            // Products with another serial are exported under their code when the
                            // code is valid.
                            productName = optionName(productOpts, Convert.ToInt32(stringusers), configType);
                            if (!productName.Contains(string.Format(Properties.Resource1.INVALID_OPTION, productOpts)))
                            {
                                activationString += ExportProduct(productName, productSerial, productStart, productEnd, stringusers, stringsystems);
                            }
                        }
                        break;
                }

                try
                {
                    // The count argument is the larger of users and systems, each -1 when its
                    // element was missing or empty. A failure on any product stops the remaining
                    // ones, and products already disabled are not re-enabled here.
                    myLicense.DisableOption(productOpts, productSerial, userCount > productSystems ? userCount : productSystems,
                        productInst, productStart, productEnd);
                    switch (productOpts)
                    {
                        case (short)Options.OPT_BASE:
                        case (short)Options.OPT_BASE_CS:
                        case (short)Options.OPT_BASE_WORKGROUP:
                            baseDeactivated = true;
                            break;
                        case (short)Options.OPT_HP1100:
                            // OPT_A1100_DAD is disabled together with HP1100, matching how
                            // AddLicenses enables them as a pair.
                            myLicense.DisableOption((short)Options.OPT_A1100_DAD, productSerial, productSystems,
                                productInst, productStart, productEnd);
                            break;
                    }
                }
                catch (Exception)
                {
                    throw new Exception(Properties.Resource1.CANNOT_DEACTIVATE_LICENSE_TITLE + ":" +
                          Properties.Resource1.FAILED_TO_DEACTIVATE_LICENSE);
                }
            }
            activationString = activationString + ("</products></licenseExport>");
            try
            {
                int returnVal = 0;
                // The reset call is only made when a base option was disabled in this run.
                if (baseDeactivated)
                {
                    myLicense.ResetNewLicensingScheme(ref returnVal);
                }
            }
            catch (Exception)
            {
                throw new Exception(Properties.Resource1.DEACTIVATION_INCOMPLETE_TITLE + ":" +
                                        Properties.Resource1.DEACTIVATION_NOT_COMPLETED);
            }

            // The export is signed the same way as the license request.
            return AddEnvelopingSignature(activationString);
        }

        /// <summary>
        /// Writes one product element in the activation form AddLicenses reads: name, serial,
        /// startDate and endDate attributes, plus users and systems children. Spaces in dates
        /// become T, undoing the T-to-space change applied when licenses are added.
        /// </summary>
        private static string ExportProduct(string name, string serialNo, string startDate, string expDate, string users, string systems)
        {
            return "<product name=\"" + name + "\" serial=\"" + serialNo +
                   "\" startDate=\"" + startDate.Replace(" ", "T") +
                   "\" endDate=\"" + expDate.Replace(" ", "T") +
                   "\"><users>" + users + "</users><systems>" + systems + "</systems></product>";
        }

        /// <summary>
        /// Fills the license tree shown by the wizard.
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="dataDoc"></param>
        /// <returns></returns>
        public bool BuildDisplayData(LicenseViewData treeView, XmlDocument dataDoc)
        {
            // Turns the product list of a ListLicenses document into a wizard tree. The base row
            // becomes one child of treeView, and every other row goes under it, either directly or
            // inside a group for GC, HP1100 or validation. Rows that share a serial with their
            // base or group header are disabled and moved to the front. Each row's values hold the
            // bracketed display name, a users text, a systems text and the serial text at index 3,
            // with an expiry text for some timed licenses. The method returns true.
            LicenseViewData gc_lic = null;
            LicenseViewData hp_lic = null;
            LicenseViewData val_lic = null;

            string val_sn = "";
            string hp_sn = "";
            string gc_sn = "";
            string base_sn = "";
            // The base node is created before the loop, so option rows that come before the base
            // row collect in it before its values are set.
            LicenseViewData inst_licenses = new LicenseViewData();
            XmlNode root = dataDoc.DocumentElement.SelectSingleNode("/licenseExport/products");
            XmlNodeList products = root.ChildNodes;
            for (int i = 0; i < products.Count; i++)
            {
                XmlNode n = products[i];
                XmlNode users = n.SelectSingleNode("users");
                XmlNode option = n.SelectSingleNode("option");
                XmlNode systemNode = (n.SelectSingleNode("systems"));
                XmlNode product_opt = n.SelectSingleNode("productOption");
                XmlNode serial_no = n.SelectSingleNode("serialNumber");
                XmlNode endDate = n.SelectSingleNode("endDate");
                ArrayList values = new ArrayList();

                short lic_option = (short)Convert.ToInt32(option.InnerText);
                values.Add("[" + product_opt.InnerXml + "]");
                switch (lic_option)
                {
                    case (short)Options.OPT_CS_LICENSE:
                    case (short)Options.OPT_MULTI_DB_CS_LIC:
                    case (short)Options.OPT_SPLIT_USER_LIC:
                    case (short)Options.OPT_MV_LICENSE:
                    case (short)Options.OPT_ORACLE_DATAGUARD:
                    case (short)Options.OPT_BASE:
                    case (short)Options.OPT_BASE_WORKGROUP:
                    case (short)Options.OPT_BASE_CS:
                    case (short)Options.OPT_VALIDATION:
                        // The users text stays empty unless the count is above zero.
                        values.Add(users != null && (short)Convert.ToInt32(users.InnerXml) > 0 ? "  " + Properties.Resource1.USERS + " " + users.InnerXml : "");
                        break;

                    default:
                        values.Add("");
                        break;
                }
                if (lic_option == (short)Options.OPT_HP1100_LICENSE ||
                    lic_option == (short)Options.OPT_GC_LICENSE ||
                    lic_option == (short)Options.OPT_BASE ||
                    lic_option == (short)Options.OPT_BASE_WORKGROUP ||
                    lic_option == (short)Options.OPT_BASE_CS)
                {
                    values.Add(systemNode != null && (short)Convert.ToInt32(systemNode.InnerXml) > 0 ? "  " + Properties.Resource1.SYSTEMS + " " + systemNode.InnerXml : "");
                }
                if (lic_option == (short)Options.OPT_SYS_LICENSE)
                {
                    // System licenses show their systems text even when the count is 0, since only
                    // a negative count is left out.
                    values.Add(systemNode != null && (short)Convert.ToInt32(systemNode.InnerXml) >= 0 ? "  " + Properties.Resource1.SYSTEMS + " " + systemNode.InnerXml : "");
                }
                else if (values.Count < 3)
                {
                    // Pads to three entries so the serial text always lands at index 3, where
                    // PromoteMatchingChild and the base loop compare it. For example, a CS license
                    // row becomes the name, the users text, an empty pad and the serial text.
                    values.Add("");
                }
                values.Add("  " + Properties.Resource1.SERIAL_NO + " " + serial_no.InnerXml);

                // An expiry text is only added for timed licenses whose end date does not contain
                // 9999.
                if (endDate != null && !(endDate.InnerXml).Contains("9999"))
                {
                    if ((lic_option == (short)Options.OPT_AQT_2) ||
                        (lic_option == (short)Options.OPT_IQOQ) ||
                        (lic_option == (short)Options.OPT_IQOQ_MVM))
                    {
                        values.Add("  " + Properties.Resource1.EXPDATE + " " + endDate.InnerText);
                    }
                }

                if ((lic_option == (short)Options.OPT_BASE) ||
                    (lic_option == (short)Options.OPT_BASE_CS) ||
                    (lic_option == (short)Options.OPT_BASE_WORKGROUP))
                {
                    // The base row takes over the prepared node and attaches it to the tree.
                    inst_licenses.TabIndex = i;
                    inst_licenses.Values = values;
                    treeView.Children.Add(inst_licenses);
                    base_sn = serial_no.InnerXml;
                    foreach (LicenseViewData eachLicense in inst_licenses.Children)
                    {
                        string fullSn = "  " + Properties.Resource1.SERIAL_NO + " " + base_sn;
                        // Rows collected before the base row are disabled when they share its
                        // serial, but they are not moved.
                        if (eachLicense.Values != null && ((string)(eachLicense.Values[3])).CompareTo(fullSn) == 0)
                        {
                            eachLicense.IsEnabled = false;
                        }
                    }
                    continue;
                }
                // GC, HP1100 and validation options become group headers. A child with the
                // header's serial is then moved to the front and disabled.
                if (lic_option == (short)Options.OPT_GC)
                {
                    SetGroupHeader(ref gc_lic, values, i, inst_licenses);
                    gc_sn = serial_no.InnerXml;
                    PromoteMatchingChild(gc_lic, gc_sn);
                    continue;
                }
                if (lic_option == (short)Options.OPT_HP1100)
                {
                    SetGroupHeader(ref hp_lic, values, i, inst_licenses);
                    hp_sn = serial_no.InnerXml;
                    PromoteMatchingChild(hp_lic, hp_sn);
                    continue;
                }
                if (lic_option == (short)Options.OPT_VALIDATION)
                {
                    SetGroupHeader(ref val_lic, values, i, inst_licenses);
                    val_sn = serial_no.InnerXml;
                    PromoteMatchingChild(val_lic, val_sn);
                    continue;
                }

                // License rows join their group. Rows that share the header's serial are disabled
                // and placed first. If the header has not been seen yet, the group is created
                // without values.
                if (lic_option == (short)Options.OPT_GC_LICENSE)
                {
                    LicenseViewData multi_gc_lic = new LicenseViewData(values);
                    multi_gc_lic.TabIndex = i;
                    AddGroupChild(ref gc_lic, multi_gc_lic, gc_sn == serial_no.InnerXml, inst_licenses);
                }
                else if (lic_option == (short)Options.OPT_HP1100_LICENSE)
                {
                    LicenseViewData multi_hp_lic = new LicenseViewData(values);
                    multi_hp_lic.TabIndex = i;
                    AddGroupChild(ref hp_lic, multi_hp_lic, hp_sn == serial_no.InnerXml, inst_licenses);
                }
                else if (lic_option == (short)Options.OPT_MV_LICENSE)
                {
                    // An MV row with 0 users is shown as 1 user, matching how ExportLicenses
                    // writes it.
                    if (users.InnerXml == "0")
                    {
                        values.RemoveAt(1);
                        values.Insert(1, Properties.Resource1.USERS + " 1");
                    }
                    LicenseViewData multi_mv_lic = new LicenseViewData(values);
                    multi_mv_lic.TabIndex = i;
                    AddGroupChild(ref val_lic, multi_mv_lic, val_sn == serial_no.InnerXml, inst_licenses);
                }
                else if ((lic_option == (short)Options.OPT_CS_LICENSE) ||
                         (lic_option == (short)Options.OPT_SYS_LICENSE))
                {
                    LicenseViewData ts_lic = new LicenseViewData(values);
                    ts_lic.TabIndex = i;
                    // base_sn is only known after the base row. CS and system rows seen earlier
                    // are handled by the disable loop in the base branch instead of being moved
                    // here.
                    if (base_sn == serial_no.InnerXml)
                    {
                        ts_lic.IsEnabled = false;
                        inst_licenses.Children.Insert(0, ts_lic);
                    }
                    else
                    {
                        inst_licenses.Children.Add(ts_lic);
                    }
                }
                else if ((lic_option == (short)Options.OPT_IQOQ_MVM) ||
                         (lic_option == (short)Options.OPT_IQOQ) ||
                         (lic_option == (short)Options.OPT_AQT_2))
                {
                    LicenseViewData ts_lic = new LicenseViewData(values);
                    ts_lic.TabIndex = i;
                    // Temporary licenses cannot be deactivated
                    if ((endDate != null) && ((endDate.InnerText).Length != 0) && (!(endDate.InnerText).Contains("9999")))
                    {
                        ts_lic.IsEnabled = false;
                    }
                    inst_licenses.Children.Add(ts_lic);
                }
                else
                {
                    LicenseViewData ts_lic = new LicenseViewData(values);
                    ts_lic.TabIndex = i;
                    inst_licenses.Children.Add(ts_lic);
                }
            }

            return true;
        }

        /// <summary>
        /// Gives a group its header values and position. A group created earlier by AddGroupChild
        /// with null values is filled in place; otherwise a new group is attached to parent. The
        /// ref parameter updates the caller's group variable.
        /// </summary>
        private static void SetGroupHeader(ref LicenseViewData group, ArrayList values, int tabIndex, LicenseViewData parent)
        {
            if (group != null)
            {
                group.Values = values;
                group.TabIndex = tabIndex;
            }
            else
            {
                group = new LicenseViewData(values);
                group.TabIndex = tabIndex;
                parent.Children.Add(group);
            }
        }

        /// <summary>
        /// Moves the child with the given serial number to the top of the group and disables it.
        /// </summary>
        private static void PromoteMatchingChild(LicenseViewData group, string serialNo)
        {
            // Compares each child's serial text at index 3 with the header serial. Only the first
            // match is handled.
            int position = 0;
            string fullSn = "  " + Properties.Resource1.SERIAL_NO + " " + serialNo;
            foreach (LicenseViewData item in group.Children)
            {
                if (((string)(item.Values[3])).CompareTo(fullSn) == 0)
                {
                    if (position != 0)
                    {
                        // For a match at position 2, Insert(0) shifts it to index 3 and
                        // RemoveAt(3) drops the old copy. The break right after means the loop
                        // does not continue over the changed list.
                        group.Children.Insert(0, item);
                        group.Children.RemoveAt(position + 1);
                    }
                    item.IsEnabled = false;
                    break;
                }
                position++;
            }
        }

        /// <summary>
        /// Puts a license row into a group. If no group exists yet, it creates one without header
        /// values under parent, so SetGroupHeader can fill it later. A row whose serial matches the
        /// header is disabled and put first.
        /// </summary>
        private static void AddGroupChild(ref LicenseViewData group, LicenseViewData child, bool sameSerial, LicenseViewData parent)
        {
            if (sameSerial)
            {
                child.IsEnabled = false;
                if (group != null)
                {
                    group.Children.Insert(0, child);
                }
                else
                {
                    group = new LicenseViewData((ArrayList)null);
                    group.Children.Insert(0, child);
                    parent.Children.Add(group);
                }
            }
            else
            {
                if (group != null)
                {
                    group.Children.Add(child);
                }
                else
                {
                    group = new LicenseViewData((ArrayList)null);
                    group.Children.Add(child);
                    parent.Children.Add(group);
                }
            }
        }

        /// <summary>
        /// Returns the licensing scheme in use.
        /// </summary>
        /// <returns></returns>
        public LicensingSchemeType WhichLicensingSchemeAllowed()
        {
            // The int from WhichSchemeUsed is cast to LicensingSchemeType without a range check.
            // Any exception yields the enum's default, its zero value.
            myLicense = new LicInterfaceClass();
            int licScheme = 0;
            try
            {
                // This is the same call with -1 values and empty strings that AddLicenses makes
                // before enumerating.
                myLicense.EnableOption((short)-1, "", (short)-1, "", "", "");
                myLicense.WhichSchemeUsed(ref licScheme);
                return (LicensingSchemeType)licScheme;
            }
            catch (Exception)
            {
                return default(LicensingSchemeType);
            }
        }


        /// <summary>
        /// Any nonzero value from the interface means true. An exception also gives false, so a
        /// failure looks the same as an unset flag.
        /// </summary>
        public bool IsNewLicensingFlag()
        {
            myLicense = new LicInterfaceClass();
            int returnVal = 0;
            try
            {
                myLicense.IsNewLicensingFlag(ref returnVal);
                return returnVal == 0 ? false : true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Called by AddLicenses once all products are processed. It replaces myLicense with a new
        /// instance, and both a zero result and an exception give false.
        /// </summary>
        private bool SetNewLicensingScheme()
        {
            myLicense = new LicInterfaceClass();
            int returnVal = 0;
            try
            {
                myLicense.SetNewLicensingScheme(ref returnVal);
                return returnVal == 0 ? false : true;
            }
            catch (Exception)
            {
                return false;

            }
        }

        /// <summary>
        /// Same pattern for the reset call: false on a zero result or an exception.
        /// </summary>
        private bool ResetNewLicensingScheme()
        {
            myLicense = new LicInterfaceClass();
            int returnVal = 0;
            try
            {
                myLicense.ResetNewLicensingScheme(ref returnVal);
                return returnVal == 0 ? false : true;
            }
            catch (Exception)
            {
                return false;

            }
        }

        /// <summary>
        /// Removes all licenses.
        /// </summary>
        /// <param name="force"></param>
        /// <returns></returns>
        public bool ClearAllLicenses(int force)
        {
            // force is passed through unchanged. The method returns true only for a nonzero result
            // from the interface, and false on an exception.
            myLicense = new LicInterfaceClass();
            int returnVal = 0;
            try
            {
                myLicense.ClearAllLicenses(force, ref returnVal);
                return returnVal == 0 ? false : true;
            }
            catch (Exception)
            {
                return false;

            }
        }

        /// <summary>
        /// Option numbers as exchanged with EnumOptions, EnableOption and DisableOption, cast to
        /// short at each use. The base types 0, 15 and 16 also serve as the configType and keymatch
        /// values used throughout.
        /// </summary>
        private enum Options : int
        {
            OPT_BASE = 0,
            OPT_PDA = 1,
            OPT_SYS_SUIT = 2,
            OPT_GPC = 3,
            OPT_GPCV = 4,
            OPT_MASS_SPEC = 5,
            OPT_TOOLKIT = 6,
            OPT_CS_LICENSE = 7,
            OPT_CECIA = 8,
            OPT_POWER_STATION = 9,
            OPT_PS_LICENSE = 10,
            OPT_LS = 11,
            OPT_DISSOLUTION = 12,
            OPT_PATTERN_MATCH = 13,
            OPT_OPEN_ACCESS = 14,
            OPT_BASE_CS = 15,
            OPT_BASE_WORKGROUP = 16,
            OPT_IQOQ = 17,
            OPT_BREEZE_BASE = 18,
            OPT_CHEM_STRUCT = 19,
            OPT_HP1100 = 20,
            OPT_AUTO_ARCHIVE = 21,
            OPT_WEB_SERVER = 22,
            OPT_CONNECTIONS = 23,
            OPT_GC = 24,
            OPT_VALIDATION = 25,
            OPT_WS_LICENSE = 26,
            OPT_A1100_DAD = 27,
            OPT_SYS_LICENSE = 28,
            OPT_PANDA_TRANSFER = 29,
            OPT_WDC_ACCESSCHROM = 30,
            OPT_WDC_CHEMSTATION = 31,
            OPT_WDC_MASSLYNX = 32,
            OPT_BREEZE_2_BASE = 33,
            OPT_IQOQ_MVM = 34,
            OPT_AQT_2 = 35,
            OPT_KILL_FLOPPIES = 36,
            OPT_NEW_OPT_2 = 37,
            OPT_GC_LICENSE = 38,
            OPT_HP1100_LICENSE = 39,
            OPT_MV_LICENSE = 40,
            OPT_POLYMER_ANALYSIS = 41,
            OPT_MULTI_DB_CS_LIC = 42,
            OPT_WG_TO_ENT_OPTION = 43,
            OPT_SPLIT_USER_LIC = 44,
            OPT_ORACLE_DATAGUARD = 45,
            OPT_ICS_INST_LICENSE = 46,
            /// <summary>
            /// Entries with this number are left out by ListLicenses.
            /// </summary>
            NEW_LICENSING_FLAG = 1000,
        }
    }
}
