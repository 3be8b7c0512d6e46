using LormeDor.Program.ExcelParser.ViewModels;
using System.Windows.Controls;

namespace LormeDor.Program.ExcelParser.Views
{
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();

            // Each new view gets a new view model, so the screen reloads names and mappings.
            DataContext = new MainViewModel();
        }

        private void NewNameSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((MainViewModel)DataContext).NewNameSelectionChangedCmd.Execute(null);
        }
    }
}
