/*
 * Defines the XML shape that LocalizationManager deserializes. The root is stringresources,
 * holding a strings list of string elements. Each element carries an id attribute and one child
 * element per language code, and the field names must match the codes LocalizationManager reads by
 * reflection.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer {
    [XmlArray("strings"), XmlArrayItem("string")]
    public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}

public class XMLLocalizedStringNode {
    [XmlAttribute("id")]
    public string id;
    public string en;
    public string sk;
    public string es;
    public string pt;
    public string it;
    public string de;
    public string fr;
    public string chn;
    public string chns;
}
