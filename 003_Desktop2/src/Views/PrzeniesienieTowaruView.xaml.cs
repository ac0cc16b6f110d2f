/*
 * Code-behind for a user control that adds no fields, handlers or data context of its own. Any
 * behaviour comes from its markup or from whoever sets its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Desktop2.ViewModels;
using FakturaData;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.Views
{
    public partial class PrzeniesienieTowaruView : UserControl
    {
        /// <summary>
        /// Only loads the XAML.
        /// </summary>
        public PrzeniesienieTowaruView()
        {
            InitializeComponent();
        }
    }
}
