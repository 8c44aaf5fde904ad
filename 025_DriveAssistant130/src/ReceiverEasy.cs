/*
 * A user control with no logic of its own beyond loading its markup and merging the shared
 * WingstabiInterface.dict into its resources.
 */
using DriveAssistant_1_3_0.communication;
using DriveAssistant_1_3_0.communication.messages;
using DriveAssistant_1_3_0.framework;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using DriveAssistant_1_3_0.pages;

namespace DriveAssistant_1_3_0 {
    public partial class ReceiverEasy : UserControl {
        public ReceiverEasy() {
            InitializeComponent();

            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);
        }
    }
}
