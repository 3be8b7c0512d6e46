/*
 * Hosts a content area whose view is swapped with SetContentArea, and it starts with the main
 * view. Exceptions that reach the AppDomain unhandled are written to the log as errors.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LormeDor.Program.ExcelParser.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;

            SetContentArea(new MainView());
        }

        private void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Current.LogError(e.ExceptionObject.ToString());
        }

        /// <summary>
        /// Replacing the content discards the previous view, and each caller passes a newly
        /// constructed one.
        /// </summary>
        public void SetContentArea(UserControl control)
        {
            contentArea.Content = control;
        }
    }
}
