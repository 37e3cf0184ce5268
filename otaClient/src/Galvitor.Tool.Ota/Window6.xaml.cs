/*
 * Shows a Base64 code built from the first two constructor arguments and a timestamp, and confirms
 * only when the user types back that timestamp. Callers subscribe to ssssssssssssssssss, which is
 * raised just before the dialog closes with a true result.
 */
using System;
using System.Text;
using System.Windows;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// Window6.xaml 的交互逻辑
    /// </summary>
    public partial class Window6 : Window
    {
        /// <summary>
        /// Holds the seconds and hundredths of the moment the window was created, four digits in
        /// all; it is embedded in the code and is also the expected confirmation value.
        /// </summary>
        private string tmptime = DateTime.Now.ToString("ssff");

        public Window6(string a, string b, string c)
        {
            InitializeComponent();
            string xx = "";
            // If either a or b is empty, no code is shown.
            if (!string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b))
            {
                xx = BUEncrypt($"{a}|{b}|{"0"}|{this.tmptime}");
            }

            this.cb11.Text = xx;

            this.tb23.Text = c;
        }

        /// <summary>
        /// Encodes the UTF-8 bytes as Base64; BUDecrypt reverses it.
        /// </summary>
        public string BUEncrypt(string bb)
        {
            byte[] bytes = new byte[bb.Length];

            bytes = Encoding.UTF8.GetBytes(bb);



            string encodestr = Convert.ToBase64String(bytes);



            return encodestr;
        }

        /// <summary>
        /// On malformed Base64 the exception message is returned in place of the text, so the
        /// return value alone does not show a failure.
        /// </summary>
        public string BUDecrypt(string aa)
        {

            try
            {
                byte[] bytes = Convert.FromBase64String(aa);

                string decodestr = Encoding.UTF8.GetString(bytes);



                return decodestr;
            }
            catch (Exception ex)
            {

                return ex.Message;
            }
        }

        public event Action ssssssssssssssssss;

        private void bt2213_Click(object sender, RoutedEventArgs e)
        {
            // The check is an exact string match, with no trimming.
            if (this.cb111.Text != this.tmptime)
            {
                System.Windows.MessageBox.Show(Properties.Resources.String93);

                return;
            }
            this.ssssssssssssssssss?.Invoke();
            this.DialogResult = true;
            this.Close();
        }

        private void getcode()
        {

        }

        private void bt2213_Click_1(object sender, RoutedEventArgs e)
        {
            if (new Microsoft.Win32.OpenFileDialog().ShowDialog() == true)
            {
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
