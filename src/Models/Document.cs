/*
 * Maps the XML element "document" and its child "incomingDocumentNumber" for XmlSerializer.
 */
using System.Xml.Serialization;

namespace LormeDor.Program.ExcelParser.Models
{
    [XmlRoot(ElementName = "document")]
    public class Document
    {
        [XmlElement(ElementName = "incomingDocumentNumber")]
        public string IncomingDocumentNumber { get; set; }
    }
}
