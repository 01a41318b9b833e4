using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Recar2.Protection;
using Xunit;

namespace Recar2.Tests.DalledorUI
{
	// Job: the language of the user interface. A control whose text is a %string id% takes the
	// string of the current locale, and takes the new one when the language is switched; the
	// product's own strings come from the English locale file embedded in the parts.
	public class LanguageTests
	{
		private sealed class Strings : ILocaleSource
		{
			private readonly string _greeting;

			public Strings(string greeting) => _greeting = greeting;

			public void Load(ILocaleLoadContext context) => context.SetString("Tests.Framework.Greeting", _greeting);
		}

		[Fact]
		public void LocalizedControlFollowsTheCurrentLanguage()
		{
			var english = CultureInfo.GetCultureInfo("en-GB");
			var german = CultureInfo.GetCultureInfo("de-DE");
			Locales.AddLocaleSource(english, new Strings("Hello"));
			Locales.AddLocaleSource(german, new Strings("Hallo"));
			var previous = Locale.Current;
			try
			{
				Locale.Current = Locales.Known.First(l => l.Culture.Equals(english));
				using (var label = new Label { Text = "%Tests.Framework.Greeting%" })
				{
					label.Localize();
					Assert.Equal("Hello", label.Text);

					Locale.Current = Locales.Known.First(l => l.Culture.Equals(german));
					Assert.Equal("Hallo", label.Text);
				}
			}
			finally
			{
				Locale.Current = previous;
			}
		}

		[Fact]
		public void FormsAndErrorCodesTakeTheirTextsFromTheEmbeddedLocale()
		{
			using (var form = new BaseSetupForm())
			{
				Assert.Equal("Apply", form.Controls.Find("_btnApply", true).Single().Text);
			}
			Assert.Equal("The licence file is not found.",
				new ProtectionException(ProtectionErrorCode.LicenseFileNotFound).DisplayMessage);
		}

		private static string Words(string text) =>
			Regex.Replace(Regex.Replace(text, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])|(?<=[A-Za-z])(?=[0-9])", " "), "[^A-Za-z0-9]+", " ").Trim().ToLowerInvariant();

		[Fact]
		public void NoEnglishStringIsADesignerNameOrAnIdInWords()
		{
			using var stream = typeof(BaseSetupForm).Assembly.GetManifestResourceStream("Recar2.Parts.Locale(en-US).xml");
			var idsInWords = XDocument.Load(stream).Descendants("String")
				.Where(s => Words((string)s.Attribute("Id")) is var id && Words(s.Value) is var text && text.Length > 0 && (
					// "%label23%" of a designer shown as "Label 23", "Page 1", "Label 30 tip"
					Regex.IsMatch(text, "[0-9]") && id.EndsWith(text) ||
					// a message, title, tip, column header or category that is its id in words
					text == id && Regex.IsMatch(id, " (message|text|title|caption|tip|description|hint|column|category)$|^(tip|msg) ")))
				.Select(s => (string)s.Parent.Attribute("Id") + "." + (string)s.Attribute("Id"));
			Assert.Empty(idsInWords);
		}
	}
}
