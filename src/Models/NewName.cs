/*
 * Wraps one replacement name in an object whose Name property can be bound and edited.
 */
namespace LormeDor.Program.ExcelParser.Models
{
    public class NewName
    {
        public string Name { get; set; }
    }
}
