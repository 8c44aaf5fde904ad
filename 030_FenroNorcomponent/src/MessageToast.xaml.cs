/*
 * A small window showing a message on a colored background, kept centered over its owner and
 * closed by a timer after three seconds. The first constructor picks an error or success color and
 * hands over to the second, which sets the text, starts the timer and subscribes to the owner's
 * moves and resizes.
 */
using FenroNor.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;


namespace FenroNor.component
{
    /// <summary>
    /// Interaction logic for MessageToast.xaml
    /// </summary>
    public partial class MessageToast : Window
    {


        /// <summary>
        /// error true selects the first color, false the second.
        /// </summary>
        public MessageToast(String toastText, Window owner, Boolean error = false) : this(toastText, owner, error ? Color.FromRgb(240, 40, 50) : Color.FromRgb(80, 160, 70))
        {
           
        } 

        public MessageToast(String toastText, Window owner, Color background)
        {
            InitializeComponent();
            
            root.Background = new SolidColorBrush(background);
            this.text.Content = toastText;
            this.text.FontSize = this.text.FontSize * VALLATECControlManager.SCALE;
            DispatcherTimer delayTimer = new DispatcherTimer();
            // Three seconds; the Tick handler stops the timer and detaches itself before closing
            // the window, so it closes only once.
            delayTimer.Interval = new TimeSpan(0, 0, 3);
            delayTimer.Tick += onTimerClose;
            delayTimer.Start();

            this.Owner = owner;
            // Each move or resize of the owner re-centers the toast through OnActivated.
            owner.LocationChanged += OnActivated;
            owner.SizeChanged += OnActivated;        

        }

        public void onTimerClose(Object sender, EventArgs args)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= onTimerClose;
            }
            this.Close();
        }

        void OnActivated(object sender, EventArgs e)
        {
            if (this.Owner != null)
            {
                var dpiScale = FenroNor.util.UITool.getDisplayScaling(Owner);
                var positionOwner = Owner.PointToScreen(new Point(0, 0));
                // Example: owner at screen x 1500 with scaling 1.5, owner width 800 and toast
                // width 200 gives Left = 1000 + 400 - 100 = 1300.
                this.Left = positionOwner.X / dpiScale.X + Owner.ActualWidth / 2 - this.ActualWidth / 2;
                this.Top = positionOwner.Y / dpiScale.Y + 150;
            }
        }
    }
}
