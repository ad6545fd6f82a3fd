/*
 * Tests the Localization service and ApplyLocalizedText against the shipped English table and an
 * "xx" table written before each test and deleted after it. The tests cover filled texts, line
 * breaks in uppercase labels, a language choice kept across a restart, fallback to English and
 * weight formats.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest, IDisposable
{
	// A second language table, made for the test next to the shipped English one.
	static readonly string testLanguage = Path.Combine(AppContext.BaseDirectory, "Resources", "Strings", "xx");

	public LocalizationTests()
	{
		// Invariant culture keeps the decimal point a dot in the formatted weights.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Directory.CreateDirectory(testLanguage);
		// The doubled backslash writes a literal backslash-n into the Two_Lines cell.
		File.WriteAllText(Path.Combine(testLanguage, "Strings.csv"), "Key,Text\nDialog_You,Du\nGUI_kg_abbreviation,kg\nTwo_Lines,one\\ntwo\n");
	}

	public void Dispose()
	{
		Directory.Delete(testLanguage, true);
	}

	[Fact]
	public void ApplyLocalizedTextFillsItsText()
	{
		Service<Localization>().SetLanguage("en");
		Text text = Make<Text>("Label");
		text.text = "Dialog_You";
		text.gameObject.AddComponent<ApplyLocalizedText>();
		Frames();
		Assert.Equal("You", text.text);
		Assert.Same(Service<Localization>().GetLanguageFont(), text.font);

		// An uppercase label breaks its line where the table's cell holds a backslash-n.
		Service<Localization>().SetLanguage("xx");
		Text lines = Make<Text>("Lines");
		lines.text = "Two_Lines";
		ApplyLocalizedText apply = lines.gameObject.AddComponent<ApplyLocalizedText>();
		// MakeUppercase is private, so it is set through reflection.
		typeof(ApplyLocalizedText).GetField("MakeUppercase", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(apply, true);
		Frames();
		Assert.Equal("ONE" + Environment.NewLine + "TWO", lines.text);
	}

	[Fact]
	public void ChosenLanguageIsKeptOverARestartAndAnUnknownOneFallsBackToEnglish()
	{
		Localization localization = Service<Localization>();
		int changes = 0;
		localization.changeLanguageNotification.AddListener(() => changes++);
		localization.SetLanguage("xx");
		Assert.Equal(1, changes);
		Assert.Equal("Du", localization.GetString("Dialog_You"));

		// Reruns the GameTest constructor: the container and the instance listeners are reset,
		// while the same class keeps its persistent folder, so the new Localization must read the
		// saved choice.
		new LocalizationTests(); // a new process on the same persistent folder
		localization = Service<Localization>();
		Assert.Equal("xx", localization.CurrentLanguangId);
		Assert.Equal("Du", localization.GetString("Dialog_You"));

		localization.SetLanguage("qq");
		Assert.Equal("en", localization.CurrentLanguangId);
		Assert.Equal("You", localization.GetString("Dialog_You"));
		Assert.Throws<ArgumentException>(() => localization.GetString("No_Such_Key"));
	}

	[Fact]
	public void WeightsArePoundsInEnglishAndKilogramsOtherwise()
	{
		Localization localization = Service<Localization>();
		localization.SetLanguage("xx");
		// Worked numbers: 1.5 kg prints as 1.50 kg; in English, 1 kg gives 2.20 lbs and 1.5 kg
		// gives 3.31, each with two decimals.
		Assert.Equal("1.50\u202Fkg", localization.FormatWeight(1.5f));
		Assert.Equal("1.50", localization.FormatWeightWithoutUnit(1.5f));
		localization.SetLanguage("en");
		Assert.Equal("2.20\u202Flbs", localization.FormatWeight(1f));
		Assert.Equal("3.31", localization.FormatWeightWithoutUnit(1.5f));
	}
}
