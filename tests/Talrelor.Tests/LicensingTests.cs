/*
 * Drives each licensing plug-in through the wizard's calls in the wizard's order: create, ask for
 * the language, sign in, then list, add, export or display licences. Plugins feeds both plug-in
 * types to every MemberData theory, and the Started and SignedIn helpers repeat the opening calls
 * on a new instance each time. Expected messages come from each plug-in's own resources, so one
 * theory can cover two plug-ins with different wording.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Security.Cryptography.Xml;
using System.Xml;
using BreezeLicensingPlugin;
using EmpowerLicensingPlugin;
using Talrelor.Licensing.Wizard;
using Xunit;

namespace Talrelor.Tests
{
	/// <summary>
	/// Both licensing plug-ins, called as the wizard calls them, against the licence-server
	/// stand-in and its settings (stubs/OPTINTLib/OPTINTLib.xml).
	/// </summary>
	public class LicensingTests
	{
		public static IEnumerable<object[]> Plugins()
		{
			yield return new object[] { typeof(BreezeLicense) };
			yield return new object[] { typeof(EmpowerLicense) };
		}

		/// <summary>As the wizard starts: the plug-in is created and asked for its language first.</summary>
		private static ILicensePlugin Started(Type pluginType)
		{
			// Needs a public parameterless constructor; a type that does not implement
			// ILicensePlugin fails the cast.
			ILicensePlugin plugin = (ILicensePlugin)Activator.CreateInstance(pluginType);
			plugin.GetLanguageType();
			return plugin;
		}

		private static ILicensePlugin SignedIn(Type pluginType)
		{
			ILicensePlugin plugin = Started(pluginType);
			string service = "Local";
			// A refused sign-in fails the calling test here rather than inside a later call; the
			// service passed by ref is not read afterwards.
			Assert.True(plugin.Authenticate("system", "manager", ref service));
			return plugin;
		}

		private static string Text(Type pluginType, string name)
		{
			// The lookup uses the plug-in's own namespace and assembly, so each expected message
			// follows that plug-in's wording; GetString returns null for an unknown name.
			return new ResourceManager(pluginType.Namespace + ".Properties.Resource1", pluginType.Assembly).GetString(name);
		}

		[Theory, MemberData(nameof(Plugins))]
		public void GetLanguageType_MapsTheInstalledLanguageToACulture(Type pluginType)
		{
			Assert.Equal("ja-JP", ((ILicensePlugin)Activator.CreateInstance(pluginType)).GetLanguageType());
		}

		[Theory]
		[InlineData(typeof(BreezeLicense), "Use_Local")]
		[InlineData(typeof(EmpowerLicense), "")]
		public void LoginRequired_TellsTheWizardHowToSignIn(Type pluginType, string mode)
		{
			Assert.Equal(mode, Started(pluginType).LoginRequired());
		}

		[Theory, MemberData(nameof(Plugins))]
		public void ListServices_ListsEveryServiceUntilTheEndOfTheList(Type pluginType)
		{
			// The comparison is on the exact text, so the XML declaration, the absence of
			// whitespace and the order of the two services must all match.
			Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?><services><service>Local</service><service>EMPOWER_DB</service></services>",
				Started(pluginType).ListServices());
		}

		[Theory, MemberData(nameof(Plugins))]
		public void Authenticate_AdmitsOnlyAdministrators(Type pluginType)
		{
			// A valid sign-in is proven first, then the failures run on a fresh instance;
			// Assert.Throws<Exception> matches only the exact Exception type, not a subclass.
			SignedIn(pluginType);
			ILicensePlugin plugin = Started(pluginType);
			string service = "Local";
			Assert.Equal("NotVerified", Assert.Throws<Exception>(() => plugin.Authenticate("system", "wrong", ref service)).Message);
			Assert.Equal("NotAdmin", Assert.Throws<Exception>(() => plugin.Authenticate("analyst", "chromatography", ref service)).Message);
			// The credentials are the valid ones, so UnknownError here can only come from the
			// service name.
			service = "NoSuchService";
			Assert.Equal("UnknownError", Assert.Throws<Exception>(() => plugin.Authenticate("system", "manager", ref service)).Message);
		}

		[Theory, MemberData(nameof(Plugins))]
		public void GetInfoforNewLicense_SignsTheInstallationsProfile(Type pluginType)
		{
			XmlDocument request = new XmlDocument();
			// PreserveWhitespace must be set before LoadXml: dropping whitespace would change the
			// signed content and CheckSignature would then fail.
			request.PreserveWhitespace = true;
			request.LoadXml(SignedIn(pluginType).GetInfoforNewLicense());
			Assert.Equal("LAB-7F3A-0001", request.SelectSingleNode("/licenseRequest/limits/profile").InnerText);
			Assert.Equal("StandAlone", request.SelectSingleNode("/licenseRequest/limits/installation").InnerText);
			SignedXml signed = new SignedXml(request);
			signed.LoadXml((XmlElement)request.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
			// CheckSignature without arguments takes the key from the signature's own KeyInfo, so
			// this proves the request was not altered after signing, not who signed it.
			Assert.True(signed.CheckSignature());
		}

		[Theory, MemberData(nameof(Plugins))]
		public void AddLicenses_RefusesFilesWithoutOrWithAnotherProfile(Type pluginType)
		{
			ILicensePlugin plugin = SignedIn(pluginType);
			string noProfile = "<licenseActivation><limits><softwareType>EMPOWER3</softwareType></limits><products>"
				+ "<product name=\"01A\" serial=\"S-1\" startDate=\"2026-01-01T00:00:00\"><users>1</users></product></products></licenseActivation>";
			Assert.Equal(Text(pluginType, "INCORRECT_ACTIVATION_FILE"), Assert.Throws<Exception>(() => plugin.AddLicenses(noProfile)).Message);
			string otherProfile = noProfile.Replace("<limits>", "<limits><profile>ANOTHER-INSTALLATION</profile>");
			// Only the E_ACCESSDENIED part of the message is checked.
			Assert.Contains("E_ACCESSDENIED", Assert.Throws<Exception>(() => plugin.AddLicenses(otherProfile)).Message);
		}

		[Theory, MemberData(nameof(Plugins))]
		public void ListLicenses_ExportsTheDatabaseIdAndNoProducts(Type pluginType)
		{
			XmlDocument export = new XmlDocument();
			export.LoadXml(SignedIn(pluginType).ListLicenses());
			Assert.Equal("LAB-7F3A-0001", export.SelectSingleNode("/licenseExport/limits/profile/databaseID").InnerText);
			Assert.NotNull(export.SelectSingleNode("/licenseExport/products"));
			Assert.Null(export.SelectSingleNode("/licenseExport/products/product"));
		}

		[Theory, MemberData(nameof(Plugins))]
		public void ExportLicenses_NeedsAnInstalledBaseLicense(Type pluginType)
		{
			ILicensePlugin plugin = SignedIn(pluginType);
			// The ListLicenses output holds no product, so no base licence is found; the expected
			// message joins title and text with a colon and no space.
			Exception e = Assert.Throws<Exception>(() => plugin.ExportLicenses(plugin.ListLicenses()));
			Assert.Equal(Text(pluginType, "BASE_LICENSE_PROBLEM_TITLE") + ":" + Text(pluginType, "BASE_LICENSE_NOT_FOUND_DURING_DEACTVATE"), e.Message);
		}

		/// <summary>
		/// Builds the tree on an empty root from the given products and returns its single
		/// top-level row; Assert.Single fails the test on zero or several rows.
		/// </summary>
		private static LicenseViewData Display(Type pluginType, string products)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<licenseExport><limits><profile><databaseID>LAB-7F3A-0001</databaseID></profile></limits><products>" + products + "</products></licenseExport>");
			LicenseViewData tree = new LicenseViewData();
			Assert.True(Started(pluginType).BuildDisplayData(tree, doc));
			return Assert.Single(tree.Children);
		}

		[Fact]
		public void BuildDisplayData_Breeze_PutsProductsUnderTheBaseAndLocksItsOwn()
		{
			// Users shares serial B-1 with the base row and is expected disabled; Systems carries
			// B-2 and stays enabled. Breeze labels end in a space.
			LicenseViewData baseRow = Display(typeof(BreezeLicense),
				"<product><option>33</option><productOption>Base</productOption><serialNumber>B-1</serialNumber></product>"
				+ "<product><option>7</option><productOption>Users</productOption><serialNumber>B-1</serialNumber><users>5</users></product>"
				+ "<product><option>28</option><productOption>Systems</productOption><serialNumber>B-2</serialNumber><endDate>2027-06-30</endDate></product>");
			Assert.Equal("[Base] ", baseRow.Values[0]);
			Assert.Equal(new[] { "[Users] ", "[Systems] " }, baseRow.Children.ConvertAll(c => (string)c.Values[0]));
			Assert.False(baseRow.Children[0].IsEnabled);
			Assert.True(baseRow.Children[1].IsEnabled);
		}

		[Fact]
		public void BuildDisplayData_Empower_LocksTheBasesOwnAndTemporaryLicenses()
		{
			// Systems is expected as the first child although Dissolution precedes it in the
			// input; Systems shares the base's serial and IQOQ has an endDate, so both are
			// expected disabled, and these labels have no trailing space.
			LicenseViewData baseRow = Display(typeof(EmpowerLicense),
				"<product><option>12</option><productOption>Dissolution</productOption><serialNumber>E-2</serialNumber></product>"
				+ "<product><option>0</option><productOption>Base</productOption><serialNumber>E-1</serialNumber><systems>5</systems></product>"
				+ "<product><option>28</option><productOption>Systems</productOption><serialNumber>E-1</serialNumber><systems>5</systems></product>"
				+ "<product><option>17</option><productOption>IQOQ</productOption><serialNumber>E-3</serialNumber><endDate>2027-01-31</endDate></product>");
			Assert.Equal("[Base]", baseRow.Values[0]);
			Assert.Equal(new[] { "[Systems]", "[Dissolution]", "[IQOQ]" }, baseRow.Children.ConvertAll(c => (string)c.Values[0]));
			Assert.Equal(new[] { false, true, false }, baseRow.Children.ConvertAll(c => c.IsEnabled));
		}

		[Theory, MemberData(nameof(Plugins))]
		public void LicensingScheme_AllowsNothingWhenTheServerRefuses(Type pluginType)
		{
			ILicensePlugin plugin = SignedIn(pluginType);
			Assert.Equal(LicensingSchemeType.ALLOWS_NOTHING, plugin.WhichLicensingSchemeAllowed());
			Assert.False(plugin.IsNewLicensingFlag());
		}

		[Theory, MemberData(nameof(Plugins))]
		public void ClearAllLicenses_FailsWhenTheServerRefuses(Type pluginType)
		{
			// Here a refusal is reported as false, not as an exception as in Authenticate and
			// AddLicenses.
			Assert.False(SignedIn(pluginType).ClearAllLicenses(1));
		}
	}
}
