/*
 * One wrapped text line in an information list, whose text is read and written through info.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Galvitor.Tool.Ota
{
    /// <summary>
    /// 信息列表的一行, type 为 1 时显示为红色
    /// </summary>
    public class UclInfo : UserControl
    {
        private readonly TextBlock text = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private int _type;

        public UclInfo()
        {
            Content = text;
        }

        public int type
        {
            get { return _type; }
            set
            {
                _type = value;
                // Type 1 gives red and any other value black; before type is first set, the
                // TextBlock keeps its default foreground.
                text.Foreground = value == 1 ? Brushes.Red : Brushes.Black;
            }
        }

        public string info
        {
            get { return text.Text; }
            set { text.Text = value; }
        }
    }
}
