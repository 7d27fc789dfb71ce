// Stand-in for the OPTINT licensing interface, a licence server that is not here. It holds no
// licences and grants none: listing options ends at once, and every licence request is refused.
// It answers the installation's facts and signs users in from OPTINTLib.xml beside this assembly.
// Failures are COMExceptions as COM interop raises them; only the end of a list carries E_FAIL.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace OPTINTLib
{
	public interface LicInterface
	{
		void LogonDB(string service, string schema);
		void GetInstallType(ref string installType);
		void GetInstallID(ref string installId);
		void GetLanguageType(ref string language);
		void ComputerName(ref string computerName);
		void GetServiceNames(short index, ref string serviceName);
		void Authenticate(string username, string password, ref int accessLevel);
		void EnumOptions(short index, ref short option, ref string serialNo, ref int count, ref string name,
			ref string startDate, ref string endDate, ref int daysRemaining);
		void EnableOption(short option, string serialNo, short count, string name, string startDate, string endDate);
		void DisableOption(short option, string serialNo, short count, string name, string startDate, string endDate);
		void ClearAllLicenses(int force, ref int result);
		void SetNewLicensingScheme(ref int result);
		void ResetNewLicensingScheme(ref int result);
		void IsNewLicensingFlag(ref int result);
		void WhichSchemeUsed(ref int scheme);
		void HowManySystems(ref short count);
		void HowManyA1100Systems(ref short count);
		void HowManyAGCSystems(ref short count);
		void HowManyLicenses(ref short count);
	}

	public class LicInterfaceClass : LicInterface
	{
		private const int E_FAIL = unchecked((int)0x80004005);
		private const int E_ACCESSDENIED = unchecked((int)0x80070005);

		private const string LicenceRefused = "this licence server grants and changes no licences";

		private readonly XmlElement settings;

		public LicInterfaceClass()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(Path.GetDirectoryName(typeof(LicInterfaceClass).Assembly.Location), "OPTINTLib.xml"));
			settings = doc.DocumentElement;
		}

		public void LogonDB(string service, string schema)
		{
			foreach (XmlElement known in settings.SelectNodes("service"))
			{
				if (known.InnerText == service)
				{
					return;
				}
			}
			throw Refused("no such database service");
		}

		public void GetInstallType(ref string installType) { installType = settings.GetAttribute("type"); }

		public void GetInstallID(ref string installId) { installId = settings.GetAttribute("id"); }

		public void GetLanguageType(ref string language) { language = settings.GetAttribute("language"); }

		public void ComputerName(ref string computerName) { computerName = settings.GetAttribute("computer"); }

		public void GetServiceNames(short index, ref string serviceName)
		{
			XmlNodeList services = settings.SelectNodes("service");
			if (index < 0 || index >= services.Count)
			{
				throw EndOfList();
			}
			serviceName = services[index].InnerText;
		}

		/// <summary>
		/// Sets the access level (0 when the name or password is wrong) and fails unless the user
		/// is an administrator (level 1).
		/// </summary>
		public void Authenticate(string username, string password, ref int accessLevel)
		{
			accessLevel = 0;
			foreach (XmlElement user in settings.SelectNodes("user"))
			{
				if (user.GetAttribute("name") == username && user.GetAttribute("password") == password)
				{
					accessLevel = int.Parse(user.GetAttribute("level"));
				}
			}
			if (accessLevel != 1)
			{
				throw Refused("not signed in as an administrator");
			}
		}

		/// <summary>The store holds no licences, so the list ends before its first item.</summary>
		public void EnumOptions(short index, ref short option, ref string serialNo, ref int count, ref string name,
			ref string startDate, ref string endDate, ref int daysRemaining)
		{
			throw EndOfList();
		}

		public void EnableOption(short option, string serialNo, short count, string name, string startDate, string endDate) { throw Refused(LicenceRefused); }

		public void DisableOption(short option, string serialNo, short count, string name, string startDate, string endDate) { throw Refused(LicenceRefused); }

		public void ClearAllLicenses(int force, ref int result) { throw Refused(LicenceRefused); }

		public void SetNewLicensingScheme(ref int result) { throw Refused(LicenceRefused); }

		public void ResetNewLicensingScheme(ref int result) { throw Refused(LicenceRefused); }

		public void IsNewLicensingFlag(ref int result) { throw Refused(LicenceRefused); }

		public void WhichSchemeUsed(ref int scheme) { throw Refused(LicenceRefused); }

		public void HowManySystems(ref short count) { throw Refused(LicenceRefused); }

		public void HowManyA1100Systems(ref short count) { throw Refused(LicenceRefused); }

		public void HowManyAGCSystems(ref short count) { throw Refused(LicenceRefused); }

		public void HowManyLicenses(ref short count) { throw Refused(LicenceRefused); }

		private static COMException EndOfList()
		{
			return new COMException("Error HRESULT E_FAIL has been returned from a call to a COM component.", E_FAIL);
		}

		private static COMException Refused(string why)
		{
			return new COMException("Access is denied: " + why + ". (Exception from HRESULT: 0x80070005 (E_ACCESSDENIED))", E_ACCESSDENIED);
		}
	}
}
