/*
 * Code-behind for the send mail view that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class SendMailView : UserControl
    {
        public SendMailView()
        {
            InitializeComponent();
        }
    }
}
