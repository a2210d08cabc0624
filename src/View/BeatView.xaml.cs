/*
 * Only loads its XAML-defined layout and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace MyDrummer.View
{
    public partial class BeatView : UserControl
    {
        public BeatView()
        {
            InitializeComponent();
        }
    }
}
