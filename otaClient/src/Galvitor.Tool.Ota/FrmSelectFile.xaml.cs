/*
 * A WPF dialog for choosing upgrade files for one device. Setting Module creates the Vsnctr helper
 * and fills the version list. Picking a version, either from that list or from the results of a
 * text search, fills the file grid and then fetches a status text from the service client. It also
 * raises GetAction and clears the current picks. The Add and Remove handlers edit
 * tmpSelectUpgrader, which the lb list shows. The OK handler passes a snapshot of it to the
 * constructor's callback. Module must be set before any list or the search is used, because vctr
 * is only created there.
 */
using Galvitor.Acs.Core.Model;
using Galvitor.Tool.Ota.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Galvitor.Tool.Ota {
    /// <summary>
    /// FrmSelectFile.xaml 的交互逻辑
    /// </summary>
    public partial class FrmSelectFile : Window {
        /// <summary>
        /// One service client serves the status lookups and the review calls. The Closed handler in
        /// the constructor closes it, so it lasts exactly as long as the window.
        /// </summary>
        private ServiceReference2.SessionManagerClient client = new ServiceReference2.SessionManagerClient();
        private Device device;
        /// <summary>
        /// Holds the last version picked in either list, without a trailing ";". It stays empty
        /// until a selection is made.
        /// </summary>
        public string selfileversion { get; set; } = "";
        public FrmSelectFile(Action<UpgraderFile[]> ffiles, Device device) {
            InitializeComponent();
            files = ffiles;
            this.device = device;
            Closed += (s, e) => client.Close();
            // Controls are shown by the role code in rname. Role "9" sees c1, t1 and t2, and opens
            // on tab 0. Role "8" sees c1, c2 (pre-checked) and t2, and opens on tab 1.
            c1.Visibility = App.Permission.rname == "9" || App.Permission.rname == "8" ? Visibility.Visible : Visibility.Hidden;
            c2.Visibility = App.Permission.rname == "8"? Visibility.Visible : Visibility.Hidden;
            c2.IsChecked = App.Permission.rname == "8";
            // Convert.ToInt16 parses rname here and on the next two lines, so a non-numeric role
            // throws FormatException while the window is being built.
            t1.Visibility = new List<int> { 2, 3, 4, 5, 7, 9, 11, 12, 13 }.Contains(Convert.ToInt16(App.Permission.rname)) ? Visibility.Visible : Visibility.Hidden;
            t2.Visibility = new List<int> { 8, 9 }.Contains(Convert.ToInt16(App.Permission.rname)) ? Visibility.Visible : Visibility.Hidden;
            tt.SelectedIndex = Convert.ToInt16(App.Permission.rname)!=8?0:1;
        }
        /// <summary>
        /// This property has a setter only. True widens the window to 1404 and false narrows it to
        /// 200.
        /// </summary>
        public bool isfile {
            set {
                if (value) {
                    this.Width = 1404;
                } else {
                    this.Width = 200;
                }
            }
        }
        public string Module {
            set {
                List<string> tpl = new List<string>();
                // Each assignment replaces vctr, so every later grid load, status lookup and
                // search runs against this device and module.
                vctr = new Vsnctr(device, value);
                tpl.AddRange(vctr.GetVersionLst());
                lbF.ItemsSource = tpl;
            }
        }
        /// <summary>
        /// This callback is stored by the constructor and invoked only from the OK handler.
        /// </summary>
        Action<UpgraderFile[]> files;
        private void Button_Click(object sender, RoutedEventArgs e) {
            if (files != null) {
                // For role "8", tt1 contains String120 only when getState saw the unreviewed
                // status. The dialog then shows String3 and stays open without calling back.
                if (App.Permission.rname == "8" && tt1.Text.Contains(Properties.Resources.String120)){
                    MessageBox.Show(Properties.Resources.String3);
                    return;
                }
                // ToArray hands the caller a snapshot, so later edits to the working list do not
                // change what was returned.
                files(tmpSelectUpgrader.ToArray());
            }
            // The window closes even when no callback was given.
            Close();
        }

        /// <summary>
        /// This is the working selection bound to lb. It is changed in place, so every edit is
        /// followed by lb.Items.Refresh(), because a List raises no change events.
        /// </summary>
        private List<UpgraderFile> tmpSelectUpgrader = new List<UpgraderFile>();


        public List<UpgraderFile> SelectUpgradeFile {
            set {
                // The caller's list instance is adopted, so Add and Remove also edit that list. A
                // null value becomes a new empty list.
                tmpSelectUpgrader = value ?? new List<UpgraderFile>();
                lb.ItemsSource = tmpSelectUpgrader;
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            var skeys = dgfiles.SelectedItems.Cast<UpgraderFile>().ToList();
            // Except drops files already picked and duplicates within the grid selection, using
            // UpgraderFile's equality. Picking the same file twice therefore adds it once.
            var addTmp = skeys.Except(tmpSelectUpgrader);
            tmpSelectUpgrader.AddRange(addTmp);
            lb.Items.Refresh();
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e) {
            // Closes without invoking the callback, so the caller receives nothing.
            Close();
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_3(object sender, RoutedEventArgs e) {
            // Removes every file currently selected in lb.
            tmpSelectUpgrader.RemoveAll(p => lb.SelectedItems.Contains(p));
            lb.Items.Refresh();
        }
        private void dgfiles_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // Double-clicking a grid row acts like Add. The arguments are null because that
            // handler does not read them.
            Button_Click_1(null, null);
        }
        /// <summary>
        /// Turns a "|"-separated status into four labelled lines and needs at least five fields, or
        /// indexing throws. Example: "2|x|y|a|b" gives [String115], then [String117]x, then
        /// [String121][String119], then [String118]b under en-GB or [String118]a otherwise.
        /// </summary>
        private string getState(string s) {
            var tmp = s.Split('|');
            // Field 0 codes 0, 1 and 2 map to String113, String114 and String115. Any other code
            // maps to String116.
            string ss = "[" + (tmp[0] == "0" ? Properties.Resources.String113 : tmp[0] == "1" ? Properties.Resources.String114 : tmp[0] == "2" ? Properties.Resources.String115 : Properties.Resources.String116) + "]\r\n";
            ss += "[" + Properties.Resources.String117 + "]" + tmp[1] + "\r\n";
            // Only the exact unreviewed literal yields String120. The reviewed value sent by
            // MenuItem_Click carries a user suffix, so it yields String119.
            ss += "[" + Properties.Resources.String121 + "]" + (tmp[2] == "生产未审核" ? Properties.Resources.String120 : Properties.Resources.String119) + "\r\n";
            ss += "[" + Properties.Resources.String118 + "]" + (App.Language== "en-GB" ? tmp[4] : tmp[3]);

            return ss;
        }

        private void lb_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // Double-clicking a picked file removes it, like the Remove button.
            Button_Click_3(null, null);
        }

        /// <summary>
        /// Raised with the version string on each selection in either version list.
        /// </summary>
        public event Action<string> GetAction;
        private Vsnctr vctr;
        private void lbF_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // SelectedIndex is -1 when the list loses its selection, for example when its source
            // is replaced. In that case nothing is loaded.
            if (lbF.SelectedIndex == -1)
                return;
            dgfiles.ItemsSource = vctr.GetUpgraderFileLstForVersionCtrl(lbF.SelectedValue.ToString());
            tt1.Text = getState(client.Getsanma1(vctr.Device.ProductKey, vctr.Device.DeviceName, lbF.SelectedValue.ToString()));
            selfileversion = lbF.SelectedValue.ToString();
            GetAction(selfileversion);
            // Clearing the picks keeps files from an earlier version out of the result once a new
            // version is chosen.
            tmpSelectUpgrader.Clear();
            lb.Items.Refresh();
        }

        private void lbF1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (lbF1.SelectedIndex == -1)
                return;
            // Search results are shown without the ";" that file versionCtrl values end with, so
            // it is appended for matching. For example, "V1" matches "V1;". The status lookup
            // below uses the same suffixed form.
            dgfiles.ItemsSource = vctr.GetUpgraderFileLstAll().FindAll(p=> p.versionCtrl==lbF1.SelectedValue.ToString()+";");
            tt1.Text = getState(client.Getsanma1(vctr.Device.ProductKey, vctr.Device.DeviceName, lbF1.SelectedValue.ToString() + ";"));
            selfileversion = lbF1.SelectedValue.ToString();
            GetAction(selfileversion);
            tmpSelectUpgrader.Clear();
            lb.Items.Refresh();
        }

        private void bt_Click(object sender, RoutedEventArgs e) {
            // Every ";" is stripped from the search text. The (bool) cast requires c1 to be
            // checked or unchecked, not indeterminate.
            lbF1.ItemsSource = vctr.GetVersionLstQuantitative(tet1.Text.Replace(";", ""),(bool)c1.IsChecked);
            // The status box reports String4 when the search found versions and String5 when it
            // found none.
            tt1.Text = lbF1.Items.Count > 0 ? Properties.Resources.String4 : Properties.Resources.String5;
        }

        private void lbF1_MouseDown(object sender, MouseButtonEventArgs e) {
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e) {
            // A review change needs a selected search result and a confirmed Window4 dialog. Only
            // a true dialog result continues.
            if (lbF1.SelectedValue == null)
                return;
            Window4 confirm = new Window4();
            if (!confirm.ShowDialog().Value)
                return;
            // A menu item with Tag "0" records the reviewed literal with App.User appended. Any
            // other tag records the unreviewed literal. The status is then re-read so tt1 and the
            // OK check see the new state.
            client.checkUpfile(vctr.Device.ProductKey, vctr.Device.DeviceName, lbF1.SelectedValue.ToString()+";",(sender as MenuItem).Tag.ToString()=="0"?"生产已审核(" + App.User + ")": "生产未审核");
            tt1.Text = getState(client.Getsanma1(vctr.Device.ProductKey, vctr.Device.DeviceName, lbF1.SelectedValue.ToString() + ";"));
        }


        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            // Both review menu items are enabled only while the search list has results.
            sfds.IsEnabled = lbF1.Items.Count > 0;
            sfds1.IsEnabled = lbF1.Items.Count > 0;
        }


        private void ContextMenu_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {

        }

        private void lbF1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
        }
    }
}
