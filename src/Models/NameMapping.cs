/*
 * Pairs a name found in the file with the replacement chosen for it. An empty or null NewName
 * counts as not yet mapped.
 */
namespace LormeDor.Program.ExcelParser.Models
{
    public class NameMapping
    {
        /// <summary>
        /// Used by object initializers and by JSON deserialization.
        /// </summary>
        public NameMapping()
        {

        }

        public NameMapping(string currentName, string newName)
        {
            CurrentName = currentName;
            NewName = newName;
        }

        public string CurrentName { get; set; }
        public string NewName { get; set; }
    }
}
