/*
 * XmlSerializer mapping for a root element "incomingInvoiceDtoes" that wraps a single "document"
 * element.
 */
using System.Xml.Serialization;

namespace LormeDor.Program.ExcelParser.Models
{
    [XmlRoot(ElementName = "incomingInvoiceDtoes")]
    public class IncomingInvoiceDtoes
    {
        [XmlElement(ElementName = "document")]
        public Document Document { get; set; }
    }
}
