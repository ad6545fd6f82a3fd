/*
 * Loads a language's id-to-string table from a CSV resource and serves lookups, speaker names,
 * weight formatting and the matching font. The constructor loads both fonts and picks the start
 * language: an id saved in a text file under persistentDataPath, or else one mapped from the
 * system language. SetLanguage replaces the dictionary, saves the id, dispatches
 * changeLanguageNotification and reports the language to tracking. If the requested table fails to
 * load, it falls back to English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CakewalkIoC.Signal;

/**
@brief Source of truth of the string to display to the user rather than hardcoding them. 

@usage Look under "SelroRio/Resources/Strings/<YOUR LANUAGE CODE FOLDER>/Strings.csv" for the list of available string keys

For each UI object you wish to display text in, make sure it has a ApplyLocalizedText.cs on it. This will look up the correct string by using the
key you pass in and update the text object to have the display values. 


*/
public class Localization {
    private const string DefaultLanguageSetting = "en";

    private Dictionary<string, string> strings;

    private LanguageSetting currentLanguageSetting;
    /// <summary>
    /// The saved id lives in this directory plus languageFileName; SaveLanguageSetting creates the
    /// directory when it is missing.
    /// </summary>
    private string languageCataloguePath = Application.persistentDataPath + "/LanguageSetting/";
    private string languageFileName = "userLanguage";

    private Font defaultFont;
    private Font chineseFont;

    private RGOmniataTracking tracking;

    public readonly int chineseFontSizeMultiplier = 2;

    /// <summary>
    /// Dispatched at the end of each completed SetLanguage, after the table and current setting are
    /// replaced, so listeners read the new state.
    /// </summary>
    public Signal changeLanguageNotification {
        get;
        private set;
    }

    public Localization(RGOmniataTracking tracking) {
        this.tracking = tracking;
        strings = new Dictionary<string, string>();
        defaultFont = (Font)Resources.Load("Fonts/light_pixel-7", typeof(Font));
        chineseFont = (Font)Resources.Load("Fonts/mini-jian-caocuyuan", typeof(Font));
        changeLanguageNotification = new Signal();

        // This calls SetLanguage, which dispatches the signal and calls tracking, so both must be
        // assigned first, as they are above.
        SetStartLanguage();
    }

    public string CurrentLanguangId {
        get { return currentLanguageSetting.languageId; }
    }

    public string GetString(string id) {
        // Carriage returns, line feeds, tabs and vertical tabs are stripped, so "GUI_Ok\r\n"
        // matches "GUI_Ok". An unknown id throws instead of returning the id.
        id = id.Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty).Replace("\v", string.Empty);

        string results;
        if (!strings.TryGetValue(id, out results)) {
            throw new ArgumentException(string.Format("Cannot find localized string with id: {0}", id));
        }

        return ReplaceSpecialChars(results);
    }

    public string GetSpeakerName(string speakerID) {
        string speakerName = string.Empty;

        // Known speaker ids map to fixed table keys and throw if those keys are missing; any other
        // id yields an empty name.
        switch (speakerID) {
            case "Player":
                speakerName = GetString("Dialog_You");
                break;
            case "Shopkeep1":
                speakerName = GetString("Dialog_JimBob");
                break;
            case "Shopkeep2":
                speakerName = GetString("Dialog_DharmaMae");
                break;
            case "Boss":
                speakerName = GetString("Dialog_Boss");
                break;
            default:
                speakerName = string.Empty;
                break;
        }

        return speakerName;
    }


    private void SetStartLanguage() {
        LanguageSetting setting = LoadLanguageSetting();
        if (setting == null) {
            SetLanguage(GetDefaultLanguage());
        } else {
            SetLanguage(setting.languageId);
        }
    }

    public void SetLanguage(string languageId) {
        string filePath = string.Format("Strings/{0}/Strings", languageId);
        RGCommon.CSVTable csvFile = new RGCommon.CSVTable();

        try {
            csvFile.LoadFromResources(filePath);
        }
        catch (Exception e) {
            // The fallback load is not wrapped, so if the English table also fails, the exception
            // propagates. languageId is reset so English is what gets saved and dispatched.
            Debug.LogWarning(String.Format("Localization.cs::SetLanguage: Could not load Strings.csv for language {0}.\n {1}", languageId, e.ToString()));
            languageId = DefaultLanguageSetting;
            filePath = "Strings/en/Strings";
            csvFile.LoadFromResources(filePath);
        }

        // Cleared only after a table has loaded. Column 0 is the id and column 1 the text; a
        // duplicate id makes Add throw, which is reported as an IOException with the zero-based
        // row index.
        strings.Clear();

        for (int index = 0; index < csvFile.NumRows; index++) {
            try {
                RGCommon.CSVTable.Row row = csvFile.GetRow(index);
                strings.Add(row.GetColumn(0), row.GetColumn(1));
            }
            catch (Exception e) {
                throw new IOException(string.Format("Failed parsing language file {0}. Error at line {1}", filePath, index), e);
            }
        }

        // Assigned before saving, dispatching and tracking, because all three read it.
        this.currentLanguageSetting = new LanguageSetting { languageId = languageId };
        SaveLanguageSetting();

        changeLanguageNotification.Dispatch();
        tracking.TrackLanguageEvent(this.currentLanguageSetting.languageId);
    }

    private string GetDefaultLanguage() {
        SystemLanguage systemLanguage = Application.systemLanguage;

        // Catalan uses the Spanish table, and any unlisted system language gets English.
        switch (systemLanguage) {
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.Catalan:
                return "es";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Chinese:
                return "zh";
            default:
                // Default to English
                return "en";
        }
    }

    public string FormatWeight(float kilograms) {
        // Only the exact id "en" shows pounds: 2 kg becomes 4.40924, formatted "4.41" followed by
        // a narrow no-break space and the pound abbreviation. Every other language shows
        // kilograms.
        if (this.currentLanguageSetting.languageId == "en") {
            return KilogramsToPounds(kilograms).ToString("#0.00\u202F") + GetString("GUI_lbs_abbreviation");
        }

        return kilograms.ToString("#0.00\u202F") + GetString("GUI_kg_abbreviation");
    }

    public string FormatWeightWithoutUnit(float kilograms) {
        if (this.currentLanguageSetting.languageId == "en") {
            // Same unit choice as FormatWeight, with two decimals and no unit text.
            return KilogramsToPounds(kilograms).ToString("#0.00");
        }

        return kilograms.ToString("#0.00");
    }

    private static float KilogramsToPounds(float kgs) {
        return kgs * 2.20462f;
    }

    private void SaveLanguageSetting() {
        try {
            if (!Directory.Exists(languageCataloguePath)) {
                Directory.CreateDirectory(languageCataloguePath);
            }
            // The file holds only the bare id as text. Failures are logged, not thrown, so a
            // language change still completes without being saved.
            File.WriteAllText(languageCataloguePath + languageFileName, currentLanguageSetting.languageId);
        } catch (Exception e) {
            Debug.LogError("Unable to save language setting: " + e);
        }
    }

    private LanguageSetting LoadLanguageSetting() {
        string path = languageCataloguePath + languageFileName;
        if (!File.Exists(path)) {
            return null;
        }

        try {
            // Trimmed so a trailing newline does not become part of the id. An empty file or a
            // read error returns null, which leads to the system-language default.
            string languageId = File.ReadAllText(path).Trim();
            if (languageId != string.Empty) {
                return new LanguageSetting { languageId = languageId };
            }
        } catch (Exception e) {
            Debug.LogError("Unable to deserialize saved language setting: " + e);
        }

        return null;
    }

    public Font GetLanguageFont() {
        // Only "zh" gets the Chinese font; every other id uses the default font.
        switch (this.CurrentLanguangId) {
            case "zh":
                return chineseFont;
        }

        return defaultFont;
    }


    public string ReplaceSpecialChars(string text) {
        if (this.CurrentLanguangId == "zh") {
            // Applied to each looked-up string while Chinese is active, so full-width punctuation
            // comes back as ASCII plus a space: "你好！" becomes "你好! ".
            return text.Replace("。", ". ")
                       .Replace("，", ", ")
                       .Replace("！", "! ")
                       .Replace("？", "? ");
        }
        return text;
    }


    /// <summary>
    /// Holds only the language id; a new instance is made on load and on each SetLanguage.
    /// </summary>
    [Serializable]
    private class LanguageSetting {
        public string languageId;
    }
}
