/*
 * Code-behind for a user control whose constructor only loads its XAML through
 * InitializeComponent, adding no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for RenumberParameterHelperView.xaml
    /// </summary>
    public partial class RenumberParameterHelperView : UserControl
    {
        public RenumberParameterHelperView()
        {
            InitializeComponent();
        }
    }
}
