using System;
using System.Drawing;

namespace RenleZa
{
    public enum ProgramType { PA, WA, GraphingLibrary }

    /// <summary>
    /// The per-program context handed to every dialog: settings, interface language and registration.
    /// </summary>
    public class StaticVariables
    {
        public Settings settings;
        public LanguageType languageType = LanguageType.English;
        public string regName = "";
        public RegistrationType regType = RegistrationType.Free;
        public string startupPath;
        public Color bgColor = Settings.BACKGROUND_COLOR;
        public bool isCollage;
        public bool logging;
        public bool showEffectSettingsMessage = true;

        public StaticVariables(ProgramType programType, string startupPath)
        {
            this.startupPath = startupPath;
            settings = new Settings(programType);
        }

        /// <summary>The LP column of the interface language; one value with languageType.</summary>
        public int language
        {
            get { return (int)languageType; }
            set { languageType = (LanguageType)value; }
        }
    }
}

/// <summary>
/// Interface languages, valued as LP's text columns. Global like the callers that have no using of RenleZa.
/// </summary>
public enum LanguageType
{
    English, Dutch, German, French, Spanish, Portuguese, Italian, Russian, Polish, Japanese, Arabic, Turkish, Unknown,
    LANGUAGE_ENGLISH = English, LANGUAGE_DUTCH = Dutch, LANGUAGE_GERMAN = German, LANGUAGE_FRENCH = French,
    LANGUAGE_SPANISH = Spanish, LANGUAGE_PORTUGUESE = Portuguese, LANGUAGE_ITALIAN = Italian, LANGUAGE_RUSSIAN = Russian,
    LANGUAGE_POLISH = Polish
}
