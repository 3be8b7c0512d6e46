/*
 * Code-behind for the new-names screen: it loads its XAML layout and gives the view its own fresh
 * NewNamesViewModel as data context.
 */
using LormeDor.Program.ExcelParser.ViewModels;
using System.Windows.Controls;

namespace LormeDor.Program.ExcelParser.Views
{
    public partial class NewNamesView : UserControl
    {
        public NewNamesView()
        {
            InitializeComponent();

            DataContext = new NewNamesViewModel();
        }
    }
}
