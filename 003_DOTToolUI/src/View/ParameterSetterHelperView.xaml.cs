/*
 * Code-behind that only loads the XAML layout; it sets no DataContext and handles no events
 * itself.
 */
using System.Windows;
using System.Windows.Controls;
using GalriDor.ViewModel;

namespace GalriDor.View
{
    /// <summary>
    /// Interaction logic for ParameterSetterHelperView.xaml
    /// </summary>
    
    public partial class ParameterSetterHelperView : System.Windows.Controls.UserControl
    {

        public ParameterSetterHelperView()
        {
            InitializeComponent();
            
        }

  
    
    
    }

   

}
