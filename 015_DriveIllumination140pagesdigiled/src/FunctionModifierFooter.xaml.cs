using DriveIllumination_1_4_0.interfaces;
using DriveIllumination_1_4_0.pages.digiled.function.management;
using DriveIllumination_1_4_0.util;
using VALLATECControlsDI_1_4_0.component;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_4_0.pages.digiled.configpages
{
    /// <summary>
    /// Logica di interazione per FunctionModifierFooter.xaml
    /// </summary>
    public partial class FunctionModifierFooter : UserControl
    {
        public FunctionModifierFooter()
        {
            // The dictionary must be merged before the tooltips are built, because FindResource
            // throws when a key is not found.
            InitializeComponent();
            //carico il dizionario dei global resource
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            //tooltip
            up.ToolTip = UITool.createTooltip(this.FindResource("DIGILED_FUNCTION_MOVEUP").ToString(), "", "", 220);
            down.ToolTip = UITool.createTooltip(this.FindResource("DIGILED_FUNCTION_MOVEDOWN").ToString(), "", "", 220);
            //aggiungo l'handler per verificare se devo disabilitare up o down
            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Metodo che gestisce l'abilitazione e la disabilitazione dei bottoni up/down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again whenever the page is re-attached after a move, so the buttons
            // are recomputed here rather than in the constructor. Example: index 0 of 3 disables
            // up only, and a list of one disables both.
            int currentindex = DigiLEDManager.getInstance().currentEditingProfile.getFunctionPos(DigiLEDManager.getInstance().currentEditingFuncion);
            int listsize = DigiLEDManager.getInstance().currentEditingProfile.functionListCount;
            this.up.IsEnabled = currentindex != 0;
            this.down.IsEnabled = !(currentindex == listsize - 1);
        }

        /// <summary>
        /// Action che gestisce la pressione del pulsante di eliminazione
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void delete_Click(object sender, RoutedEventArgs e)
        {
            UserControl mypage = getPage();
            // Tag is set before Remove so the action is already on the page when its owner handles
            // it. The cast requires the page to be hosted directly in a Grid.
            mypage.Tag = "delete"; //quando la pagina viene aggiunta se la proprietà contiene delete l'elimino
            ((Grid)mypage.Parent).Children.Remove(mypage);
        }

        /// <summary>
        /// Action che gestisce la pressione del pulsante di movimento in basso
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void down_Click(object sender, RoutedEventArgs e)
        {
            UserControl mypage = getPage();
            // Same order as delete: set the Tag first, then detach the page.
            mypage.Tag = "down"; //quando la pagina viene aggiunta se la proprietà contiene down allora la agigungo dopo tutte le altre
            ((Grid)mypage.Parent).Children.Remove(mypage);
        }

        /// <summary>
        /// Action che gestisce la pressione del pulsante di movimento in alto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void up_Click(object sender, RoutedEventArgs e)
        {
            UserControl mypage = getPage();
            // Same order as delete: set the Tag first, then detach the page.
            mypage.Tag = "up"; //quando la pagina viene aggiunta se la proprietà contiene up allora la agigungo prima di tutte le altre
            ((Grid)mypage.Parent).Children.Remove(mypage);
        }

        /// <summary>
        /// Metodo che restituisce la pagina associata al bottone footer
        /// </summary>
        /// <returns></returns>
        private UserControl getPage()
        {
            // Expects the page to contain a StackPanel that holds the FoldableGroup containing
            // this footer. Any other nesting makes one of these casts throw.
            FoldableGroup fdg = (FoldableGroup)util.UITool.FindParent<FoldableGroup>(this);
            StackPanel p = (StackPanel)fdg.Parent;
            UserControl mypage = (UserControl)p.Parent; 
            return mypage;
        }
    }
}
