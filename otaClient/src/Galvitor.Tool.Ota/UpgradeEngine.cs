/*
 * Drives a remote, step-by-step device upgrade. PassRequest stores each incoming request and
 * dispatches on its identifier: "dll" loads an upgrader library, "conn" connects it, "pack"
 * fetches and unpacks packages and then starts the upgrade, "start" starts it again, "getversion"
 * asks for versions, and anything else resets the engine. State carries over between requests in
 * fields: the current request, the loaded IUpgrade, args, the package files, PUK2, clientid and
 * the enc helper. init recreates enc, which upgrade_conn and upgrade_pack depend on. Every
 * outcome, including events from the loaded upgrader, goes out through PublishToIot as a
 * DeviceUpgraderResponse with a numeric step. Operation forwards operation logs to the cloud
 * service, and OtaServer supplies the module name and version.
 */
using Galvitor.Acs.Core;
using Galvitor.Acs.Core.Profile;
using Galvitor.Auth;
using Galvitor.Auth.Operation;
using Galvitor.IO;
using Galvitor.Net.Web;
using Galvitor.Tool.Ota.ServiceReference2;
using Galvitor.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using File = System.IO.File;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 升级控制
    /// </summary>
    public class UpgradeEngine
    {
        /// <summary>
        /// 主体
        /// </summary>
        private Device device;

        /// <summary>
        /// Raised by PublishToIot for every status response. When nothing is subscribed, the
        /// response is dropped.
        /// </summary>
        public event Action<DeviceUpgraderResponse> PublishResponse;

        /// <summary>
        /// Public reset entry point. PassRequest also uses it for "close" and for unknown
        /// identifiers.
        /// </summary>
        public void Init()
        {
            init();
        }

        /// <summary>
        /// Raised with the current client id whenever the loaded upgrader reports one.
        /// </summary>
        public event Action<string> ClientIdReceived;

        /// <summary>
        /// 加载升级动态库
        /// </summary>
        private async void upgrade_dll()
        {
            WebDownLoadFile downFile = null;
            // These four paths are filled only in offline mode. Each pairs a source file in the
            // offline package folder with a target in the temp folder.
            string encrypt = "";
            string encrypt1 = "";
            string encryptM = "";
            string encryptM1 = "";
            if (App.Is0ffline)
            {
                // Only the file name is kept, so the package is looked up in the offline
                // "Upgrader" subfolder whatever path the request gives.
                var fname = Path.GetFileName(request.@params.value[0].file.fileName);
                string file = TmpPath.CombinePath(
                    App.offlinePackpath, "Upgrader", fname);

                encrypt = TmpPath.CombinePath(App.offlinePackpath, "encrypt.di");
                encrypt1 = TmpPath.CombinePath(tmpPath, "encrypt.di");
                encryptM = TmpPath.CombinePath(App.offlinePackpath, "md5_V4.dll");
                encryptM1 = TmpPath.CombinePath(tmpPath, "md5_V4.dll");
                string file1 = TmpPath.CombinePath(tmpPath, fname);
                try
                {
                    // If the copy fails, downFile stays null, and the branch below publishes step
                    // -2 and marks the entry downFail.
                    File.Copy(file, file1, true);
                    downFile = new WebDownLoadFile(file1);
                }
                catch (Exception ex)
                {
                    Galvitor.Tool.Ota.Logger.WriteException("uperror", ex);
                }

            }
            else
            {
                downFile = request.@params.value[0].file.Download(tmpPath);
            }
            // Either a failed download or a failed unpack takes the else branch (-2 and downFail).
            if (downFile != null && downFile.UnZipToDirectory(null))
            {
                //解压文件
                if (File.Exists(encrypt))
                {
                    // The two extra files from the offline folder are placed in the temp folder
                    // only when they exist.
                    File.Copy(encrypt, encrypt1, true);
                }
                if (File.Exists(encryptM))
                {
                    File.Copy(encryptM, encryptM1, true);
                }
                PublishToIot("dll", 102);
                // The state is stored as the enum member's name string, the same form upgrade_pack
                // and the event handlers use.
                request.@params.value[0].state = State.downSuccess.ToString();

                // Reflection loading runs on the thread pool. A true result means LoadUpgradeDll
                // has already set Upgrade.
                var s = await Task.Run(() => LoadUpgradeDll(downFile.FileOrDirName));
                if (s)
                {
                    PublishToIot("dll", 103);

                    //连接请求
                    Upgrade.ErrorEvent += Upgrade_ErrorEvent;
                    Upgrade.LogEvent += Upgrade_LogEvent;
                    Upgrade.ProgressEvent += Upgrader_ProgressEvent;
                    Upgrade.SuccessEvent += Upgrade_SuccessEvent;
                    Upgrade.GetClientIdEvent += Upgrade_GetClientIdEvent;
                    Upgrade.GetVersionEvent += Upgrade_GetVersionEvent;
                    Upgrade.GetPUK2Event += Upgrade_GetPUK2Event;
                    upgrade_conn();
                }
                else
                {
                    // Step -3 means no DLL in the unpacked package produced an IUpgrade instance.
                    PublishToIot("dll", -3, null);
                }


            }
            else
            {
                request.@params.value[0].state = State.downFail.ToString();
                PublishToIot("dll", -2, null);
            }

        }

        /// <summary>
        /// Stores the key reported by the upgrader. upgrade_pack later passes it to enc.Connect and
        /// uses it to decide whether to encrypt, unless it equals the literal checked there.
        /// </summary>
        private void Upgrade_GetPUK2Event(string obj)
        {
            PUK2 = obj;
            PublishToIot("", 110, Galvitor.Tool.Ota.Properties.Resources.String110);
        }

        /// <summary>
        /// Recomputed on every read by calling TmpPath.CreatePath("tmp").
        /// </summary>
        public string tmpPath
        {
            get
            {
                return Galvitor.Tool.Ota.TmpPath.CreatePath("tmp");
            }
        }

        /// <summary>
        /// 升级接口
        /// </summary>
        public IUpgrade Upgrade { get; set; }
        /// <summary>
        /// 远程升级请求参数
        /// </summary>
        public DeviceUpgraderRequest request { get; set; }
        /// <summary>
        /// 升级器连接参数
        /// </summary>
        public string[] args { get; set; }

        /// <summary>
        /// Fallback id from the resources. It stays in place while the upgrader reports only empty
        /// ids.
        /// </summary>
        private string _clientid = Galvitor.Tool.Ota.Properties.Resources.String17;
        public string clientid { get { return _clientid; } private set { _clientid = value; } }

        /// <summary>
        /// Native helper shared by several steps. init destroys and recreates it, upgrade_conn
        /// reads the server connection parameter from it, and upgrade_pack connects it with PUK2
        /// and encrypts the package files.
        /// </summary>
        private libfuze_clr.libfuzeEnc enc = new libfuze_clr.libfuzeEnc();

        public string PUK2 { get; set; } = "";

        /// <summary>
        /// Package files collected by the last "pack" step. FileClear disposes and deletes them.
        /// </summary>
        public Galvitor.IO.File[] files { get; set; }

        /// <summary>
        /// 杀进程
        /// </summary>
        private void KillProcess()
        {
            // Matches each running process by exact name against the four names in the list. A
            // failed Kill is logged and the loop goes on.
            Process[] ps = Process.GetProcesses();//得到所有打开的进程 
            foreach (Process temp in ps)
            {
                if ("BootUpgradeTool,Debug,upgrade,BootUpgradeTool_fus560".Split(',').Contains(temp.ProcessName))
                {
                    try
                    {
                        temp.Kill();
                    }
                    catch (Exception ex)
                    {
                        Galvitor.Tool.Ota.Logger.WriteException("uperror", "Kill()=>" + ex);
                    }
                }


            }

        }
        /// <summary>
        /// 初始化
        /// </summary>
        public void init()
        {
            try
            {
                // enc is recreated first. If Create fails, init publishes -8 and returns without
                // killing processes or clearing any state.
                if (enc.IsCreated())
                    enc.Destory();

                if (!enc.Create())
                {
                    PublishToIot("", -8, Galvitor.Tool.Ota.Properties.Resources.String106);
                    return;
                }
                KillProcess();
                if (Upgrade != null)
                {
                    try
                    {
                        // A failing Disconnect is logged, and the reset continues.
                        Upgrade.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        Galvitor.Tool.Ota.Logger.WriteException("uperror", "Upgrade.Disconnect()=>" + ex);
                    }

                }
                Upgrade = null;
                args = null;
                request = null;
                // The tracked package files are disposed and deleted before the whole tmp
                // directory is removed below.
                FileClear();


                //删除临时文件
                string path = Galvitor.Tool.Ota.TmpPath.CombinePath(
                      Galvitor.Tool.Ota.TmpPath.BaseDirectory, "tmp");
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                // Any exception in the steps above is logged, and the steps after it are skipped.
                progress = 0;
            }
            catch (Exception ex)
            {
                Galvitor.Tool.Ota.Logger.WriteException("uperror", "init()=>" + ex);
            }



        }
        public void FileClear()
        {
            // Each file is disposed before being deleted. The "upgrade" subfolder is removed only
            // when files was set, but files ends up null in every case.
            if (files != null)
            {
                files.ToList().ForEach(p =>
                {
                    p.Dispose();
                    if (File.Exists(p.FullPath))
                    {
                        File.Delete(p.FullPath);
                    }
                });
                var dir = Galvitor.Tool.Ota.TmpPath.CombinePath(tmpPath, "upgrade");
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            files = null;
        }

        private void Upgrade_GetVersionEvent(Dictionary<string, string> obj)
        {

            PublishToIot("", 107, "", obj);
        }

        private void Upgrade_GetClientIdEvent(string obj)
        {
            // A null or empty id from the upgrader keeps the previous value, which starts as the
            // resource fallback.
            clientid = string.IsNullOrEmpty(obj) ? clientid : obj;
            ClientIdReceived.Invoke(clientid);

        }



        /// <summary>
        /// 连接请求
        /// </summary>
        private void upgrade_conn()
        {
            try
            {
                // Requires a created enc and a loaded Upgrade. Any exception, for example when no
                // upgrader is loaded yet, is reported as step -8 with its message.
                string server = enc.GetConnectionParameter();
                if (server.Length == 0)
                {
                    PublishToIot("", -8, Galvitor.Tool.Ota.Properties.Resources.String107);
                    return;
                }
                // The request args and enc's parameter are joined with ':' and split. With args
                // "COM3" and parameter "x:1", args becomes ["COM3","x","1"].
                string[] sargs = (request.@params.args + ":" + server).Split(':');
                // A drive path keeps its colon. "C:\dir" gives "C:\dir:srv", which splits into
                // ["C","\dir","srv"], and args becomes ["C:\dir"] without the server part.
                if (request.@params.args.Contains(@":\"))
                {
                    args = new string[] { sargs[0] + ":" + sargs[1] };

                }
                else
                {
                    args = sargs;
                }
                // Publishes step 104 on success and -4 on failure.
                if (Upgrade.Connect(args))
                {
                    PublishToIot("dll", 104);
                }
                else
                {
                    PublishToIot("dll", -4, null);
                }
            }
            catch (Exception ex)
            {
                PublishToIot("", -8, ex.Message);
            }
        }

        /// <summary>
        /// 下载升级包
        /// </summary>
        private async void upgrade_pack()
        {
            // A PUK2 other than this literal must connect enc before any download. Otherwise -8 is
            // published and nothing is fetched.
            if (PUK2 != "hello")
            {
                //获取公钥2
                if (!enc.Connect(PUK2))
                {
                    PublishToIot("", -8, Galvitor.Tool.Ota.Properties.Resources.String108);
                    return;
                }
            }
            // A null list counts as zero. It then returns with -8 before the old files are
            // cleared.
            int length = request.@params.value != null ?
                                      request.@params.value.Count() : 0;
            if (length == 0)
            {
                PublishToIot("", -8, Galvitor.Tool.Ota.Properties.Resources.String18);
                return;
            }

            //清空升级包
            FileClear();

            PublishToIot("", 108, string.Format(Galvitor.Tool.Ota.Properties.Resources.String19, length));
            //pack修改从webclient下载
            foreach (var p in request.@params.value)
            {
                try
                {
                    WebDownLoadFile ff;
                    if (App.Is0ffline)
                    {
                        // Offline packages come from the "UpgraderFile" subfolder of the offline
                        // package path.
                        var fname = Path.GetFileName(p.file.fileName);
                        string file = TmpPath.CombinePath(
                           App.offlinePackpath, "UpgraderFile", fname);
                        string file1 = TmpPath.CombinePath(tmpPath, fname);
                        File.Copy(file, file1, true);
                        ff = new WebDownLoadFile(file1);
                    }
                    else
                    {
                        var fname = Path.GetFileName(p.file.fileName);
                        SessionManagerClient sessionManagerClient = new SessionManagerClient();
                        DefaultProfile profile = new DefaultProfile();
                        // Online, the session manager service returns a download URL for the file
                        // name, given the default endpoint's server URI. The client is closed
                        // before the download starts.
                        var url = sessionManagerClient.Getsanma11(p.file.fileName, profile.GetEndpoint(profile.DefaultEndpoint).ServerUri);
                        sessionManagerClient.Close();
                        // When the endpoint's server URI equals one fixed value, a fixed host
                        // inside the returned URL is replaced by that URI. Otherwise the URL is
                        // used unchanged.
                        var downloadUrl = profile.GetEndpoint(profile.DefaultEndpoint).ServerUri == "203.0.113.10" ? url.Replace("172.17.2.17", profile.GetEndpoint(profile.DefaultEndpoint).ServerUri) : url;
                        string file1 = TmpPath.CombinePath(tmpPath, fname);
                        using (var client = new WebClient())
                        {
                            client.DownloadFile(downloadUrl,file1);
                        }
                        ff = new WebDownLoadFile(file1);
                    }

                    // Each package unpacks into the shared "upgrade" subfolder. A failure is
                    // thrown so the catch below marks only this module as failed.
                    if (!ff.UnZipToDirectory("upgrade"))
                        throw new InvalidDataException(p.file.fileName);
                    PublishToIot(p.module, 106);
                    p.state = State.downSuccess.ToString();
                }
                catch (Exception ex)
                {
                    PublishToIot(p.module, -6, null);
                    p.state = State.downFail.ToString();
                    // length counts the packages that succeeded. With three entries and one
                    // failure it ends at 2, and the upgrade still goes ahead.
                    length--;
                    PublishToIot("", -8, ex.Message);
                }


            }

            if (length > 0)
            {
                //加密升级包

                PublishToIot("", 108, string.Format(Galvitor.Tool.Ota.Properties.Resources.String20));

                // Collects every file in the "upgrade" folder, so the contents of all successfully
                // unpacked packages are included.
                files = Galvitor.IO.File.GetFiles(
                Galvitor.Tool.Ota.TmpPath.CombinePath(
                    tmpPath, "upgrade"));
                if (PUK2 != "hello")
                {
                    bool e = false;
                    // Every file is attempted even after one fails. Any failure clears enc,
                    // publishes -8 and skips the start.
                    files.ToList().ForEach(p =>
                    {
                        if (!enc.EncryptFile(p.FullPath))
                        {
                            e = true;
                        }
                    });
                    if (e)
                    {
                        enc.Clear();
                        PublishToIot("", -8, Galvitor.Tool.Ota.Properties.Resources.String108);
                        return;
                    }
                }


                // A "pack" request therefore both prepares the files and starts the upgrade.
                upgrade_start();
            }
        }

        /// <summary>
        /// 开始升级
        /// </summary>
        private void upgrade_start()
        {
            try
            {
                // LoadFile hands over the files before Start. Any exception, including a missing
                // upgrader, is published as -8.
                PublishToIot("", 108, Galvitor.Tool.Ota.Properties.Resources.String21);
                Upgrade.LoadFile(files);
                Upgrade.Start();
            }
            catch (Exception ex)
            {
                PublishToIot("", -8, ex.Message);
            }
        }

        /// <summary>
        /// 远程参数传递动态判断
        /// </summary>
        /// <param name="request"></param>
        public void PassRequest(DeviceUpgraderRequest request)
        {
            // Stored before dispatch, because every step reads this.request. Each new request
            // replaces the previous parameters, and the identifier is matched case-insensitively.
            this.request = request;

            switch (request.@params.identifier.ToLower())
            {
                case "dll":
                    upgrade_dll();
                    break;
                case "conn":
                    upgrade_conn();
                    break;
                case "pack":
                    upgrade_pack();
                    break;
                case "start":
                    upgrade_start();
                    break;
                case "getversion":
                    upgrade_getversion();
                    break;
                // "close" resets and then publishes 109. Unknown identifiers reset without
                // publishing anything.
                case "close":
                    Init();
                    PublishToIot("", 109, Galvitor.Tool.Ota.Properties.Resources.String22);
                    break;
                default:
                    Init();
                    break;
            }


        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        private void upgrade_getversion()
        {
            try
            {
                // The anonymous object's ToString text, of the form "{ id = ..., code = 200, data
                // = { step = 107 } }", is sent as the module string with step 8.
                var requstobj = new
                {
                    id = Galvitor.Utils.Generate.NumID(),
                    code = 200,
                    data = new
                    {
                        step = 107
                    }
                };
                PublishToIot(requstobj.ToString(), 8);

            }
            catch (Exception ex)
            {
                PublishToIot("", -8, ex.Message);
            }


        }

        /// <summary>
        /// Logs the upgrader's progress and forwards the module name and step unchanged.
        /// </summary>
        private void Upgrader_ProgressEvent(string arg1, int arg2)
        {
                Galvitor.Tool.Ota.Logger.Write(arg1 + ":" + arg2, "Event", "Progress");
            PublishToIot(arg1, arg2);
        }

        /// <summary>
        /// Publishes 105, then marks the request entry whose module equals the text before the
        /// first '_'. For example, "mcu_1" matches "mcu". Any exception, such as a null request
        /// after a reset, is swallowed.
        /// </summary>
        private void Upgrade_SuccessEvent(string obj)
        {
            Galvitor.Tool.Ota.Logger.Write(obj, "Event", "Success");
            Galvitor.Tool.Ota.Logger.Write(
                "105:" + obj, "up", "");
            try
            {
                PublishToIot(obj, 105);
                var v = request.@params.value.ToList().Find(
                    p => p.module.Equals(obj.Split('_')[0]));

                if (v != null)
                {
                    v.state = State.upgradeSuccess.ToString();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="obj"></param>
        private async void Upgrade_LogEvent(string obj)
        {
            // Writing happens on the thread pool. The handler returns at the await, so the
            // upgrader's calling thread does not wait for the log write.
            await Task.Run(() =>
            {
                Galvitor.Tool.Ota.Logger.Write(obj, "upgrade");
            });
        }

        //错误输出
        private void Upgrade_ErrorEvent(string obj1, string obj2)
        {
            try
            {
                Galvitor.Tool.Ota.Logger.Write(obj1 + ":" + obj2, "Event", "Error");
                // A named module publishes -5 and marks its entry upgradeFail, unless the request
                // was cleared by a reset. An empty module publishes a general -8. Exceptions are
                // swallowed.
                if (!string.IsNullOrEmpty(obj1))
                {
                    Galvitor.Tool.Ota.Logger.Write(
                    "-5:" + obj1 + "__" + obj2, "up", "");
                    PublishToIot(obj1, -5, obj2);
                    if (request == null) return;
                    var v = request.@params.value.ToList().Find(
                        p => p.module.Equals(obj1.Split('_')[0]));

                    if (v != null)
                    {
                        v.state = State.upgradeFail.ToString();
                    }
                }
                else
                {
                    Galvitor.Tool.Ota.Logger.Write(
                    "-8:" + obj1 + "__" + obj2, "up", "");
                    PublishToIot(obj1, -8, obj2);
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// 发布消息
        /// </summary>
        /// <param name="module"></param>
        /// <param name="step"></param>
        /// <param name="desc"></param>
        /// <param name="ver"></param>
        private void PublishToIot(string module, int step, string desc = null, Dictionary<string, string> ver = null)
        {

            try
            {
                var pubdata = new DeviceUpgraderResponse();
                // module keeps only the part before the first '_', while modulef keeps the full
                // text. "mcu_2" gives "mcu" and "mcu_2", and null or empty is passed through.
                // Failures are logged, not thrown.
                pubdata.data.module = string.IsNullOrEmpty(module) ? module : module.Split('_')[0];
                pubdata.data.modulef = module;
                pubdata.data.desc = desc;
                pubdata.data.step = step;
                pubdata.data.version = ver;
                PublishResponse?.Invoke(pubdata);
            }
            catch (Exception ex)
            {
                Logger.WriteException("uperror", ex.Message);
            }

        }

        /// <summary>
        /// 动态加载升级接口链接库
        /// </summary>
        /// <param name="dllpath"></param>
        /// <returns></returns>
        public bool LoadUpgradeDll(string dllpath)
        {
            // Only top-level files are scanned. Each file with a ".dll" extension, in any case, is
            // loaded from its bytes. The first type with an interface named like IUpgrade is
            // instantiated and returned. Errors for a file are logged, and the scan moves on to
            // the next file.
            string[] files = Directory.GetFiles(dllpath);
            //加载升级DLL模块
            foreach (string file in files)
            {
                try
                {
                    if (Path.GetExtension(file).ToUpper().Equals(".DLL"))
                    {
                        //反射 查找IUpgrade接口的实现类
                        Assembly dll = Assembly.Load(File.ReadAllBytes(file));
                        Type[] types = dll.GetTypes();
                        foreach (Type type in types)
                        {
                            if (type.GetInterface(typeof(IUpgrade).Name) != null)
                            {
                                Upgrade = (IUpgrade)Activator.CreateInstance(type);
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Galvitor.Tool.Ota.Logger.WriteException("uperror", ex);
                }

            }
            return false;
        }

        /// <summary>
        /// 平台进度
        /// </summary>
       public int progress { get; set; } = 0;
    }

    /// <summary>
    /// 日志记录
    /// </summary>
    class Operation : OperationBase
    {

        /// <summary>
        /// Passes the application's permission together with the module to the base class.
        /// </summary>
        public Operation(ModuleInfo module)
            : base(App.Permission, module)
        {
        }

        /// <summary>
        /// Delegates to the static version, so instance and static logging behave the same.
        /// </summary>
        public override void OperationLog(Content log)
        {
            StaticOperationLog(log);

        }

        /// <summary>
        /// 记录操作日志
        /// </summary>
        /// <param name="log"></param>
        public static void StaticOperationLog(Content log)
        {
            // Nothing is sent offline. Otherwise the user, the log text and the local time
            // formatted "yyyy-MM-dd HH:mm:ss" are serialized into an "auth.operationLog" request
            // to the cloud service.
            if (App.Is0ffline) return;
            var requstObj = new
            {
                id = Galvitor.Utils.Generate.NumID(),
                method = "auth.operationLog",
                service = App.CloundService,
                @params = new
                {
                    user = App.User,
                    log = log.ToString(),
                    time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                }
            };
            App.RequestManagerClient.Request(DynamicJson.Serialize(requstObj));
        }

    }

    /// <summary>
    /// Supplies a fixed module version and a resource-based module name to the base IoT server.
    /// </summary>
    public class OtaServer : DefaultIotServer
    {
        public OtaServer(IDeviceOptions deviceOptions)
               : base(deviceOptions)
        {
        }

        public override string ModuleVersion => "1.0.0.10";

        public override string ModuleName => Galvitor.Tool.Ota.Properties.Resources.String16;
    }


}
