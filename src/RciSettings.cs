/*
 * Plain data classes that XmlSerializer maps to XML: Updates holds a version and URL, and
 * RciSettings holds processing flags and two identifiers under an RCI_Settings root.
 */
using System;
using System.Xml.Serialization;

namespace PelroVo
{
    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute("Updates")]
	public class Updates
	{
	  [XmlElement("Version", IsNullable = false)]
	  public string Version;

    [XmlElement("URL", IsNullable = false)]
	  public string Url;

	}

    [System.Serializable]
    [System.Xml.Serialization.XmlRootAttribute("RCI_Settings")]
	public class RciSettings
	{
	  [XmlElement("post_process", IsNullable = false)]
	  public int PostProcess;

    /// <summary>
    /// IsNullable true makes XmlSerializer write a null value as an empty element marked xsi:nil,
    /// instead of leaving the element out.
    /// </summary>
    [XmlElement("entryid", IsNullable = true)]
	  public string Entryid;

    [XmlElement("storeid", IsNullable = true)]
	  public string Storeid;

    [XmlElement("acknowledge", IsNullable = false)]
	  public bool Acknowledge;

    [XmlElement("sent_items", IsNullable = false)]
	  public bool SentItems;
	}
}
