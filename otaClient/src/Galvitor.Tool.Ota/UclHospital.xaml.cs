/*
 * Shows one hospital's name and client ID, and after the user confirms the hospital's details in a
 * Yes/No dialog, passes its client ID to the callback supplied at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galvitor.Tool.Ota.Properties;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// UclHospital.xaml 的交互逻辑
    /// </summary>
    public partial class UclHospital : UserControl
    {

       /// <summary>
       /// Receives the client ID only after the user answers Yes; it may be null, in which case
       /// nothing is called.
       /// </summary>
       public Action<string> ota;
        
        public UclHospital(Action<string> action)
        {
            InitializeComponent();
            ota = action;
        }

        private dynamic hospitalInfo;
        /// <summary>
        /// Members are bound at runtime, so the object must expose hospitalName and clientID.
        /// </summary>
        public dynamic HospitalInfo
        {
            set
            {
                hospitalInfo = value;
                tbname.Text = value.hospitalName;
                tbid.Text = value.clientID;
                

            }
        }

        public string online
        {
            set
            {
            }
        }

      

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // HospitalInfo must be set before the click, since the dialog text reads six members
            // of it.
            if (MessageBox.Show(string.Format(Properties.Resources.String23, hospitalInfo.clientID, hospitalInfo.hospitalName, hospitalInfo.hospitalAddr, hospitalInfo.hospitalPhone, hospitalInfo.saleName, hospitalInfo.salePhone), Properties.Resources.String76, MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            if (ota != null)
               ota(hospitalInfo.clientID);
        }
    }
}
