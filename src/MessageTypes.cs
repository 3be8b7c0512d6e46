/*
 * Two message kinds: Info and Error.
 */
namespace LormeDor.Program.ExcelParser
{
    public enum MessageTypes
    {
        Info,
        Error
    }
}
