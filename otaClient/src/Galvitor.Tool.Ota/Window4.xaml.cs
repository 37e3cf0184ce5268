/*
 * Confirmation dialog: setting DialogResult to true closes a window opened with ShowDialog and
 * makes that call return true.
 */
using System.Windows;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 审核状态修改前的确认
    /// </summary>
    public partial class Window4 : Window
    {
        public Window4()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
