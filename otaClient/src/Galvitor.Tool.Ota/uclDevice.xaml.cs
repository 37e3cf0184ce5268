/*
 * Builds a two-level product/device tree for a WPF tree view and reports which device the user
 * picks. Init fills the tree either from the offline package's Upgrader.txt or from a device-info
 * request sent through the service client, filtered by the user's permission code. Choosing a
 * device leaf stores a Device in SelectdDevice and raises SelectDevice, so handlers can read
 * either one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Threading;
using Galvitor.Net;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// uclDevice.xaml 的交互逻辑
    /// </summary>
    public partial class UclDevice : UserControl
    {
        /// <summary>
        /// 绑定事件
        /// </summary>
        public event Action<Device> SelectDevice;

        /// <summary>
        /// 选择的设备
        /// </summary>
        public Device SelectdDevice { get; set; } = null;

        /// <summary>
        /// 构造方法
        /// </summary>
        public UclDevice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 主界面是否可操作
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Inverted relative to the tree: setting Enabled to true disables the tree, and
                // false enables it.
                return !tvP.IsEnabled;
            }
            set
            {
                tvP.IsEnabled = !value;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(ServiceReference5.RequestManagerClient client)
        {
            var nd = new System.Collections.Generic.List<NodeItem>();
            // Offline mode uses only the first record of the file, giving one product node with a
            // single device child; an empty file leaves the tree empty.
            if (App.Is0ffline)
            {
                System.Collections.Generic.List<Upgrader> data = Utils.DynamicJson.Parse(File.ReadAllText(TmpPath.CombinePath(App.offlinePackpath, "Upgrader.txt")));
                if (data.Count>0)
                {
                    var n = new NodeItem()
                    {
                        Node = data[0].ProductKey,
                        Icon = "image/Forward_16x16.png"
                    };
                    n.Children.Add(new NodeItem
                    {
                        ParentNode = n,
                        Node = data[0].DeviceName,
                        Icon = "image/Next_16x16.png"
                    });
                    nd.Add(n);
                }
            }
            else
            {
                // Each call sends a freshly generated id; the devices are read from the response's
                // data array.
                var cmd = new { id = $"{Utils.Generate.NumID()}", method = "system.qry.deviceInfo" };
                var jsIO = Utils.DynamicJson.Parse(client.Request(Utils.DynamicJson.Serialize(cmd)));
                string filter = "";
                // Maps the role code to the product key that role may see; any unlisted code sees
                // every product.
                switch (App.Permission.rname)
                {
                    case "2":
                        filter = "la";
                        break;
                    case "3":
                        filter = "cscm";
                        break;
                    case "4":
                        filter = "fus";
                        break;
                    case "5":
                        filter = "bf";
                        break;
                    case "7":
                        filter = "bca";
                        break;
                    case "11":
                        filter = "nue";
                        break;
                    case "12":
                        filter = "cs";
                        break;
                    case "13":
                        filter = "cm";
                        break;
                    default:
                        filter = "full";
                        break;
                }
                foreach (var item in jsIO.data)
                {
                    // Items whose product key differs from the filter are skipped, except that
                    // filter "cscm" also admits "cm" and "cs", so role "3" sees both groups while
                    // role "12" sees only "cs".
                    if (filter != "full" && filter != item.ProductKey)
                    {
                        if (!(filter == "cscm" && ("cm" == item.ProductKey || "cs" == item.ProductKey))) continue;
                    }
                    // Devices are grouped under one node per product key, created on first sight,
                    // so products appear in the order they first occur.
                    NodeItem Node = nd.Find(p => p.Node == item.ProductKey);
                    if (Node == null)
                    {
                        Node = new NodeItem() { Node = item.ProductKey, Icon = "image/Forward_16x16.png" };
                        nd.Add(Node);
                    }
                    Node.Children.Add(new NodeItem()
                    {
                        ParentNode = Node,
                        Node = item.DeviceName,
                        Icon = "image/Next_16x16.png"
                    });
                }
            }
            // Assigning a new list replaces whatever a previous Init call showed.
            tvP.ItemsSource = nd;
        }

        private void tvP_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var n = (NodeItem)(tvP.SelectedItem);
            // Only device leaves have a parent; product nodes have none, so selecting a product
            // raises nothing.
            if (n.ParentNode != null)
            {
                SelectDevice?.Invoke(SelectdDevice = new Device() { ProductKey = n.ParentNode.Node, DeviceName = n.Node });               
            }
        }

        private void tvP_MouseDown(object sender, MouseButtonEventArgs e)
        {
            
        }
    }

    
}
