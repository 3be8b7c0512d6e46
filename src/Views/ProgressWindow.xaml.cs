/*
 * Shows the elapsed time, updated once a second, while the progress window is open. The window
 * itself is the binding source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace LormeDor.Program.ExcelParser.Views
{
    public partial class ProgressWindow : Window
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// Starts at zero, and each tick adds one second before it is shown.
        /// </summary>
        private TimeSpan time = new TimeSpan(0, 0, 0);
        private string Timer { get { return ""; } }

        public ProgressWindow()
        {
            InitializeComponent();

            // Called once before the timer starts so the label is filled at once. It shows
            // 00:00:01, then 00:00:02 after the first tick.
            Timer1_Tick(null, null);

            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += new EventHandler(Timer1_Tick);
            timer.Start();
            // Stops the timer when the window closes, so ticks no longer update its label.
            Closed += (sender, e) => timer.Stop();

            this.DataContext = this;
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            labelTimer.Content = string.Format("Затрачено времени: {0}", time += new TimeSpan(0, 0, 1));
        }
    }
}
