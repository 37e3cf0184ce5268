/*
 * Hosts the OTA module's main view by placing an upgrade panel in the main grid and wiring a
 * device picker to it. Picking a device copies its product key and name into the shared OtaServer
 * options and re-initializes the panel. The OtaServer setter must run first; otherwise the
 * selection throws, and the error is only logged. The panel's connection event toggles the picker,
 * and logging and resource devices are forwarded to an Operation helper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Galvitor.Auth.Operation;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class UclOta1 : UserControl, IInitialize, ModuleInfo, IOperation
    {
        OtaServer otaServer;
        Operation operation;
        UclUpgrade1 uclUpgrade;

        public void disconn()
        {
            uclUpgrade.disconn();
        }

        public UclOta1()
        {
            App.SetLanguage(App.Language);
            InitializeComponent();
            // The panel is built in code and shares App.RequestManagerClient with the device
            // picker.
            uclUpgrade = new UclUpgrade1(App.RequestManagerClient);
            gidMain.Children.Add(uclUpgrade);
            uclUpgrade.connEvent += UclUpgrade_connEvent;
            uclDevice.Init(App.RequestManagerClient);
            uclDevice.SelectDevice += Tvp_SelectDevice;
            operation = new Operation(this);
        }

        private void UclUpgrade_connEvent(bool obj)
        {
            uclDevice.Enabled = obj;
        }

        private void Tvp_SelectDevice(Device obj)
        {
            try
            {
                if (obj == null)
                {
                    return;
                }

                // Values come from uclDevice.SelectdDevice, not from obj; obj is used only for the
                // null check.
                otaServer.PDeviceOptions = new Acs.Core.Regions.DefaultDeviceOptions()
                {
                    ProductKey = uclDevice.SelectdDevice.ProductKey,
                    DeviceName = uclDevice.SelectdDevice.DeviceName,
                };
                uclUpgrade.Init();
            }
            catch (Exception ex)
            {
                Logger.WriteException("uperror", ex);
            }
        }

        /// <summary>
        /// Write-only; hands the same instance to the upgrade panel so both share one server.
        /// </summary>
        public OtaServer OtaServer { set {
                otaServer = value;
                uclUpgrade.OtaServer = value;
            } }

        public string ModuleName=>"ota";

        public string ModuleVersion=>"1.0.0.1";

        public ModuleType ModuleType=> ModuleType.OTA;

        public Device[] ResourceDevices => ((IOperation)operation).ResourceDevices;

        public void Init()
        { }

        /// <summary>
        /// Re-applies the current device's options and re-initializes the panel.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Tvp_SelectDevice(uclDevice.SelectdDevice);
        }

        public void OperationLog(Content log)
        {
            ((IOperation)operation).OperationLog(log);
        }
    }
}
