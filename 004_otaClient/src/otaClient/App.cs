using System.Configuration;
using System.Globalization;
using Galvitor.Auth;
using Galvitor.Tool.Ota.ServiceReference5;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 程序状态. 用户, 角色, 语言和服务名读自程序配置 (代替登录)
    /// </summary>
    public static class App
    {
        public static string Language { get; set; } = ConfigurationManager.AppSettings["Language"];

        public static void SetLanguage(string lang)
        {
            Properties.Resources.Culture = new CultureInfo(lang);
        }

        public static Permission Permission { get; set; } = new Permission { rname = ConfigurationManager.AppSettings["Role"] };

        public static string User { get; set; } = ConfigurationManager.AppSettings["User"];

        public static string CloundService { get; set; } = ConfigurationManager.AppSettings["CloundService"];

        public static RequestManagerClient RequestManagerClient { get; set; } = new RequestManagerClient();

        public static bool Is0ffline { get; set; }

        public static string offlinePackpath { get; set; }

        public static bool isBusy { get; set; }
    }
}
