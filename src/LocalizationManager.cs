/*
 * Loads every localized string from an XML resource into one dictionary per language, and serves
 * lookups in the current language. init must run before GetText. It creates the outer dictionary,
 * fills it through initStrings, and maps a Unity language name such as "German" to a code such as
 * "de", with "en" as the fallback. A lookup that misses a language or ID returns an empty string
 * instead of throwing. GetApplicationSystemLanguage supplies the language name from the Java
 * default Locale, and returns Unity's system language when that call fails.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager {

    #region Singleton

    public static LocalizationManager instance;

    /// <summary>
    /// Creates the single instance lazily on first access, with no locking.
    /// </summary>
    public static LocalizationManager i {
        get {
            if (instance == null) {
                instance = new LocalizationManager();
            }
            return instance;
        }
    }

    #endregion

    /// <summary>
    /// These codes are used as field names of XMLLocalizedStringNode, because initStrings reads
    /// those fields by reflection.
    /// </summary>
    private string[] languages = new string[6] { "en", "de", "fr", "es", "pt", "it" };
    private Dictionary<string, Dictionary<string, string>> localizedContent;
    private Dictionary<string, string> unityLanguages = new Dictionary<string, string>();
    private string _currentLanguage = "en";

    public LocalizationManager() {
        unityLanguages.Add("English", "en");
        unityLanguages.Add("German", "de");
        unityLanguages.Add("French", "fr");
        unityLanguages.Add("Spanish", "es");
        unityLanguages.Add("Portuguese", "pt");
        unityLanguages.Add("Italian", "it");
    }

    // Method that returns the localized text for the given ID
    public string GetText(string ID) {
        try {
            // Only a missing language or ID is caught here; the dictionary itself exists only
            // after init has run.
            return localizedContent[_currentLanguage][ID];
        } catch (KeyNotFoundException) {
            return string.Empty;
        }
    }

    public string GetText(string language, string ID) {
        try {
            return localizedContent[language][ID];
        } catch (KeyNotFoundException) {
            return string.Empty;
        }
    }

    // Initialize the localizedContent by loading the xml file and deserializing its content
    public void initStrings() {
        XmlSerializer serializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));

        TextAsset textXml = Resources.Load("localized_texts/text") as TextAsset;
        Stream stream = new MemoryStream(textXml.bytes, false);
        XMLLocalizedStringContainer xmlLocalizedStringContainer = serializer.Deserialize(stream) as XMLLocalizedStringContainer;
        stream.Close();

        for (int i = 0; i < languages.Length; i++) {
            Dictionary<string, string> localized = new Dictionary<string, string>();
            string tLanguage = languages[i];
            for (int j = 0; j < xmlLocalizedStringContainer.xmlLocalizedStringNodes.Count; j++) {
                Type t = xmlLocalizedStringContainer.xmlLocalizedStringNodes[j].GetType();
                var fiLocalized = t.GetField(tLanguage);
                string totranslate = (string)fiLocalized.GetValue(xmlLocalizedStringContainer.xmlLocalizedStringNodes[j]);
                // The XML id becomes the key, so two nodes with the same id make Add throw.
                localized.Add(xmlLocalizedStringContainer.xmlLocalizedStringNodes[j].id, totranslate);
            }
            // Adding the same language twice would throw, which is why init builds a new outer
            // dictionary before calling this.
            localizedContent.Add(tLanguage, localized);
        }
    }

    // Method that return the current language of the device 
    public static SystemLanguage GetApplicationSystemLanguage() {
        string systemLanguage = "English";
        try {
            AndroidJavaClass cls_Locale = new AndroidJavaClass("java/util/Locale");
            AndroidJavaObject locale = cls_Locale.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject usLocale = cls_Locale.GetStatic<AndroidJavaObject>("US");
            // Passing the US locale returns the language name in English, such as "German", which
            // matches a SystemLanguage member name.
            systemLanguage = locale.Call<string>("getDisplayLanguage", usLocale);
        } catch {
            return Application.systemLanguage;
        }

        SystemLanguage ApplicationSystemLanguage;
        try {
            // A name with no matching SystemLanguage member becomes Unknown. Its name "Unknown" is
            // then not found in unityLanguages, so init uses "en".
            ApplicationSystemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), systemLanguage);
        } catch {
            ApplicationSystemLanguage = SystemLanguage.Unknown;
        }

        return ApplicationSystemLanguage;
    }

    // Initialize the localizedContent and set the application language
    public void init(string currentLanguage) {
        localizedContent = new Dictionary<string, Dictionary<string, string>>();
        initStrings();
        string language;
        // Example: "Spanish" becomes "es", while "Chinese" or "Unknown" falls back to "en".
        if (unityLanguages.TryGetValue(currentLanguage, out language)) {
            _currentLanguage = language;
        } else {
            _currentLanguage = "en";
        }
    }
}
