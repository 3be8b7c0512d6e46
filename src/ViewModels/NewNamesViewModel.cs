/*
 * Backs the screen for editing the list of new names. The list is loaded from the NewNameCache
 * into an editable collection. Save writes the non-blank names back and Cancel writes nothing, and
 * both then show the main view again.
 */
using LormeDor.Program.ExcelParser.Cache;
using LormeDor.Program.ExcelParser.Commands;
using LormeDor.Program.ExcelParser.Models;
using LormeDor.Program.ExcelParser.Views;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace LormeDor.Program.ExcelParser.ViewModels
{
    public class NewNamesViewModel
    {
        public NewNamesViewModel()
        {
            // The collection holds objects freshly read from disk, so edits abandoned by Cancel
            // never reach the saved file.
            var newNames = NewNameCache.Current.GetNewNames();
            NewNames = new ObservableCollection<NewName>(newNames);

            //Save cmd
            SaveCommand = new BaseCommand(SaveCanExecute, SaveExecute);

            //Cancel cmd
            CancelCommand = new BaseCommand(CancelCanExecute, CancelExecute);
        }

        public ObservableCollection<NewName> NewNames { get; set; }

        public BaseCommand CancelCommand { get; set; }
        public BaseCommand SaveCommand { get; set; }

        private bool CancelCanExecute(object parameter)
        {
            return true;
        }

        private void CancelExecute(object parameter)
        {
            OpenMainView();
        }

        private bool SaveCanExecute(object parameter)
        {
            return true;
        }

        private void SaveExecute(object parameter)
        {
            // Rows whose name is null, empty or whitespace are dropped, so blank rows added in the
            // grid are not saved. The remaining list replaces the whole file.
            var newNames = NewNames.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();
            NewNameCache.Current.SaveNewNames(newNames);
            Logger.Current.LogInfo("Список новых названий обновлен.");
            OpenMainView();
        }

        private void OpenMainView()
        {
            (Application.Current.MainWindow as MainWindow).SetContentArea(new MainView());
        }
    }
}
