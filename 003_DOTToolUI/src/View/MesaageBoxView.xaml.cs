/*
 * Code-behind for a user control whose only logic is loading its XAML-defined layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for MesaageBoxView.xaml
    /// </summary>
    public partial class MesaageBoxView : System.Windows.Controls.UserControl
    {
        public MesaageBoxView()
        {
            InitializeComponent();
        }
    }
   
}
