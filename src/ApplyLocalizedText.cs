/*
 * Swaps a Text component's content for a localized string, using the component's own text as the
 * lookup id. On the first PopulateText call the original text is stored in ID. Later calls restore
 * it first, then substitute localizationKey, look the result up, convert line breaks, optionally
 * uppercase it and apply the language font. Injection in Start must come before any population,
 * because the lookup and the font both come from the injected localization.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CakewalkIoC.Injection;

[RequireComponent(typeof(Text))]
public class ApplyLocalizedText : MonoBehaviour {

    [Dependency]
    public Localization localization { get; set; }

    [SerializeField]
    private bool MakeUppercase = false;
    [SerializeField]
    private bool useLocalizedFont = true;

    private Text TextComponent;
    private string _localizationKey;
    private string ID;
    private bool startHasHappened = false;

    void Start() {
        // Fills localization, which PopulateText uses right below, so the order matters.
        this.Inject();

        PopulateText();
		// Set only after the first population, so assigning localizationKey earlier just stores it
		// and Start applies it.
		startHasHappened = true;
    }

    void Reset() {
        SetupTextComponent();
    }

    void SetupTextComponent() {
        TextComponent = RGCommon.Find.ComponentOnGameObject<Text>(this);
    }

    public string localizationKey {
        get {
            return _localizationKey;
        }
        set {
            _localizationKey = value;
            if (startHasHappened)
            	PopulateText();
        }
    }

    public void PopulateText() {
        if (TextComponent == null) {
            SetupTextComponent();
        }

        // The id is captured once and restored on each later call, so repopulating never looks up
        // already translated text.
        if (ID == null || ID == string.Empty) {
            ID = TextComponent.text;
        }
        else {
            TextComponent.text = ID;
        }

        // Substitution runs before lookup, so the key becomes part of the id: text "Item_{0}" with
        // key "Sword" looks up "Item_Sword".
        if (localizationKey != null && TextComponent.text.Contains("{0}")) {
            TextComponent.text = TextComponent.text.Replace("{0}", localizationKey);
        }

        try {
            TextComponent.text = localization.GetString(TextComponent.text);
        }
        catch (Exception e) {
            // Rethrown with the GameObject name, so a missing id can be traced to its object.
            throw new Exception(gameObject.ToString(), e);
        }

        // Table cells hold a literal backslash-n; it becomes a real line break after lookup and
        // before uppercasing would turn it into backslash-N.
        TextComponent.text = TextComponent.text.Replace("\\n", Environment.NewLine);

        if (MakeUppercase) {
            TextComponent.text = TextComponent.text.ToUpper();
        }

        if (useLocalizedFont) {
            TextComponent.font = localization.GetLanguageFont();
        }
    }
}
