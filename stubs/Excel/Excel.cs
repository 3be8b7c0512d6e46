// Stand-in for Excel's type library, for machines where Excel is not installed. It declares only
// the types and members that src/ExcelProcessor.cs calls. Excel itself cannot run here, and
// ExcelProcessor releases every Excel object with Marshal.ReleaseComObject, which refuses any
// object that is not a real COM object, so no stand-in could carry a workbook through it: creating
// Application fails as Windows does when Excel is missing, and the other types are interfaces.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            // REGDB_E_CLASSNOTREG: class not registered.
            throw new COMException("Excel is not installed on this machine.", unchecked((int)0x80040154));
        }

        public Workbooks Workbooks { get; }

        public void Quit()
        {
        }
    }

    public interface Workbooks
    {
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter,
            object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);

        void Close();
    }

    public interface _Workbook
    {
        Sheets Worksheets { get; }

        void Save();

        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public interface Workbook : _Workbook
    {
    }

    public interface Sheets : IEnumerable
    {
        dynamic this[object Index] { get; }
    }

    public interface Worksheet
    {
        Range UsedRange { get; }

        Range Cells { get; }

        /// <summary>
        /// Range["A1"] goes through the default indexer of the range returned.
        /// </summary>
        Range Range { get; }
    }

    public interface Range : IEnumerable
    {
        /// <summary>
        /// Range[Cell1, Cell2] and Range["A1"] go through the default indexer of the range returned.
        /// </summary>
        Range Range { get; }

        Range Cells { get; }

        Range Rows { get; }

        Worksheet Worksheet { get; }

        int Count { get; }

        int Row { get; }

        int Column { get; }

        dynamic Value { get; set; }

        dynamic Value2 { get; set; }

        dynamic NumberFormat { get; set; }

        dynamic this[object RowIndex, object ColumnIndex = null] { get; set; }

        Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder,
            XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat);
    }

    public enum XlSearchDirection
    {
        xlNext = 1,
        xlPrevious = 2
    }
}
