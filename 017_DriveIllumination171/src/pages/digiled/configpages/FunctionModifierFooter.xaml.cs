/*
 * Footer with delete, move-up and move-down buttons for a DigiLED function page. The constructor
 * loads the shared resources and tooltips. On load, the up and down buttons are enabled from the
 * position of the function being edited within the profile being edited, both held by the
 * DigiLEDManager singleton. Each click finds the enclosing page through its FoldableGroup, tags
 * the page with the chosen action and removes it from its parent Grid.
 */
#region Usings

using System.Windows;
using System.Windows.Controls;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using FenroNor.component;
using FenroNor.util;

#endregion

namespace DriveIllumination_1_7_1.pages.digiled.configpages {
    ///<summary>
    /// Interaction logic for FunctionModifierFooter.xaml
    ///</summary>
    public partial class FunctionModifierFooter : UserControl {

        public FunctionModifierFooter() {

            InitializeComponent();

            // Without the dictionary the constructor stops here, so no tooltips are set and
            // OnLoaded is never attached.
            if (DeviceInterface.dict == null)
                return;

            Resources.MergedDictionaries.Add( DeviceInterface.dict );

            // These keys are looked up only after the merge, because FindResource throws when a
            // key is not found.
            up.ToolTip = UITool.createTooltip( FindResource( "DIGILED_FUNCTION_MOVEUP" ).ToString(), "", "", 220 );
            down.ToolTip = UITool.createTooltip( FindResource( "DIGILED_FUNCTION_MOVEDOWN" ).ToString(), "", "", 220 );

            this.Loaded += OnLoaded;
        }

        private void OnLoaded( object sender, RoutedEventArgs e ) {
            var pos = DigiLEDManager.getInstance().currentEditingProfile.getFunctionPos( DigiLEDManager.getInstance().currentEditingFuncion );
            var count = DigiLEDManager.getInstance().currentEditingProfile.functionListCount;

            // With 3 functions, position 0 disables up and position 2 disables down; a single
            // function disables both.
            up.IsEnabled = pos != 0;
            down.IsEnabled = pos != count - 1;
        }

        private void delete_Click( object sender, RoutedEventArgs e ) {
            var page = getPage();
            page.Tag = "delete";
            ((Grid) page.Parent).Children.Remove( page ); //Die Seite deleten !
        }

        private void down_Click( object sender, RoutedEventArgs e ) {
            var page = getPage();
            page.Tag = "down";
            ((Grid) page.Parent).Children.Remove( page ); //Die Seite deleten !
        }

        private void up_Click( object sender, RoutedEventArgs e ) {
            var page = getPage();
            page.Tag = "up";
            ((Grid) page.Parent).Children.Remove( page ); //Die Seite deleten !
        }

        /// <summary>
        /// This assumes a FoldableGroup inside a StackPanel inside a UserControl; any other nesting
        /// breaks the casts.
        /// </summary>
        private UserControl getPage() {
            return (UserControl) ((StackPanel) UITool.findParent<FoldableGroup>( this ).Parent).Parent;
        }
    }
}
