// Stand-in for the licensing wizard's plug-in contract. The wizard that loads the plug-ins is not
// here; this holds only the types the plug-ins use, written from how they use them.
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Talrelor.Licensing.Wizard
{
	/// <summary>
	/// What the wizard calls on a licensing plug-in.
	/// </summary>
	public interface ILicensePlugin
	{
		string LoginRequired();
		string GetLanguageType();
		bool Authenticate(string username, string password, ref string service);
		string ListServices();
		string GetInfoforNewLicense();
		string AddLicenses(string licenseList);
		string ListLicenses();
		string ExportLicenses(string licenseList);
		bool BuildDisplayData(LicenseViewData treeView, XmlDocument dataDoc);
		LicensingSchemeType WhichLicensingSchemeAllowed();
		bool IsNewLicensingFlag();
		bool ClearAllLicenses(int force);
	}

	/// <summary>
	/// One row of the licence tree the wizard shows: its column texts and its child rows.
	/// </summary>
	public class LicenseViewData
	{
		public LicenseViewData()
		{
			Children = new List<LicenseViewData>();
			IsEnabled = true;
		}

		public LicenseViewData(ArrayList values) : this()
		{
			Values = values;
		}

		public int TabIndex { get; set; }
		public ArrayList Values { get; set; }
		public List<LicenseViewData> Children { get; private set; }
		public bool IsEnabled { get; set; }
	}

	/// <summary>
	/// The licensing scheme an installation allows; the plug-ins fall back to ALLOWS_NOTHING.
	/// </summary>
	public enum LicensingSchemeType
	{
		ALLOWS_NOTHING = 0
	}
}
