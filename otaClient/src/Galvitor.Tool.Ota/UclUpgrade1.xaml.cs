/*
 * Drives a device-upgrade screen: the user picks a module from a list loaded from an offline
 * package file or from a session service, may launch a matching external upgrade tool, and then
 * sends "dll"/"conn" and later "pack" requests to an UpgradeEngine. The engine answers through
 * PublishResponse with numeric steps, which Helper_publishMessage turns into status lines,
 * per-file state, progress and button enablement, running each UI change through the dispatcher.
 * Versions reported at step 107 are kept in dicVersion and matched to file rows by the module text
 * before the first '_'. OtaServer must be assigned before Init or any status message, because both
 * read its device options.
 */
using Galvitor.Acs.Core.Model;
using Galvitor.Tool;
using Galvitor.Tool.Ota.ServiceReference5;
using Galvitor.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// UclUpgrade1.xaml 的交互逻辑
    /// </summary>
    public partial class UclUpgrade1 : UserControl
    {
        /// <summary>
        /// Stays null until the OtaServer setter runs; setInfo, Init (online path),
        /// postOperationLog and the step 107 logging all dereference its PDeviceOptions.
        /// </summary>
        private OtaServer otaServer;
        /// <summary>
        /// 设备升级服务
        /// </summary>
        public OtaServer OtaServer { set => otaServer = value; }
        /// <summary>
        /// One entry per row shown in lbfile; AddUpgradeFile and Initialize clear both together, so
        /// the list and lbfile.Children stay in the same order and count.
        /// </summary>
        private List<UClUpgradeFile> listUpgradeFile = new List<UClUpgradeFile>();
        /// <summary>
        /// Modules offered in cbbModule; replaced wholesale by Init and passed to Window2.
        /// </summary>
        private List<Upgrader> listUpgrader = new List<Upgrader>();
        /// <summary>
        /// Device versions from the step 107 response, keyed as module text, optionally followed by
        /// '_' and more; recreated empty on every Initialize.
        /// </summary>
        Dictionary<string, string> dicVersion;
        RequestManagerClient rmc = null;
        /// <summary>
        /// The client parameter is not read; rmc is taken from App.RequestManagerClient. Initialize
        /// can run here because upgradeEngine is a field initializer and therefore exists before
        /// the constructor body.
        /// </summary>
        public UclUpgrade1(RequestManagerClient client)
        {

            App.SetLanguage(App.Language);
            InitializeComponent();

            this.rmc = App.RequestManagerClient;
            Initialize();
            // Subscribed after Initialize, so the reset done there raises no handlers on this
            // instance.
            upgradeEngine.PublishResponse += new Action<DeviceUpgraderResponse>(this.Helper_publishMessage);
            upgradeEngine.ClientIdReceived += new Action<string>(Helper_ClientIdReceived);
        }
        /// <summary>
        /// Holds the client id last received from the engine; Button_Click_2 splits it on ';' and
        /// Button_Click passes it to the file dialog.
        /// </summary>
        string sfdasfdsa = "";
        /// <summary>
        /// Stores the id, shows it as a status line and copies it into the device options, so later
        /// requests and dialogs see the same value.
        /// </summary>
        private void Helper_ClientIdReceived(string obj)
        {
            sfdasfdsa = obj;
            setInfo(0, "PID：" + obj);
            otaServer.PDeviceOptions.ClientId = obj;
        }

        /// <summary>
        /// 初始化工具
        /// </summary>
        private void Initialize()
        {
            listUpgradeFile.Clear();
            lbfile.Children.Clear();
            lsbInfo.Items.Clear();
            this.dicVersion = new Dictionary<string, string>();
            btnConn.Content = Properties.Resources.String30;
            cbbModule.IsEnabled = true;
            btnConn.IsEnabled = false;
            // Tag "0" makes the next connect send a "dll" request; step -4 sets it to "1" so the
            // next attempt sends "conn" instead.
            btnConn.Tag = "0";
            btnSel.IsEnabled = false;
            btnUpd.IsEnabled = false;
            tbUpd.Text = Properties.Resources.String31;
            btnUpd.Tag = "0";
            btnCancel.IsEnabled = false;
            chkVersion.IsEnabled = true;
            tbip.Text = "";
            tbport.Text = "";


            upgradeEngine.Init();
            App.isBusy = false;

            if (App.Is0ffline)
            {
                btnCancel2.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        /// <summary>
        /// Clearing ItemsSource first lets the combo drop its old items before Init assigns a new
        /// list; SelectedValue becomes null, so the selection handler does nothing.
        /// </summary>
        private void InitializeFile()
        {
            this.cbbModule.ItemsSource = null;
            this.listUpgrader.Clear();

        }
        public void disconn()
        {
            this.upgradeEngine.Init();
        }

        /// <summary>
        /// Full reset plus reload of the module list; called by the forced-disconnect button as
        /// well as from outside.
        /// </summary>
        public void Init()
        {
            this.Initialize();
            this.InitializeFile();

            if (App.Is0ffline)
            {
                // Offline mode reads the module list from Upgrader.txt in the offline package
                // folder and sorts it by module name with CompareTo, so the order is culture-aware
                // string order.
                this.listUpgrader = Utils.DynamicJson.Parse(File.ReadAllText(TmpPath.CombinePath(App.offlinePackpath, "Upgrader.txt")));
                this.listUpgrader.Sort((m1, m2) => m1.module.CompareTo(m2.module));
                this.cbbModule.ItemsSource = listUpgrader;
                setInfo(0, Properties.Resources.String32);
            }
            else
            {
                // Online mode asks the session service for the upgraders of this product key and
                // device name, and Upgrader.GetList picks the texts for App.Language.
                ServiceReference2.SessionManagerClient sessionManager = new ServiceReference2.SessionManagerClient();

                this.listUpgrader = Upgrader.GetList(Utils.DynamicJson.Parse(sessionManager.QryUpgrader(otaServer.PDeviceOptions.ProductKey, otaServer.PDeviceOptions.DeviceName)), App.Language);
                sessionManager.Close();

                this.cbbModule.ItemsSource = listUpgrader;

                setInfo(0, Properties.Resources.String33);
            }
        }

        // 添加升级移动文件
        private void AddUpgradeFile(Acs.Core.Model.UpgraderFile[] upd)
        {
            this.listUpgradeFile.Clear();
            lbfile.Children.Clear();
            upd.ToList().ForEach(p =>
            {
                UClUpgradeFile t = new UClUpgradeFile { Upgrader = p };

                this.listUpgradeFile.Add(t);
                lbfile.Children.Add(t);

                if (this.dicVersion.Count() > 0)
                {
                    foreach (KeyValuePair<string, string> v in this.dicVersion)
                    {
                        string m = v.Key.Split('_')[0];
                        if (t.Upgrader.module == m)
                        {
                            t.deviceVersion = v.Value;
                            break;
                        }
                    }
                }

                t.CheckVersion(this.chkVersion.IsChecked.Value);
            });
        }
        private string formatstr(string s)
        {
            var ss = s.Substring(s.IndexOf(')'));
            ss.Remove(ss.LastIndexOf('1'));
            return "";
        }

        /// <summary>
        /// Raised with true once the device connects (step 104) and with false after a forced
        /// disconnect.
        /// </summary>
        public event Action<bool> connEvent;

        /// <summary>
        /// 批量升级结果响应
        /// </summary>
        /// <param name="response"></param>
        private void Helper_publishMessage(DeviceUpgraderResponse response)
        {
            try
            {
                switch (response.data.step)
                {
                    // 101 lets the user change module again.
                    case 101:
                        setInfo(0, Properties.Resources.String35);
                        this.Dispatcher.Invoke(new Action(() => { cbbModule.IsEnabled = true; }));
                        break;
                    case -1:
                        setInfo(1, Properties.Resources.String36);
                        break;
                    case 102:
                        setInfo(0, Properties.Resources.String37);
                        break;
                    case -2:
                        setInfo(1, Properties.Resources.String38);
                        break;
                    case 103:
                        setInfo(0, Properties.Resources.String39);
                        break;
                    case -3:
                        setInfo(1, Properties.Resources.String40);
                        break;
                    // 104 means connected: connecting is disabled, cancelling enabled, the module
                    // list locked, and listeners get connEvent(true).
                    case 104:
                        setInfo(0, Properties.Resources.String41);

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            btnConn.IsEnabled = false;
                            btnCancel.IsEnabled = true;
                            // Offline there is no file dialog, so the rows come from
                            // UpgraderFile.txt filtered to files whose parentModule equals the
                            // selected module.
                            if (App.Is0ffline)
                            {
                                List<UpgraderFile> m = Utils.DynamicJson.Parse(File.ReadAllText(TmpPath.CombinePath(App.offlinePackpath, "UpgraderFile.txt")));
                                AddUpgradeFile(m.FindAll(p => p.parentModule == ((Upgrader)cbbModule.SelectedValue).module).ToArray());
                            }
                            cbbModule.IsEnabled = false;
                            if (connEvent != null) connEvent(true);
                        }));
                        break;
                    // -4 turns the connect button into a retry that sends "conn" (see
                    // Button_Click_1) and allows cancelling.
                    case -4:
                        setInfo(1, Properties.Resources.String42);
                        this.Dispatcher.Invoke(new Action(() => { btnConn.Content = Properties.Resources.String43; btnConn.Tag = "1"; btnCancel.IsEnabled = true; }));
                        break;
                    case 105:
                        // "all" in modulef reports that the whole pack finished; any other value
                        // is one finished file.
                        if (response.data.modulef == "all")
                        {
                            setInfo(0, Properties.Resources.String44);
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                btnUpd.IsEnabled = true;
                                cbbModule.IsEnabled = true;
                            }));
                        }
                        else
                        {
                            // The operation log is posted before the row lookup, so it still names
                            // the raw modulef even when no row matches.
                            postOperationLog(response.data.modulef, Properties.Resources.String46);
                            var fname = response.data.modulef;
                            this.Dispatcher.Invoke(new Action(() =>
                            {

                                // A row matches either by module or by file name; the first match
                                // wins. Dispatcher.Invoke is synchronous, so the setInfo below
                                // already sees fname replaced by the row's moduleEN.
                                UClUpgradeFile t = this.listUpgradeFile.Find(p => p.Upgrader.module == response.data.module || p.Upgrader.fileName == response.data.modulef);
                                if (t != null)
                                {
                                    fname = t.Upgrader.moduleEN;
                                    t.state = Properties.Resources.String47; 
                                };

                            }));
                            setInfo(0, fname + " " + Properties.Resources.String45);
                        }
                        break;
                    // Per-file failure: marks the row failed, appends the engine's desc to the
                    // message and re-enables the upgrade button so a new pack can be sent.
                    case -5:
                        postOperationLog(response.data.modulef, Properties.Resources.String49);
                        var fname1 = response.data.modulef;
                        this.Dispatcher.Invoke(new Action(() =>
                        {

                            UClUpgradeFile t = this.listUpgradeFile.Find(p => p.Upgrader.module == response.data.module || p.Upgrader.fileName == response.data.modulef);
                            if (t != null)
                            {

                                fname1 = t.Upgrader.moduleEN;
                                t.state = Properties.Resources.String50;
                                t.IsUpgradeFailed = true;
                            };

                        }));
                        setInfo(1, fname1 + " " + Properties.Resources.String48 + response.data.desc);
                        this.Dispatcher.Invoke(new Action(() => { this.btnUpd.IsEnabled = true; this.btnUpd.Tag = "1"; }));
                        break;
                    // Unlike 105 and -5, steps 106 and -6 match rows by module only, so a response
                    // carrying only a file name leaves the text as the raw modulef.
                    case 106:
                        var fname2 = response.data.modulef;
                        this.Dispatcher.Invoke(new Action(() =>
                        {

                            UClUpgradeFile t = this.listUpgradeFile.Find(p => p.Upgrader.module == response.data.module);
                            if (t != null)
                            {
                                fname2 = t.Upgrader.moduleEN;
                                t.state = Properties.Resources.String52;
                            };
                        }));
                        setInfo(0, string.Format("'{0}' " + Properties.Resources.String51, fname2));
                        break;
                    case -6:
                        var fname3 = response.data.modulef;
                        this.Dispatcher.Invoke(new Action(() =>
                        {

                            UClUpgradeFile t = this.listUpgradeFile.Find(p => p.Upgrader.module == response.data.module);
                            if (t != null)
                            {
                                fname3 = t.Upgrader.moduleEN;
                                t.state = Properties.Resources.String54;
                                t.IsUpgradeFailed = true;
                            };
                        }));
                        setInfo(1, fname3 + " " + Properties.Resources.String53);
                        this.Dispatcher.Invoke(new Action(() => { this.btnUpd.Tag = "1"; }));
                        break;
                    // 107 delivers the device's current versions: each key's text before '_'
                    // selects a row, whose deviceVersion is set and re-checked, and every pair is
                    // shown as a type 2 line and written to the "Upgrader" log with product key
                    // and device name.
                    case 107:
                        setInfo(0, Properties.Resources.String55);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.btnUpd.IsEnabled = true;
                            // Replacing dicVersion here also lets AddUpgradeFile fill versions for
                            // files chosen later.
                            this.dicVersion = response.data.version;
                            foreach (KeyValuePair<string, string> v in this.dicVersion)
                            {
                                UClUpgradeFile t = this.listUpgradeFile.Find(p => p.Upgrader.module == v.Key.Split('_')[0]);
                                if (t != null)
                                {
                                    t.deviceVersion = v.Value;

                                    t.CheckVersion(this.chkVersion.IsChecked.Value);
                                }
                                setInfo(2, string.Format("{0}:{1}", v.Key, v.Value));
                                Logger.Write(v.Value + "_" + v.Key + "_" + otaServer.PDeviceOptions.ProductKey + "_" + otaServer.PDeviceOptions.DeviceName, "Upgrader");

                            }
                        }));
                        break;
                    case -7:
                        setInfo(1, Properties.Resources.String56);
                        break;
                    case 108:
                        setInfo(0, response.data.desc);
                        break;
                    case -8:
                        setInfo(1, response.data.desc);
                        break;
                    case 109:
                        setInfo(0, response.data.desc);
                        break;
                    // 110 enables file selection, online only; offline the files were already
                    // loaded at step 104.
                    case 110:
                        setInfo(0, response.data.desc);

                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            if (!App.Is0ffline)
                            {
                                btnSel.IsEnabled = true;
                            }
                        }));
                        break;
                    default:
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Steps 1 to 100 are stored as the row's progress value; values
                            // outside both this range and the listed cases change nothing.
                            if (response.data.step > 0 && response.data.step < 101)
                            {
                                UClUpgradeFile t = this.listUpgradeFile.Find(p => p.Upgrader.module == response.data.module || p.Upgrader.fileName == response.data.modulef);
                                if (t != null)
                                {
                                    t.progress = response.data.step;
                                    t.state = Properties.Resources.String57;
                                };
                            }
                        }));
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException("uperror", ex);
            }
        }

        /// <summary>
        /// Records an upgrade result to the operation log on the UI thread. The module is matched
        /// to a row by its text before '_', and only when a row is found are the device version,
        /// package version, result text and the version chosen in the file dialog added; otherwise
        /// only product key, device name, client id and module are logged.
        /// </summary>
        private void postOperationLog(string module, string log)
        {

            this.Dispatcher.Invoke(new Action(() =>
            {

                Auth.Operation.Content c = new Auth.Operation.Content();
                c.Add(otaServer.PDeviceOptions.ProductKey);

                c.Add(otaServer.PDeviceOptions.DeviceName);

                c.Add(upgradeEngine.clientid);
                c.Add(module);

                UClUpgradeFile t = this.listUpgradeFile.Find(p => p.Upgrader.module == module.Split('_')[0]);
                if (t != null)
                {
                    c.Add("当前版本:" + t.deviceVersion);
                    c.Add("升级包版本:" + t.Upgrader.version);
                    c.Add("升级结果:" + log);
                    c.Add("<V>:" + selectedVersion);

                }


                Operation.StaticOperationLog(c);
            }));
        }
        /// <summary>
        /// Set by FrmSelectFile through GetAction; stays null until the dialog reports a value.
        /// </summary>
        string selectedVersion;
        /// <summary>
        /// 在UI提示信息
        /// </summary>
        /// <param name="type"></param>
        /// <param name="info"></param>
        private void setInfo(int type, string info)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                UclInfo i = new UclInfo() { type = type, info = info };
                lsbInfo.Items.Add(i);
                lsbInfo.ScrollIntoView(lsbInfo.Items[lsbInfo.Items.Count - 1]);

                Logger.Write(info, "Upgrager", otaServer.PDeviceOptions.ProductKey + "_" + otaServer.PDeviceOptions.DeviceName);
            }));
        }
        /// <summary>
        /// 选择升级文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Action<Acs.Core.Model.UpgraderFile[]> act = AddUpgradeFile;

            FrmSelectFile frm = new FrmSelectFile(act, new Ota.Device {  ProductKey = otaServer.PDeviceOptions.ProductKey,  DeviceName = otaServer.PDeviceOptions.DeviceName,ClientId=this.sfdasfdsa });
            frm.Title = Properties.Resources.String61 + ((Upgrader)cbbModule.SelectedValue).module;
            frm.GetAction += Frm_GetAction;
            frm.Module = ((Upgrader)cbbModule.SelectedValue).module;
            List<UpgraderFile> l = new List<UpgraderFile>();
            listUpgradeFile.ForEach(p => l.Add(p.Upgrader));
            frm.SelectUpgradeFile = l;
            frm.ShowDialog();

        }

        private void Frm_GetAction(string obj)
        {
            selectedVersion = obj;
        }

        /// <summary>
        /// 连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(Properties.Resources.String62, Properties.Resources.String63, MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;

            try
            {
                this.Cursor = Cursors.Wait;
                if (!"上位机软件#Host computer software".Split('#').Contains(cbbModule.Text))
                {
                    string bootParams = getBootUpgradeparams(otaServer.PDeviceOptions);
                    if (bootParams != "0 0 0 0 0")
                    {
                        StartBootUpgradeTool(bootParams);
                    }
                    else
                        StartUpgradeTool(otaServer.PDeviceOptions);
                }
                await Task.Delay(5000);
                DeviceUpgraderRequest request = new DeviceUpgraderRequest();

                // Tag "1" is set only by step -4, so only a retry after a failed connect sends
                // "conn"; the first attempt sends "dll" with the selected upgrader's file, module
                // and version.
                if (btnConn.Tag.ToString() == "1")
                {
                    request.@params.identifier = "conn";
                }
                else
                {
                    request.@params.identifier = "dll";
                    request.@params.value = new DeviceUpgraderRequest.Value[] { new DeviceUpgraderRequest.Value { file = ((Upgrader)cbbModule.SelectedValue).upgradeFile, module = ((Upgrader)cbbModule.SelectedValue).module, version = ((Upgrader)cbbModule.SelectedValue).version } };
                }
                // Example: tbip "hostA", tbport "5000", online gives "hostA:5000:true"; offline
                // ends in ":false".
                request.@params.args = tbip.Text + ":" + tbport.Text + ":" + (App.Is0ffline ? "false" : "true");
                this.upgradeEngine.PassRequest(request);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }

        }
        /// <summary>
        /// Picks one of two boot tool executables by device name and starts it from
        /// program/UrineUpgradeRemote with bootParams as arguments. If a process with that name is
        /// already running it returns without starting a second one.
        /// </summary>
        public void StartBootUpgradeTool(string bootParams)
        {

            var cpname = "";
            switch (otaServer.PDeviceOptions.DeviceName)
            {
                case "gmds1200":
                case "fus560":
                case "h1800":
                case "h1800_fus560":
                case "h1800_fus360":
                    cpname = "BootUpgradeTool_fus560";
                    break;
                default:
                    cpname = "BootUpgradeTool";
                    break;

            }
            Process[] ps = Process.GetProcesses();
            foreach (var p in ps)//遍历所有正在运行的进程
                if (cpname == p.ProcessName)//根据进程名称判断
                    return;
            Process proc = new Process();
            ProcessStartInfo startinfo = new ProcessStartInfo(AppPath.CombinePath("program", "UrineUpgradeRemote", cpname + ".exe"), bootParams);
            startinfo.CreateNoWindow = true;   //重定向时必须  
            startinfo.UseShellExecute = false;   //重定向时必须  
            startinfo.RedirectStandardOutput = true;
            proc.StartInfo = startinfo;
            proc.Start();
            proc.BeginOutputReadLine();
        }


        /// <summary>
        /// Maps a device name to a five-number argument string for the boot tool. Names not listed
        /// return "0 0 0 0 0", which Button_Click_1 takes to mean that device uses StartUpgradeTool
        /// instead.
        /// </summary>
        private string getBootUpgradeparams(IDeviceOptions device)
        {
            switch (device.DeviceName)
            {
                case "cs450":
                case "cs490":
                case "cs650":
                case "cs690":
                case "cs480":
                case "cs680":
                case "cs400b":
                case "cs600b":
                    return "1 1 1 0 0";
                case "cst180":
                case "cst240plus":
                    return "1 2 1 0 0";
                case "cm180":
                    return "2 0 1 0 0";
                case "fus1000_old":
                    return "4 1 1 0 0";
                case "fus1000plus_old":
                    return "4 2 1 0 0";
                case "fus3000plus_old":
                    return "4 3 1 0 0";
                case "gmds600_old":
                    return "4 4 1 0 0";
                case "fus360":
                case "h1600":
                case "mus3600":
                case "mus9600":
                case "fus3000plus":
                case "fus3000plus_l":
                    return "4 0 1 0 0";
                case "fus2000":
                case "fus2000_l":
                    return "4 11 1 0 0";
                case "gmds600s":
                    return "4 12 1 0 0";
                case "fus560":
                case "h1800":
                case "gmds1200":
                case "h1800_fus560":
                    return "4 0 1 2 0";
                case "h1800_fus360":
                    return "4 0 1 3 0";
                case "bca1000":
                case "bca1000plus":
                    return "5 0 1 0 0";
                default:
                    return "0 0 0 0 0";
            }
        }
        /// <summary>
        /// Maps a device name to a tool folder under program and an executable name; unlisted names
        /// leave cpname empty, so nothing starts. ProcessName has no extension, so ".exe" is
        /// appended before comparing, and a running copy stops a second launch. The Wait cursor set
        /// here is reset by the caller's finally block.
        /// </summary>
        private void StartUpgradeTool(IDeviceOptions device)
        {
            string fname = "";
            string cpname = "";
            switch (device.DeviceName)
            {
                case "cs300":
                    fname = "cs380";
                    cpname = "upgrade.exe";
                    break;
                case "cs380":
                    fname = "cs380";
                    cpname = "upgrade.exe";
                    break;
                case "cst240":
                case "cs400":
                    fname = "cs400";
                    cpname = "upgrade.exe";
                    break;
                case "cs600":
                    fname = "cs600";
                    cpname = "upgrade.exe";
                    break;
                case "cs1200":
                    fname = "cs1200";
                    cpname = "Debug.exe";
                    break;
                case "cs1300":
                    fname = "cs1300";
                    cpname = "Debug.exe";
                    break;
                case "cs1300a":
                    fname = "cs1300a";
                    cpname = "Debug.exe";
                    break;
                case "cs6400":
                    fname = "cs6400";
                    cpname = "Debug.exe";
                    break;
                case "cs4000":
                    fname = "cs6400";
                    cpname = "Debug.exe";
                    break;
            }
            if (cpname != "")
            {
                this.Cursor = Cursors.Wait;
                Process[] ps = Process.GetProcesses();
                foreach (var p in ps)//遍历所有正在运行的进程
                    if (cpname == (p.ProcessName + ".exe"))//根据进程名称判断
                        return;

                Process.Start(AppPath.CombinePath("program", fname, cpname));


            }
        }

        /// <summary>
        /// 改变工具选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbbModule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (cbbModule.SelectedValue != null)
            {
                Initialize();
                string p = ((Upgrader)cbbModule.SelectedValue).@params;
                if (p.Contains(@":\"))
                {
                    tbip.Text = p;
                    tbport.Text = "";
                }
                else
                {


                    string[] ss = ((Upgrader)cbbModule.SelectedValue).@params.Split(':');
                    tbip.Text = ss.Count() >= 1 ? ss[0] : "";
                    tbport.Text = ss.Count() >= 2 ? ((Upgrader)cbbModule.SelectedValue).@params.Replace(tbip.Text + ":", "") : "";
                }

                btnConn.IsEnabled = true;
                setInfo(0, ((Upgrader)cbbModule.SelectedValue).module + Properties.Resources.String65);

            }
        }

        /// <summary>
        /// Removes blank entries from l1 in place, then returns true as soon as an entry is one of
        /// the two bracketed placeholder texts or its trimmed text occurs anywhere in l2 as a
        /// substring. Example: l1 ["", "A1"], l2 "x A1 y" gives true. Any exception yields false.
        /// </summary>
        private bool isContains(List<string> l1, string l2)
        {
            try
            {

                l1.RemoveAll(p => p.Trim() == "");


                for (int i = 0; i < l1.Count; i++)
                {
                    if (l1[i] == "(" + Properties.Resources.String66 + ")" || l1[i] == "(未获取)")
                    {
                        return true;
                    }

                    if (l2.Contains(l1[i].Trim())) return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
        /// <summary>
        /// 开始升级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if (listUpgradeFile.Count == 0) { MessageBox.Show(Properties.Resources.String67); return; }
            if (MessageBox.Show(Properties.Resources.String68 + "\r\n" + Properties.Resources.String69 + "\r\n" + Properties.Resources.String70 + "\r\n" + "\r\n" + Properties.Resources.String71, Properties.Resources.String72, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) return;
            try
            {
                if (!"上位机软件#Host computer software".Split('#').Contains(cbbModule.Text))
                {
                    if (App.Is0ffline)
                    {
                        string sssssss = File.ReadAllText(TmpPath.CombinePath(App.offlinePackpath, "id.txt"));
                        string[] ss = sfdasfdsa.Split(';');
                        if (!isContains(ss.ToList(), sssssss))
                        {
                            var string2 = string.Format(Properties.Resources.String73, sssssss, sfdasfdsa);
                            MessageBox.Show(string2);
                            Window6 ww = new Window6(DateTime.Now.ToString("ddmm"), DateTime.Now.ToString("ss"), string2);
                            bool? ssssss = ww.ShowDialog();
                            if (ssssss == null || ssssss == false)
                            {
                                setInfo(1, Properties.Resources.String74);
                                return;
                            }
                        }
                    }
                }


                List<DeviceUpgraderRequest.Value> value = new List<DeviceUpgraderRequest.Value>();
                for (int i = 0; i < listUpgradeFile.Count; i++)
                {
                    if (!listUpgradeFile[i].IsChecked) continue;
                    if (listUpgradeFile[i].IsVersionVerificationPassed)
                    {
                        value.Add(new DeviceUpgraderRequest.Value
                        {
                            module = listUpgradeFile[i].Upgrader.module,
                            version = listUpgradeFile[i].Upgrader.version,
                            file = listUpgradeFile[i].Upgrader.upgradeFile
                        });
                    }
                }

                // Controls are locked before sending; App.isBusy is cleared again only by the
                // catch below or by a later Initialize.
                this.btnUpd.IsEnabled = false;
                this.btnCancel.IsEnabled = true;
                App.isBusy = true;
                this.chkVersion.IsEnabled = false;
                this.btnSel.IsEnabled = false;

                Cursor = Cursors.Wait;
                // Task.Run keeps the UI thread free while PassRequest runs, so engine responses
                // that use Dispatcher.Invoke can still be processed.
                await Task.Run(() => this.upgradeEngine.PassRequest(new DeviceUpgraderRequest { @params = new DeviceUpgraderRequest.Params { identifier = "pack", value = value.ToArray() } }));
            }
            catch (Exception ex)
            {
                setInfo(1, ex.Message);
                this.btnUpd.IsEnabled = true;
                App.isBusy = false;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }

        }
        /// <summary>
        /// 强制断开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnCancel_Click(object sender, RoutedEventArgs e)
        {

            if (MessageBox.Show(Galvitor.Tool.Ota.Properties.Resources.String75, Properties.Resources.String76, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel) return;
            Init();
            if (connEvent != null) connEvent(false);

        }


        /// <summary>
        /// Re-runs the version check on every row with the new checkbox state.
        /// </summary>
        private void chkVersion_Click(object sender, RoutedEventArgs e)
        {
            listUpgradeFile.ForEach(p => p.CheckVersion(chkVersion.IsChecked.Value));
        }

        /// <summary>
        /// Sets every row's check mark to the select-all box's state.
        /// </summary>
        private void cbx_Click(object sender, RoutedEventArgs e)
        {
            listUpgradeFile.ForEach(p => p.IsChecked = cbx.IsChecked.Value);
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
        }



        /// <summary>
        /// Opens Window2 with the current module list and OtaServer; this button is hidden in
        /// offline mode by Initialize.
        /// </summary>
        private void btnCancel2_Click(object sender, RoutedEventArgs e)
        {
            Window2 m = new Window2(listUpgrader);
            m.OtaServer = otaServer;
            m.ShowDialog();
        }


        /// <summary>
        /// Created with the control and reset by Initialize through Init(); its two events are
        /// wired once in the constructor.
        /// </summary>
        UpgradeEngine upgradeEngine = new UpgradeEngine();
    }
}
