/*
 * Opens an Excel workbook through COM automation, reads and rewrites text in the first worksheet,
 * saves it and shuts Excel down again. Each public call runs on a background task and follows the
 * same order: OpenFile launches Excel and caches the first sheet's used range, the work is done,
 * and CloseFile releases the COM objects. GetCurrentNames collects distinct item names from the
 * blocks under the expense header. Process renames items, blanks zero amounts, expands a
 * configured prefix, swaps invoice numbers for values fetched through ApiClient, and then saves.
 * The COM fields are shared state, so calls must not overlap.
 */
using LormeDor.Program.ExcelParser.ViewModels;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using LormeDor.Program.ExcelParser.Models;

namespace LormeDor.Program.ExcelParser
{
    public class ExcelProcessor : IDisposable
    {
        private readonly string _filePath;
        /// <summary>
        /// These COM handles live between OpenFile and CloseFile. They are set together and cleared
        /// together, and _fileIsOpened tells CloseFile whether they are live.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application _application;
        private Workbooks _workbooks;
        private Workbook _workbook;
        private Sheets _worksheets;
        private Range _usedRange;
        private bool _fileIsOpened;

        private ProgressWindowViewModel _progressWindow;

        /// <summary>
        /// Header texts that mark the ends of the sections searched for in the first sheet. IsEqual
        /// and IsCellContainsHeader compare them ignoring case.
        /// </summary>
        private readonly string _zeroValueChangingRangeFirstCellHeader = "сумма по документу";
        private readonly string _zeroValueChangingRangeLastCellHeader = "документов";
        private readonly string _expenseRangeFirstCellHeader = "расход";
        private readonly string _expenseRangeIntermediateCellHeader = "наименование";
        private readonly string _expenseRangeLastCellHeader = "итого по расходу";
        private readonly string _incomingRangeFirstCellHeader = "приход";
        private readonly string _incomingRangeLastCellHeader = "итого по приходу";
        /// <summary>
        /// When a mapping's new name equals this marker, the item keeps its current name.
        /// </summary>
        private readonly string _dontChangeNameAttribute = "Не изменять";

        /// <summary>
        /// Only the path is stored, so each public call starts its own Excel instance in OpenFile.
        /// </summary>
        public ExcelProcessor(string filePath)
        {
            _filePath = filePath;
        }

        public async Task<List<string>> GetCurrentNames()
        {
            // The list is captured by the task's lambda, so it is still empty if anything inside
            // the try throws.
            List<string> currentNames = new List<string>();
            await Task.Run(() =>
            {
                try
                {
                    OpenFile(_filePath);
                    var expenseRange = GetRange(_expenseRangeFirstCellHeader, _expenseRangeLastCellHeader);
                    var expenseIntermediateRanges = GetIntermediateExpenseRanges(expenseRange);

                    currentNames = GetDistinctCellValues(expenseIntermediateRanges);
                    CloseFile();
                }
                catch (Exception e)
                {
                    Logger.Current.LogError("Что-то пошло не так при получении списка названий из файла." +
                                            "\nСкорее всего в нем в первой колонке нет слов 'расход' и 'итого по расходу', или 'приход' и 'итого по приходу'");
                    Logger.Current.LogError(e.ToString());
                    // CloseFile is guarded by _fileIsOpened, so calling it here is harmless when
                    // the failure came before or after the file was opened.
                    CloseFile();
                }
            });

            return currentNames;
        }

        public async Task Process(List<NameMapping> nameMappings)
        {
            // Every Excel and API call inside blocks, so the whole sequence runs off the caller's
            // thread.
            await Task.Run(() =>
            {
                try
                {
                    OpenFile(_filePath);
                    Logger.Current.LogInfo("Файл открыт.");
                    _progressWindow = new ProgressWindowViewModel();
                    _progressWindow.ShowWindow();

                    // Names are replaced before invoice numbers, and Save runs only after both
                    // steps succeed. A failure skips the save and the changes are discarded when
                    // the file closes.
                    ReplaceNames(nameMappings);

                    ChangeInvoiceNumbers();

                    _progressWindow.CloseWindow();
                    _workbook.Save();
                    Logger.Current.LogInfo("Файл сохранен и закрыт.");
                }
                catch (Exception e)
                {
                    Logger.Current.LogError("Что-то пошло не так при обработке файла.");
                    Logger.Current.LogError(e.ToString());
                    // The window may not exist yet if OpenFile threw.
                    _progressWindow?.CloseWindow();
                }
                finally
                {
                    CloseFile();
                    // Forces collection of the COM wrappers for the ranges and cells obtained in
                    // the loops, which are not released one by one.
                    GC.Collect();
                }
            });
        }

        private void OpenFile(string filePath)
        {
            _application = new Microsoft.Office.Interop.Excel.Application();
            _workbooks = _application.Workbooks;
            _workbook = _workbooks.Open(filePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, 
                Type.Missing, Type.Missing);
            _worksheets = _workbook.Worksheets;
            // COM collections are 1-based, so this is the first worksheet, and every later search
            // is limited to its used range.
            var worksheet = (Worksheet)_worksheets[1];
            _usedRange = worksheet.UsedRange;
            _fileIsOpened = true;
        }

        private void CloseFile()
        {
            if (_fileIsOpened)
            {
                // Objects are released from child to parent before Quit; otherwise references left
                // behind can keep the Excel process running.
                foreach (var sheet in _worksheets)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sheet);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(_worksheets);
                _worksheets = null;

                ((_Workbook)_workbook).Close(Type.Missing, Type.Missing, Type.Missing);
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbook);
                _workbook = null;

                _workbooks.Close();
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_workbooks);
                _workbooks = null;

                _application.Quit();
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_application);
                _application = null;

                _fileIsOpened = false;
            }
        }

        public void Dispose()
        {
            CloseFile();
        }

        /// <summary>
        /// Both headers are found by their first match, and the result is the rectangle between the
        /// two cells. For example, headers at A10 and A40 give A10:A40.
        /// </summary>
        private Range GetRange(string firstCellHeader, string lastCellHeader)
        {
            Range firstCell = _usedRange.Find(firstCellHeader, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);

            Range lastCell = _usedRange.Find(lastCellHeader, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                XlSearchDirection.xlNext, Type.Missing, Type.Missing, Type.Missing);

            return _usedRange.Range[firstCell, lastCell];
        }

        /// <summary>
        /// Walks the cells of the expense section and cuts out the blocks of item rows. For
        /// example, a header cell at A10 with an item at A11 opens a block at A11. A later
        /// "наименование" or closing header at A15 closes it at A14, giving A11:A14. A header that
        /// sits directly on top of another header opens no block, so empty blocks are never added.
        /// </summary>
        private List<Range> GetIntermediateExpenseRanges(Range cells)
        {
            var expenseIntermediateRanges = new List<Range>();
            Range intermediateRange = null;

            foreach (Range cell in cells)
            {
                if (cell?.Value != null)
                {
                    string cellValue = cell.Value as string;

                    if (IsEqual(cellValue, _expenseRangeFirstCellHeader))
                    {
                        var belowCell = _usedRange.Worksheet.Cells[cell.Row + 1, cell.Column];

                        if (!IsCellContainsHeader(belowCell))
                        {
                            intermediateRange = belowCell;
                            continue;
                        }
                    }

                    if (intermediateRange != null)
                    {
                        if (IsEqual(cellValue, _expenseRangeIntermediateCellHeader) ||
                            IsEqual(cellValue, _expenseRangeLastCellHeader))
                        {
                            var upperCell = _usedRange.Worksheet.Cells[cell.Row - 1, cell.Column];

                            if (!IsCellContainsHeader(upperCell))
                            {
                                var range = _usedRange.Range[intermediateRange, upperCell];

                                expenseIntermediateRanges.Add(range);

                                intermediateRange = null;
                            }
                        }
                    }
                }
            }

            return expenseIntermediateRanges;
        }

        private void ReplaceNames(List<NameMapping> nameMappings)
        {
            Range expenseRange = GetRange(_expenseRangeFirstCellHeader, _expenseRangeLastCellHeader);
            var worksheetCells = _usedRange.Worksheet.Cells;

            // Iteration goes row by row across every cell of the section rectangle.
            foreach (Range cell in expenseRange)
            {
                // Comparison is against the cell's text, so only text cells with an exact,
                // case-sensitive match are renamed; numbers and dates match nothing.
                var nameMapping = nameMappings.FirstOrDefault(x => x.CurrentName == (cell?.Value as string));
                if (nameMapping != null)
                {
                    if (nameMapping.NewName == _dontChangeNameAttribute)
                    {
                        // This changes the caller's mapping object, so later matches for this name
                        // take the plain path and write the name back unchanged.
                        nameMapping.NewName = nameMapping.CurrentName;
                    }
                    worksheetCells[cell.Row, cell.Column] = nameMapping.NewName;
                }

                // This reads the cell again after any rename, so the check sees the new name.
                string value = cell.Value as string;
                // Lower-casing first makes the match ignore case. A hit blanks column AF on the
                // same row.
                if (!string.IsNullOrEmpty(value) && value.ToLower().Contains("реализация"))
                {
                    _usedRange.Worksheet.Range[$"AF{cell.Row}"].Value2 = string.Empty;
                }
            }

            Logger.Current.LogInfo("Названия заменены.");
            Logger.Current.LogInfo("Значения удалены для статей 'Реализация'");

            Range zeroValueChangingRange = GetRange(_zeroValueChangingRangeFirstCellHeader, _zeroValueChangingRangeLastCellHeader);
            foreach (Range cell in zeroValueChangingRange)
            {
                // A numeric zero converts to "0", so both the number 0 and the text "0" end up as
                // an empty cell. Any other value is left as it is.
                dynamic documentAmountValue =  Convert.ToString(cell.Value);

                if (documentAmountValue != null)
                {
                    if (documentAmountValue.Equals("0"))
                    {
                        worksheetCells[cell.Row, cell.Column] = documentAmountValue.Replace("0", string.Empty);
                    }
                }
            }

            Logger.Current.LogInfo("Нулевые значения изменены.");

            Range incomingRange = GetRange(_incomingRangeFirstCellHeader, _incomingRangeLastCellHeader);
            foreach (Range cell in incomingRange)
            {
                string cellValue = cell.Value as string;

                // Every occurrence of the configured prefix inside a text cell is replaced, not
                // only a whole-cell match.
                if (cellValue != null && cellValue.Contains(Properties.Settings.Default.PrefixValue))
                {
                    worksheetCells[cell.Row, cell.Column] =
                        cellValue.Replace(Properties.Settings.Default.PrefixValue, 
                           Properties.Settings.Default.FullNameValue);
                }
            }
            Logger.Current.LogInfo("Названия согласно маске в конфиге заменены");
        }

        private void ChangeInvoiceNumbers()
        {
            var watch = new Stopwatch();
            watch.Start();
            var rowCount = _usedRange.Rows.Count;

            // Column Q from row 25 is read in one call as a 1-based object[,]. Values are edited
            // in memory and written back in one call, which avoids a COM round trip for each cell.
            var values = (object[,])_usedRange.Range["Q25", $"Q{rowCount}"].Value;
            Range changeValuesRange = _usedRange.Range["Q25", $"Q{rowCount}"];

            ApiClient apiClient = new ApiClient();
            // One token is fetched up front and reused for every invoice lookup, and the lookup
            // calls block until they finish.
            string token = apiClient.GetToken().Result;

            string result = string.Empty;
            string value = string.Empty;

            int ubound1 = values.GetUpperBound(0);
            int ubound2 = values.GetUpperBound(1);

            for (int i = 1; i <= ubound1; i++)
            {
                for (int j = 1; j <= ubound2; j++)
                {
                    value = values[i, j] as string;
                    // Only text cells are looked up, and the values "3" and "номер" are skipped. A
                    // null result leaves the original number in place.
                    if (value != null && !value.Equals("3") && !value.Equals("номер"))
                    {
                        result = apiClient.GetIncomingInvoice(value, token).Result;
                        if (result != null)
                        {
                            values[i, j] = value.Replace(value, result);
                        }
                    }
                }
            }

            // Setting the text format before writing keeps the returned invoice numbers as text
            // instead of letting Excel convert them to numbers.
            changeValuesRange.NumberFormat = "@";
            changeValuesRange.Value2 = values;

            watch.Stop();
            Logger.Current.LogInfo($"Затрачено времени на замену номеров накладных: {(int)watch.Elapsed.TotalSeconds} секунд.");
            Logger.Current.LogInfo("Номера приходных накладных заменены.");
            // The token is released in the background without waiting, so saving is not held up by
            // it.
            Task.Run(() => apiClient.ReleaseToken(token));
        }

        private bool IsEqual(string firstName, string secondName)
        {
            return string.Equals(firstName, secondName, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Keeps the first-seen order. Duplicates are detected case-sensitively, so "Item" and
        /// "item" are both kept. Blank cells and non-text values are ignored.
        /// </summary>
        private List<string> GetDistinctCellValues(List<Range> ranges)
        {
            List<string> cellValues = new List<string>();
            foreach (Range range in ranges)
            {
                foreach (Range cell in range)
                {
                    if (cell?.Value != null)
                    {
                        string cellValue = cell.Value as string;

                        if (!string.IsNullOrEmpty(cellValue) && !cellValues.Contains(cellValue))
                            cellValues.Add(cellValue);
                    }
                }
            }

            return cellValues;
        }

        /// <summary>
        /// Non-text cells give a null value, which matches no header, so the method returns false
        /// for them.
        /// </summary>
        private bool IsCellContainsHeader(Range cell)
        {
            List<string> expenseHeaders = new List<string>();
            expenseHeaders.Add(_expenseRangeFirstCellHeader);
            expenseHeaders.Add(_expenseRangeIntermediateCellHeader);
            expenseHeaders.Add(_expenseRangeLastCellHeader);

            string cellValue = cell.Value as string;

            return expenseHeaders.Any(h => string.Equals(h, cellValue, StringComparison.OrdinalIgnoreCase));
        }
    }
}
