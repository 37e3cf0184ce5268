/*
 * A WPF user control that shows one upgrade file as a row: module name, file name, new version,
 * device version, state, progress and a selection checkbox. Assigning Upgrader fills in the
 * file-side fields. Callers then set deviceVersion, state and progress through wrapper properties
 * that read and write the text blocks directly, so the text blocks are the only store for those
 * values. CheckVersion should run after deviceVersion is set. It compares the new and device
 * versions, records the outcome for IsVersionVerificationPassed and recolours the five text blocks
 * red or black. While the device version still holds the constructor's placeholder or is blank,
 * the comparison is skipped and the row counts as passed.
 */
using Galvitor.Acs.Core.Model;
using Galvitor.Utils;
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WinForms = System.Windows.Forms;
using WpfMessageBox = System.Windows.MessageBox;
using Galvitor.Tool.Ota.Properties;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// UClUpgradeFile.xaml 的交互逻辑
    /// </summary>
    public partial class UClUpgradeFile : UserControl
    {
        public bool IsUpgradeFailed { get; set; } = false;
        /// <summary>
        /// 构造函数
        /// </summary>
        public UClUpgradeFile()
        {
            InitializeComponent();
            // Both fields start with parenthesised resource placeholders. CheckVersion recognises
            // the device-version placeholder by this exact string, so the two must stay identical.
            this.tbDeviceversion.Text = "(" + Properties.Resources.String77 + ")";
            this.tbstate.Text = "(" + Properties.Resources.String98 + ")";
        }

        /// <summary>
        /// 升级文件信息
        /// </summary>
        private UpgraderFile upgrader;
        /// <summary>
        /// 升级文件信息
        /// </summary>
        public UpgraderFile Upgrader
        {
            get
            {
                return this.upgrader;
            }

            set
            {
                this.upgrader = value;
                // The value is dereferenced without a check, so assigning null throws here after
                // the field has already been stored.
                this.tbModulename.Text = value.moduleEN;
                this.tbfile.Text = value.fileName;
                this.tbNewversion.Text = value.version;
            }
        }
        /// <summary>
        /// 版本验证是否通过
        /// </summary>
        private bool isVerificationPassed = true;
        /// <summary>
        /// When ischeck is false the row always passes, whatever Version.Check returns.
        /// Verification fails only when ischeck is true and Version.Check returns false.
        /// </summary>
        public void CheckVersion(bool ischeck)
        {
            // A placeholder or blank device version means no version is known yet, so the row is
            // treated as passed and Version.Check is not called.
            if (this.tbDeviceversion.Text == "(" + Properties.Resources.String77 + ")" || this.tbDeviceversion.Text.Trim() == "") {
                //第一次升级
                this.isVerificationPassed = true;
                this.tbNewversion.Foreground = Brushes.Black;
                this.tbModulename.Foreground = Brushes.Black;
                this.tbDeviceversion.Foreground = Brushes.Black;
                this.tbstate.Foreground = Brushes.Black;
                this.tbfile.Foreground = Brushes.Black;
                this.tbstate.Text = this.tbstate.Text.Replace("(" + Properties.Resources.String78 + ")", "");
                return;
            }
            bool result = Galvitor.Utils.Version.Check(this.tbNewversion.Text, this.tbDeviceversion.Text);
            if (ischeck && !result) {
                //需要检测版本
                //验证版本失败
                this.isVerificationPassed = false;
                this.tbNewversion.Foreground = Brushes.Red;
                this.tbModulename.Foreground = Brushes.Red;
                this.tbDeviceversion.Foreground = Brushes.Red;
                this.tbstate.Foreground = Brushes.Red;
                this.tbfile.Foreground = Brushes.Red;
                // This appends rather than replaces, so each failing call adds the suffix to the
                // state text again.
                this.tbstate.Text += "(" + Properties.Resources.String79 + ")";
            } else {
                this.isVerificationPassed = true;
                this.tbNewversion.Foreground = Brushes.Black;
                this.tbModulename.Foreground = Brushes.Black;
                this.tbDeviceversion.Foreground = Brushes.Black;
                this.tbstate.Foreground = Brushes.Black;
                this.tbfile.Foreground = Brushes.Black;
                this.tbstate.Text = this.tbstate.Text.Replace("(" + Properties.Resources.String80 + ")", "");
            }
        }
        /// <summary>
        /// This stays true until a CheckVersion call fails, because the field starts as true.
        /// </summary>
        public bool IsVersionVerificationPassed => this.isVerificationPassed;

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked {
            get {
                // Nullable Value throws InvalidOperationException when the checkbox is in its
                // indeterminate (null) state.
                return this.cbx.IsChecked.Value;
            }

            set {
                this.cbx.IsChecked = value;
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public string state {
            get {
                return this.tbstate.Text;
            }

            set {
                this.tbstate.Text = value;
            }
        }

        /// <summary>
        /// 进度
        /// </summary>
        public int progress {
            set {
                // For example, 42 shows "42%" and moves the bar to 42. The property is write-only,
                // so nothing reads the value back.
                this.tbprogress.Text = value.ToString() + "%";
                this.pbprogress.Value = value;
            }
        }

        /// <summary>
        /// 设备版本
        /// </summary>
        public string deviceVersion {
            get {
                return this.tbDeviceversion.Text;
            }

            set {
                this.tbDeviceversion.Text = value;
            }
        }

        /// <summary>
        /// 点击时调用
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
