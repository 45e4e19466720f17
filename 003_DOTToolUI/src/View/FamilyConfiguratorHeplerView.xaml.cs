/*
 * Code-behind for a user control that only loads its XAML content and adds no logic.
 */
using System.Windows.Controls;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for FamilyConfiguratorHeplerView.xaml
    /// </summary>
    public partial class FamilyConfiguratorHeplerView : UserControl
    {
        public FamilyConfiguratorHeplerView()
        {
            InitializeComponent();
        }
    }
}
