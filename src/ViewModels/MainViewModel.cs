/*
 * Drives the main screen. Choosing an Excel file reads its current names and pairs each one with a
 * replacement remembered in the mapping cache. Once every row has a replacement, the process
 * command merges these pairs into the cache and passes the merged list to the ExcelProcessor. Both
 * caches are read from disk on each call. The offered replacements combine the saved new names
 * with every replacement already stored in mappings. ProcessFileCmd depends on the chosen path and
 * on NameMappings, so changes to either must be followed by OnCanExecuteChanged.
 */
using LormeDor.Program.ExcelParser.Cache;
using LormeDor.Program.ExcelParser.Commands;
using LormeDor.Program.ExcelParser.Models;
using LormeDor.Program.ExcelParser.Views;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;

namespace LormeDor.Program.ExcelParser.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged
    {
        public MainViewModel()
        {
            //AddRemoveNamesCmd
            AddRemoveNamesCmd = new BaseCommand(AddRemoveNamesCanExecute, AddRemoveNamesExecute);

            //ProcessFile
            ProcessFileCmd = new AsyncBaseCommand(ProcessFileCanExecute, ProcessFileExecute);

            //Select File
            OpenFileCmd = new AsyncBaseCommand(OpenFileCanExecute, OpenFileExecute);

            //Select New Name
            NewNameSelectionChangedCmd = new BaseCommand(NewNameSelectionChangedCanExecute, NewNameSelectionChangedExecute);

            NameMappings = new List<NameMapping>();
            _logger = Logger.Current;
            // The stored logs are reversed so the newest entry comes first, which matches the
            // insertion at index 0 in AddMessageToUiLogs.
            Logs = new ObservableCollection<string>(_logger.GetLogs().Reverse());
            _logger.MessageReceived += AddMessageToUiLogs;
        }

        private readonly Logger _logger;
        private string _excelFilePath;
        /// <summary>
        /// Created anew for each chosen file, and ProcessFileExecute relies on it through the same
        /// path.
        /// </summary>
        private ExcelProcessor _excelProcessor;
        private string _filePathText;

        private List<NameMapping> _nameMappings;
        /// <summary>
        /// The setter raises PropertyChanged, so replacing the list refreshes the grid. Edits to
        /// individual items do not raise it.
        /// </summary>
        public List<NameMapping> NameMappings
        {
            get { return _nameMappings; }
            set
            {
                _nameMappings = value;
                OnNotifyPropertyChanged(nameof(NameMappings));
            }
        }

        public List<NewName> NewNames { get; set; }

        public string FilePathText
        {
            get { return _filePathText; }
            set
            {
                _filePathText = value;
                OnNotifyPropertyChanged(nameof(FilePathText));
            }
        }
        public ObservableCollection<string> Logs { get; set; }
        public BaseCommand AddRemoveNamesCmd { get; set; }
        public AsyncBaseCommand ProcessFileCmd { get; set; }
        public AsyncBaseCommand OpenFileCmd { get; set; }
        public BaseCommand NewNameSelectionChangedCmd { get; set; }

        private bool AddRemoveNamesCanExecute(object parameter)
        {
            return true;
        }

        private void AddRemoveNamesExecute(object parameter)
        {
            (Application.Current.MainWindow as MainWindow).SetContentArea(new NewNamesView());
        }

        private bool ProcessFileCanExecute(object parameter)
        {
            // Requires a chosen file and a non-empty mapping list in which every row has a
            // replacement.
            return !string.IsNullOrEmpty(_excelFilePath) && IsAllNamesMapped();
        }

        private async Task ProcessFileExecute(object parameter)
        {
            _logger.LogInfo("Обработка файла.");

            var cachedMappings = GetMappingsFromCache();
            // A copy of the bound list, so merging into it does not change the list the view
            // shows.
            var newMappings = NameMappings.ToList();

            // With nothing cached, the file's mappings become the cache as they are.
            if (cachedMappings.Count <= 0)
            {
                NameMappingCache.Current.SaveNameMappings(newMappings);
                cachedMappings = newMappings;
            }
            else
            {
                // Merge rule: for each pair that is not already cached exactly, entries with the
                // same current name are dropped and the new pair is added. Cached names absent
                // from this file are kept. For example, cache {A→X, B→Y} merged with {A→Z, C→W}
                // gives {B→Y, A→Z, C→W}.
                foreach (var newMapping in newMappings)
                {
                    if (!cachedMappings.Any(cn => cn.CurrentName == newMapping.CurrentName && cn.NewName == newMapping.NewName))
                    {
                        cachedMappings.RemoveAll(np => np.CurrentName == newMapping.CurrentName);
                        cachedMappings.Add(newMapping);
                    }
                }
                NameMappingCache.Current.SaveNameMappings(cachedMappings);
            }

            // The full merged list is passed on, including mappings for names that do not appear
            // in this file.
            await _excelProcessor.Process(cachedMappings);

            _logger.LogInfo("Файл обработан.");

            (Application.Current.MainWindow as MainWindow).SetContentArea(new MainView());
        }

        private bool IsAllNamesMapped()
        {
            // An empty list counts as not mapped, so a file without names cannot be processed.
            if (NameMappings.Count == 0)
            {
                return false;
            }

            return !NameMappings.Any(x => string.IsNullOrEmpty(x.NewName));
        }

        private bool OpenFileCanExecute(object parameter)
        {
            return true;
        }

        private async Task OpenFileExecute(object parameter)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Файлы Excel|*.xls;*.xlsx";

            // ShowDialog returns a nullable bool, so cancelling or closing the dialog leaves the
            // current state untouched.
            if (openFileDialog.ShowDialog() == true)
            {
                // Raises CanExecuteChanged before the mappings are rebuilt. The new mappings start
                // with empty replacements wherever the cache has none.
                SetExcelFilePath(openFileDialog.FileName);

                _logger.LogInfo("Выбран файл для замены названий.");
                FilePathText = $"Выбран файл: \"{openFileDialog.FileName}\"";

                _excelProcessor = new ExcelProcessor(_excelFilePath);

                _logger.LogInfo("Получение списка расходов из файла.");
                var currentNames = await _excelProcessor.GetCurrentNames();

                var cachedMappings = GetMappingsFromCache();

                // Each name from the file picks up its cached replacement, if there is one.
                NameMappings = GetNameMappings(currentNames, cachedMappings);
                NewNames = GetNewNames();

                _logger.LogInfo("Выполнено.");
            }
        }

        private bool NewNameSelectionChangedCanExecute(object parameter)
        {
            return true;
        }

        private void NewNameSelectionChangedExecute(object parameter)
        {
            // NameMapping does not notify on change, so the view calls this after a replacement is
            // picked to re-check whether every row is mapped.
            ProcessFileCmd.OnCanExecuteChanged();
        }

        private void SetExcelFilePath(string value)
        {
            _excelFilePath = value;
            ProcessFileCmd.OnCanExecuteChanged();
        }

        private void AddMessageToUiLogs(string message)
        {
            // Logger events may arrive off the UI thread, and the bound collection must only be
            // changed on the dispatcher thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Logs.Insert(0, message);
            });
        }

        /// <summary>
        /// An extra choice that is always offered in the new-name list.
        /// </summary>
        private readonly string _dontChangeNameAttribute = "Не изменять";

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnNotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Builds the replacement choices: the saved new names, the constant option, and every
        /// cached mapping's replacement not already present, each added once. For example, saved
        /// {Rent} with cached replacements {Rent, Power, Power} gives {Power, Rent} plus the
        /// constant option, in name order.
        /// </summary>
        private List<NewName> GetNewNames()
        {
            var newNames = NewNameCache.Current.GetNewNames();
            newNames.Add(new NewName
            {
                Name = _dontChangeNameAttribute
            });

            var fromCache = GetMappingsFromCache().Select(x => new NewName
            {
                Name = x.NewName
            }).ToList();

            var missedInCache = new List<NewName>();

            foreach (var key in fromCache)
            {
                // The check also looks at missedInCache, so a replacement repeated across several
                // cached mappings is added only once.
                if (!newNames.Concat(missedInCache).Select(nn => nn.Name.ToString()).Contains(key.Name.ToString())) //list is string , so check it by comparing it's value
                {
                    missedInCache.Add(key);
                }
            }

            newNames.AddRange(missedInCache);

            return newNames.OrderBy(x => x.Name).ToList();
        }

        private List<NameMapping> GetNameMappings(List<string> currentNames, List<NameMapping> nameMappingsFromCache)
        {
            // Produces one row per current name, in file order. Duplicate names in the file give
            // duplicate rows. When no cached mapping matches, the replacement is an empty string,
            // which keeps ProcessFileCmd disabled.
            return currentNames.Select(cn => new NameMapping
            {
                CurrentName = cn,
                NewName = nameMappingsFromCache.FirstOrDefault(cm => cm.CurrentName == cn)?.NewName ?? string.Empty
            }).ToList();
        }

        private List<NameMapping> GetMappingsFromCache()
        {
            return NameMappingCache.Current.GetNameMappings().ToList();
        }
    }
}
