using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 节点定义
    /// </summary>
    internal class NodeItem
    {
        /// <summary>
        /// 节点图标
        /// </summary>
        public string Icon { get; set; }
        /// <summary>
        /// 节点的内容
        /// </summary>
        public string Node { get; set; }
        /// <summary>
        /// 父节点
        /// </summary>
        public NodeItem ParentNode { get; set; }
        /// <summary>
        /// 子节点
        /// </summary>
        public List<NodeItem> Children { get; set; } = new List<NodeItem>();
    }
}
