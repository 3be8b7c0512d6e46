using LormeDor.Program.ExcelParser.Views;
using System.Windows;

namespace LormeDor.Program.ExcelParser.ViewModels
{
    /// <summary>
    /// Shows and closes a progress window owned by the main window, doing both through the UI
    /// dispatcher so either method can be called from a background thread. ShowWindow must run
    /// before CloseWindow, because CloseWindow uses the window that ShowWindow created.
    /// </summary>
    public class ProgressWindowViewModel
    {
        private ProgressWindow _window;

        public void ShowWindow()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _window = new ProgressWindow();
                _window.Owner = Application.Current.MainWindow;
                _window.Show();
            });
        }

        public void CloseWindow()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                _window.Close();
            });
        }
    }
}
