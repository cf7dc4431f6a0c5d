/*
 * Window code-behind that loads its XAML layout, then applies the shared custom window chrome to
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using CrashReporter.ViewModel;
using Shared.Helpers;

namespace CrashReporter.Presentation.Windows
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            WindowHelpers.PrepareCustomWindowChrome(this);
        }
    }
}
