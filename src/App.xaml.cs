namespace LormeDor.Program.ExcelParser {
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App : System.Windows.Application {
    }
}
