// Stand-in for a device's upgrader plug-in, which comes with each device and can't be had here, nor can the
// device. It implements the client's IUpgrade and answers as a device would: on Connect it reports its client id,
// its modules' versions and its key (PUK2), all from its own settings (device.settings, embedded); Start decrypts
// each loaded file with that key through libfuzeDec, reports its progress and success per file, then "all".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galvitor.Tool.Ota;
using libfuze_clr;

namespace StandInUpgrader
{
    public class DeviceUpgrader : IUpgrade
    {
        private readonly Dictionary<string, string> settings;
        private Galvitor.IO.File[] files = new Galvitor.IO.File[0];
        private bool connected;

        public event Action<string, string> ErrorEvent;
        public event Action<string> LogEvent;
        public event Action<string, int> ProgressEvent;
        public event Action<string> SuccessEvent;
        public event Action<string> GetClientIdEvent;
        public event Action<Dictionary<string, string>> GetVersionEvent;
        public event Action<string> GetPUK2Event;

        public DeviceUpgrader()
        {
            using (var reader = new StreamReader(typeof(DeviceUpgrader).Assembly.GetManifestResourceStream("device.settings")))
            {
                settings = reader.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#"))
                    .Select(l => l.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
            }
        }

        /// <summary>args: address, port, online, the client's connection parameter</summary>
        public bool Connect(string[] args)
        {
            if (args == null || args.Length < 2 || args.Any(string.IsNullOrEmpty))
                return false;
            LogEvent?.Invoke("connect " + string.Join(":", args.Take(2)));
            connected = true;
            GetClientIdEvent?.Invoke(settings["clientId"]);
            GetVersionEvent?.Invoke(settings.Where(p => p.Key.StartsWith("version.")).ToDictionary(p => p.Key.Substring(8), p => p.Value));
            GetPUK2Event?.Invoke(settings["puk2"]);
            return true;
        }

        public void Disconnect()
        {
            connected = false;
            files = new Galvitor.IO.File[0];
        }

        public void LoadFile(Galvitor.IO.File[] files)
        {
            this.files = files ?? new Galvitor.IO.File[0];
        }

        public void Start()
        {
            if (!connected)
            {
                ErrorEvent?.Invoke("", "not connected");
                return;
            }
            var dec = new libfuzeDec();
            dec.Create();
            dec.Connect(settings["puk2"]);
            foreach (var file in files)
            {
                var name = Path.GetFileName(file.FullPath);
                byte[] image = null;
                if (!dec.DecryptFileToStream(file.FullPath, ref image))
                {
                    ErrorEvent?.Invoke(name, "decrypt failed");
                    continue;
                }
                for (var progress = 25; progress <= 100; progress += 25)
                    ProgressEvent?.Invoke(name, progress);
                LogEvent?.Invoke(name + ": " + image.Length + " bytes written");
                SuccessEvent?.Invoke(name);
            }
            dec.Destory();
            SuccessEvent?.Invoke("all");
        }
    }
}
