/*
 * Lets a user pick upgrade files per module, then downloads them and builds an encrypted offline
 * upgrade package as a zip in a chosen folder. AddUpgradeFile receives the files chosen in
 * FrmSelectFile and keeps listUpgraderFile, the grid source, free of duplicate modules.
 * Button_Click_1 runs the download, filtering, config and encryption on a worker thread, then
 * calls packing. packing bundles the encrypted file with a renamed copy of the application
 * directory and a readme. Log lines from both threads and from the MakeOfflineFile singleton reach
 * cb11 through writeInfo. The OtaServer setter must be called before selecting files or building,
 * since both read its device options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Galvitor.Acs.Core.Model;
using Galvitor.Tool.Ota.ServiceReference2;
using Galvitor.Tool.Ota.ServiceReference5;
using MakeFileModel;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// Window2.xaml 的交互逻辑
    /// </summary>
    public partial class Window2 : Window
    {

        /// <summary>
        /// Ota服务实例
        /// </summary>
        private OtaServer otaServer;

        public OtaServer OtaServer
        {
            set
            {
                this.otaServer = value;
            }
        }

        /// <summary>
        /// 升级器列表
        /// </summary>
        private List<Upgrader> listUpgrader = new List<Upgrader>();
        /// <summary>
        /// 升级文件列表
        /// </summary>
        private List<UpgraderFile> listUpgraderFile = new List<UpgraderFile>();

        private RequestManagerClient client = App.RequestManagerClient;

        public string dir { get; set; }

        /// <summary>
        /// The caller's list becomes the module combo source without being copied; listUpgraderFile
        /// starts empty and is bound to the grid, so later Items.Refresh calls show its changes.
        /// </summary>
        public Window2(List<Upgrader> list)
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.listUpgrader = list;
            this.cbbModule.ItemsSource = this.listUpgrader;
            this.dgfiles.ItemsSource = this.listUpgraderFile;

            // These assignments route the singleton's three callbacks into this window's log,
            // including messages from IntialConfig during a build; a later Window2 would replace
            // them with its own.
            TSingBaseEntity<MakeOfflineFile>.Instance.ErrorMsgEvent = errorMsg;
            TSingBaseEntity<MakeOfflineFile>.Instance.operateEvent = operate;
            TSingBaseEntity<MakeOfflineFile>.Instance.resultMsgEvent = resultMsg;
        }
        /// <summary>
        /// 添加升级文件到模块中
        /// </summary>
        /// <param name="upd">升级文件集合</param>
        private void AddUpgradeFile(UpgraderFile[] upd)
        {
            // A file is added only when no file for the same module is already listed. The first
            // file chosen for a module wins, and choosing another is ignored until the existing
            // one is removed.
            upd.ToList().ForEach(p =>
            {
                //模块不存在的情况下
                if (listUpgraderFile.Find(p1 => p1.module == p.module) == null)
                    listUpgraderFile.Add(p);
            });
            // List<T> raises no change notifications, so the grid must be refreshed by hand.
            dgfiles.Items.Refresh();
        }

        private void writeInfo(string msg)
        {
            // Invoke runs the update on the UI thread and blocks the caller until it is done, so
            // worker code such as the build task can log in order.
            this.Dispatcher.Invoke(() => {
                cb11.Text += msg;
                cb11.Text += "\r\n";
                cb11.ScrollToEnd();
            }
            );

        }
        private void errorMsg(string msg)
        {
            this.writeInfo("[" + Properties.Resources.String81 + "]" + msg);
        }
        private void operate(string msg)
        {
            this.writeInfo("=>" + msg);
        }
        private void resultMsg(string msg)
        {
            this.writeInfo("[" + Properties.Resources.String82 + "]" + msg);
        }

        /// <summary>
        /// 添加升级文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // SelectedValue is the Upgrader itself here, as the casts below show.
            if (cbbModule.SelectedValue == null)
            {
                MessageBox.Show(Properties.Resources.String83);
                return;
            }

            Action<UpgraderFile[]> act = AddUpgradeFile;

            FrmSelectFile frm;
            // Identifies the current device to the file picker; ClientId is left blank.
            Device d = new Device
            {
                ProductKey = this.otaServer.PDeviceOptions.ProductKey,
                DeviceName = this.otaServer.PDeviceOptions.DeviceName,
                ClientId = ""

            };
            frm = new FrmSelectFile(act, d);
            frm.Title = Properties.Resources.String84 + ((Upgrader)cbbModule.SelectedValue).module;
            frm.GetAction += Frm_GetAction;
            frm.Module = ((Upgrader)cbbModule.SelectedValue).module;
            // The picker gets a separate list holding the same file objects, so it can see what is
            // already chosen without changing listUpgraderFile; new choices come back only through
            // AddUpgradeFile.
            List<Galvitor.Acs.Core.Model.UpgraderFile> list = new List<Galvitor.Acs.Core.Model.UpgraderFile>();
            listUpgraderFile.ForEach(p => list.Add(p));
            frm.SelectUpgradeFile = list;
            frm.ShowDialog();
        }

            private void Frm_GetAction(string obj)
        {

        }
   
        /// <summary>
        /// 获取设备标识
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private dev GetDev(string s)
        {
            // Keys are matched exactly and in lower case, so a name such as CM320 falls to the
            // default. Example: cm320 gives CM and CM-320; an unlisted device name dn with product
            // key pk gives PK and DN.
            dev d = new dev();
            switch (s)
            {
                case "cm180p": d.productType = "CM"; d.machineType = "CM-180Plus"; break;
                case "cm320": d.productType = "CM"; d.machineType = "CM-320"; break;
                case "cm640": d.productType = "CM"; d.machineType = "CM-640"; break;
                case "cs2000": d.productType = "CS"; d.machineType = "CS-2000"; break;
                case "cs1600": d.productType = "CS"; d.machineType = "CS-16000New"; break;
                case "la60": d.productType = "LA"; d.machineType = "LA60"; break;
                case "bf7200": d.productType = "BF"; d.machineType = "BF-7200"; break;
                case "btl8000": d.productType = "BF"; d.machineType = "BTL-8000"; break;
                case "gds120": d.productType = "Uri"; d.machineType = "GDS-120"; break;
                case "hc300": d.productType = "Uri"; d.machineType = "HC-300"; break;
                case "nue1000":d.productType = "Mol"; d.machineType = "NUE-1000"; break;
                case "bca3000": d.productType = "BCA"; d.machineType = "BCA-3000"; break;
                case "bsp800": d.productType = "BCA"; d.machineType = "BSP-800"; break;
                case "csm8000": d.productType = "CSM"; d.machineType = "CSM-8000"; break;
                default:
                    d.productType = otaServer.PDeviceOptions.ProductKey.ToUpper();
                    d.machineType = this.otaServer.PDeviceOptions.DeviceName.ToUpper();
                    break;
            }
            return d;
        }

        /// <summary>
        /// Carries the product and machine type passed to MakeOfflineFile.IntialConfig.
        /// </summary>
        private class dev
        {
            public string productType { get; set; }

            public string machineType { get; set; }
        }

        /// <summary>
        /// 拷贝目录下所有文件
        /// </summary>
        /// <param name="sourceDire">原目录</param>
        /// <param name="destDire">目标目录</param>
        /// <param name="backupsDire">备份目录，如果为null，不执行备份操作</param>
        public void CopyDireToDire(string sourceDire, string destDire, string backupsDire = null)
        {
            // Returns quietly when either directory is missing, which is why the recursive step
            // creates the destination subdirectory before descending.
            if (!Directory.Exists(sourceDire) || !Directory.Exists(destDire))
                return;
            DirectoryInfo source = new DirectoryInfo(sourceDire);
            FileInfo[] files = source.GetFiles();
            foreach (FileInfo f in files)
            {
                // The test is on the whole lowercased path, so if the source directory's own path
                // contained otaapp or unins, every file would be skipped.
                if (f.FullName.ToLower().Contains("otaapp") || f.FullName.ToLower().Contains("unins") )
                    continue;
                string sourceFilePath = f.FullName;
                // Destination and backup paths come from plain string replacement, so sourceDire
                // must appear verbatim, with the same casing and separators, in the paths
                // DirectoryInfo returns; otherwise destFilePath stays equal to the source path.
                string destFilePath = sourceFilePath.Replace(sourceDire, destDire);//目标文件路径
                // An existing destination file is copied to the backup directory before it is
                // overwritten; files new to the destination get no backup.
                if (backupsDire != null)
                {
                    if (File.Exists(destFilePath))
                    {
                        Directory.CreateDirectory(backupsDire);
                        string backupsFilePath = destFilePath.Replace(destDire, backupsDire);//配置文件备份路径
                        File.Copy(destFilePath, backupsFilePath, true);
                    }
                }
                File.Copy(sourceFilePath, destFilePath, true);
            }

            DirectoryInfo[] directorys = source.GetDirectories();
            foreach (DirectoryInfo d in directorys)
            {
                // Skipped subdirectories are not created in the destination at all.
                if (d.FullName.ToLower().Contains("appdata") || d.FullName.ToLower().Contains("update")   || d.FullName.ToLower().Contains("otaapp"))
                    continue;
                string sourcePath = d.FullName;
                string destPath = sourcePath.Replace(sourceDire, destDire);
                string backPath = null;
                if (backupsDire != null)
                {
                    // The backup subpath is derived from the source path, so it mirrors the
                    // destination layout.
                    backPath = sourcePath.Replace(sourceDire, backupsDire);
                }
                Directory.CreateDirectory(destPath);
                CopyDireToDire(sourcePath, destPath, backPath);
            }
        }
        /// <summary>
        /// 封包
        /// </summary>
        /// <param name="path"></param>
        private void packing(string path)
        {
            // Everything under the application base directory, minus the excluded names, is copied
            // into the package's Upgrade folder.
            string dir = Galvitor.AppPath.BaseDirectory;
            // The package name is the product key, device name, user and a twelve-digit
            // yyMMddHHmmss timestamp joined by underscores, so two builds only share a name if
            // they fall in the same second.
            string packname = this.otaServer.PDeviceOptions.ProductKey + "_" + this.otaServer.PDeviceOptions.DeviceName + "_" + App.User + "_" + DateTime.Now.ToString("yyMMddHHmmss");

            string dirpath = path + "\\" + packname + "\\";
            string upgradePath= dirpath+"\\Upgrade\\";
            string readme = Galvitor.AppPath.CombinePath(dirpath, Properties.Resources.String104+".txt");
            Directory.CreateDirectory(dirpath);
            Directory.CreateDirectory(upgradePath);
            File.AppendAllText(readme, "Date:" + DateTime.Now.ToString() + "\r\n");
            File.AppendAllText(readme, "\r\n");
            File.AppendAllText(readme, Properties.Resources.String103 + "\r\n");
            // packing runs on the build's worker thread, so the tab and the SN text box are read
            // through the dispatcher; the serial-number section is written only when tab t2 is
            // active.
            this.Dispatcher.Invoke(() =>
            {
                if (t2.IsSelected)
                {
                    File.AppendAllText(readme, "=========================================================================================\r\n");
                    File.AppendAllText(readme, "SN:\r\n");
                    File.AppendAllText(readme, dddd1.Text + "\r\n");
                }
            })
            ;

            File.AppendAllText(readme, "=========================================================================================\r\n");
            File.AppendAllText(readme, "Client Id:\r\n");
            // clientIds was captured on the UI thread before the build started.
            File.AppendAllText(readme, clientIds + "\r\n");

            File.AppendAllText(readme, "=========================================================================================\r\n");
            File.AppendAllText(readme, "Units:\r\n");
            // Writes one line per chosen file: the English module name and the version.
            listUpgraderFile.ForEach(u => File.AppendAllText(readme, u.moduleEN + " " + u.version + "\r\n"));

            File.AppendAllText(readme, "=========================================================================================\r\n");

            this.CopyDireToDire(dir, upgradePath);
            // Moves the encrypted package file from the selected folder into Upgrade, then renames
            // the copied client executable and its config to offline.exe. Each Move throws if its
            // source is missing or the target exists, and the build's catch logs that.
            File.Move(path + "\\pack.pdb", upgradePath + "pack.pdb");
            File.Move(upgradePath +  "otaClient.exe", upgradePath + "offline.exe");
            File.Move(upgradePath + "otaClient.exe.Config", upgradePath + "offline.exe.Config");

            
            // Only the zip is kept; the staging folder is deleted after compression.
            System.IO.Compression.ZipFile.CreateFromDirectory(dirpath, path+"\\" + packname+".zip");
            System.IO.Directory.Delete(dirpath,true);
            writeInfo(Properties.Resources.String85 + path + "\\" + packname + ".zip");

        }
        /// <summary>
        /// 客户ID
        /// </summary>
        private string clientIds = "";

        /// <summary>
        /// 下载并生成升级包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Click_1(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            if (System.Windows.Forms.DialogResult.OK == fbd.ShowDialog())
            {
                // dd is disabled and the sp1 panel is shown for the whole build; Window_Closing
                // refuses to close while sp1 is visible.
                dd.IsEnabled = false;
                sp1.Visibility = Visibility.Visible;
                // The encrypted payload zip is written beside the pack staging folder, not inside
                // it, so it is not removed when the finally block deletes that folder.
                string zip = Galvitor.AppPath.CombinePath(fbd.SelectedPath, "pack.pd");
                this.Cursor = System.Windows.Input.Cursors.Wait;
                // Client IDs come from dddd on tab t1, otherwise from dddd2, which dd1_Click fills
                // from serial numbers.
                clientIds = t1.IsSelected ? dddd.Text : dddd2.Text;
                string packpath = Galvitor.AppPath.CombinePath(fbd.SelectedPath, "pack");

                string upgraderPath = Galvitor.AppPath.CombinePath(packpath, "Upgrader");
                string upgraderFilePath = Galvitor.AppPath.CombinePath(packpath, "UpgraderFile");
                try
                {
                    await Task.Run(() =>
                    {
                        Directory.CreateDirectory(packpath);
                        Directory.CreateDirectory(upgraderPath);
                        Directory.CreateDirectory(upgraderFilePath);
                        // The staging folder holds the serialized file list, the client IDs,
                        // downloaded files under UpgraderFile and upgrader downloads under
                        // Upgrader.
                        string upgradeFiles = Galvitor.Utils.DynamicJson.Serialize(listUpgraderFile);
                        File.WriteAllText(Galvitor.AppPath.CombinePath(packpath, "UpgraderFile.txt"), upgradeFiles);
                        File.WriteAllText(Galvitor.AppPath.CombinePath(packpath,"id.txt"),clientIds);
                        int i = 0;
                        listUpgraderFile.ForEach(p =>
                        {
                            string filename = System.IO.Path.GetFileName(p.upgradeFile.fileName);
                            var upgradeServer = new ServiceReference2.SessionManagerClient();

                            var profile = new Galvitor.Acs.Core.Profile.DefaultProfile();
                            // Each file's download URL is requested from the session service with
                            // the default profile's endpoint URI, using a new client for each
                            // file.
                            string url = upgradeServer.Getsanma11(p.upgradeFile.fileName, profile.GetEndpoint(profile.DefaultEndpoint).ServerUri);
                            upgradeServer.Close();
                            using (WebClient wc = new WebClient())
                            {
                                var downpath = TmpPath.CombinePath(upgraderFilePath,filename);
                                wc.DownloadFile(url, downpath);
                            }
                            writeInfo("Download=>" + p.fileName);
                        });
                        // Upgraders are narrowed to modules that are the parent module of at least
                        // one chosen file. Example: modules A, B and C, with files whose
                        // parentModule is A, leave only A.
                        var upgraders = new List<Upgrader>(listUpgrader);
                        var modulesWithoutFiles = upgraders.Select(p => p.module).ToList().Except(listUpgraderFile.Select(u => u.parentModule).ToList()).ToList();
                        modulesWithoutFiles.ForEach(p => upgraders.Remove(upgraders.Find(u => u.module == p)));
                        string upgrader = Galvitor.Utils.DynamicJson.Serialize(upgraders);
                        File.WriteAllText(Galvitor.AppPath.CombinePath(packpath, "Upgrader.txt"), upgrader);
                        for (i = 0; i < upgraders.Count; i++)
                        {
                            // A failed upgrader download logs and returns from the task lambda
                            // only. No package is built, yet the await completes normally and the
                            // finally block still cleans up.
                            if (upgraders[i].upgradeFile.Download(upgraderPath) == null)
                            {
                                writeInfo(Properties.Resources.String86 + "DLL download errors! ");
                                return;
                            }
                        }
                        // The device identity for the offline config comes from GetDev; encrypt.di
                        // is written into the staging folder so it ends up in the zip.
                        dev d = this.GetDev(this.otaServer.PDeviceOptions.DeviceName);
                        TSingBaseEntity<MakeOfflineFile>.Instance.IntialConfig(d.productType, d.machineType, clientIds, Galvitor.AppPath.CombinePath(packpath, "encrypt.di"));
                        System.IO.Compression.ZipFile.CreateFromDirectory(packpath, zip);
                        FileCrypto.EncryptFile(zip);
                        this.packing(fbd.SelectedPath);
                    });
                }
                catch (Exception ex)
                {
                    // An exception thrown in the task resurfaces at the await and is logged to
                    // cb11 rather than shown in a dialog.
                    writeInfo(Properties.Resources.String86 + ex.Message);
                }
                finally
                {
                    // After the await, execution is back on the UI thread, so controls are reset
                    // directly; the staging folder is deleted whether or not the build succeeded.
                    dd.IsEnabled = true;
                    System.IO.Directory.Delete(packpath, true);
                   
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    sp1.Visibility = Visibility.Hidden;
                    cb11.ScrollToEnd();
                }
            }
        }
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

        }
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // With no rows there is nothing to remove; with rows but no selection, Remove gets
            // null and changes nothing.
            if (dgfiles.Items.Count == 0)
                return;
            listUpgraderFile.Remove((UpgraderFile)dgfiles.SelectedItem);
            dgfiles.Items.Refresh();
        }

        private void dd1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                // Each non-empty serial number in the semicolon-separated dddd1 text is sent to
                // the session service, and every non-empty result is appended to dddd2 with no
                // separator between them.
                var sessionClient = new Galvitor.Tool.Ota.ServiceReference2.SessionManagerClient();
                dddd2.Text = "";
                var sns = dddd1.Text.Split(';');
                string h = "";

                sns.ToList().FindAll(d => d != "").ForEach(p =>
                {
                  
                    var z = sessionClient.ZppGetMatnrSernr(p).ToList();
                     z.RemoveAll(m => string.IsNullOrEmpty(m));
                    z.ForEach(o =>
                    {
                        dddd2.Text += o;
                    });
                    // Adds a summary line formatted from String100, using the serial number and
                    // its result count.
                    h = h + string.Format(Properties.Resources.String100, p,z.Count());
                });
                sessionClient.Close();
                System.Windows.MessageBox.Show(h + "\r\n" + dddd2.Text);
             
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.String101+ex.Message);
            }

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // sp1 is visible only while a build runs, so closing is cancelled until the build
            // finishes.
            if (sp1.Visibility == Visibility.Visible)
            {
                MessageBox.Show(Properties.Resources.String112);
                e.Cancel = true;
            }
        }
    }
}
