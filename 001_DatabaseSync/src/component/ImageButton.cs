/*
 * An Image subclass that works as a clickable button by swapping its displayed bitmap among the
 * original and three recolored copies: highlighted, pressed and disabled. Each copy is built from
 * the original by UITool with its own brightness, contrast and alpha factors. Setting Darken or
 * Lighten to true, or calling a set method, stores new factors and rebuilds all copies through
 * applyImages. Mouse handlers change Source as the pointer enters, leaves, presses and releases.
 * Clicked is raised only when the button is released while the pointer is still over the control.
 */
using DatabaseSync.util;
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Input;

namespace DatabaseSync.component
{
    public class ImageButton : Image
    {
        /// <summary>
        /// Public static presets shared by every instance; changing them affects only later Darken
        /// or Lighten assignments, not copies already built.
        /// </summary>
        public static double HIGHLIGHT_LIGHTEN_BRIGHTNESS = 1.2;
        public static double HIGHLIGHT_LIGHTEN_CONTRAST = 1;
        public static double HIGHLIGHT_LIGHTEN_ALPHA = 1.1;
        public static double PRESSED_LIGHTEN_BRIGHTNESS = 1.4;
        public static double PRESSED_LIGHTEN_CONTRAST = 1;
        public static double PRESSED_LIGHTEN_ALPHA = 1.2;

        public static double HIGHLIGHT_DARKEN_BRIGHTNESS = 0.9;
        public static double HIGHLIGHT_DARKEN_CONTRAST = 1;
        public static double HIGHLIGHT_DARKEN_ALPHA = 1;
        public static double PRESSED_DARKEN_BRIGHTNESS = 0.8;
        public static double PRESSED_DARKEN_CONTRAST = 1;
        public static double PRESSED_DARKEN_ALPHA = 1;

        /// <summary>
        /// orginal is the unmodified image; highlighted, pressed and disabled are derived from it
        /// by applyImages.
        /// </summary>
        private ImageSource orginal;
        private ImageSource highlighted;
        private ImageSource pressed;
        private ImageSource disabled;

        /// <summary>
        /// These factors stay at the double default of 0 until Darken, Lighten or a set method
        /// assigns them.
        /// </summary>
        private double highlight_brightness;
        private double highlight_contrast;
        private double highlight_alpha;

        private double pressed_brightness;
        private double pressed_contrast;
        private double pressed_alpha;

        private double disabled_brightness;
        private double disabled_contrast;
        private double disabled_alpha;

        /// <summary>
        /// isHighlighted records whether the pointer is over the control, which OnMouseUp uses to
        /// decide whether a release counts as a click.
        /// </summary>
        private bool isHighlighted;
        private bool isButtonEnabled;


        public ImageButton()
            : base()
        {
            isHighlighted = false;
            isButtonEnabled = true;
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;
            MouseLeftButtonDown += OnMouseDown;
            MouseLeftButtonUp += OnMouseUp;
        }
        /// <summary>
        /// The getter always returns false, and assigning false changes nothing. Assigning true
        /// gives highlight brightness 0.9 and pressed brightness 0.8, but gives disabled the
        /// lighten-pressed preset of 1.4 brightness and 1.2 alpha, so the disabled copy goes the
        /// opposite way.
        /// </summary>
        public bool Darken
        {
            get
            {
                return false;
            }
            set {
                if (value)
                {
                    highlight_brightness = HIGHLIGHT_DARKEN_BRIGHTNESS;
                    highlight_contrast = HIGHLIGHT_DARKEN_CONTRAST;
                    highlight_alpha = HIGHLIGHT_DARKEN_ALPHA;
                    pressed_brightness = PRESSED_DARKEN_BRIGHTNESS;
                    pressed_contrast = PRESSED_DARKEN_CONTRAST;
                    pressed_alpha = PRESSED_DARKEN_ALPHA;
                    disabled_brightness = PRESSED_LIGHTEN_BRIGHTNESS;
                    disabled_contrast = PRESSED_LIGHTEN_CONTRAST;
                    disabled_alpha = PRESSED_LIGHTEN_ALPHA;
                    applyImages();
                }
            }
        }
        /// <summary>
        /// This mirrors Darken: highlight gets 1.2 brightness and pressed gets 1.4, while disabled
        /// gets the darken-pressed 0.8 brightness.
        /// </summary>
        public bool Lighten
        {
            get
            {
                return false;
            }
            set
            {
                if (value)
                {
                    highlight_brightness = HIGHLIGHT_LIGHTEN_BRIGHTNESS;
                    highlight_contrast = HIGHLIGHT_LIGHTEN_CONTRAST;
                    highlight_alpha = HIGHLIGHT_LIGHTEN_ALPHA;
                    pressed_brightness = PRESSED_LIGHTEN_BRIGHTNESS;
                    pressed_contrast = PRESSED_LIGHTEN_CONTRAST;
                    pressed_alpha = PRESSED_LIGHTEN_ALPHA;
                    disabled_brightness = PRESSED_DARKEN_BRIGHTNESS;
                    disabled_contrast = PRESSED_DARKEN_CONTRAST;
                    disabled_alpha = PRESSED_DARKEN_ALPHA;
                    applyImages();
                }
            }
        }
        /// <summary>
        /// Each of the three setters rebuilds all three copies, not only the one whose factors
        /// changed.
        /// </summary>
        public void setHighlight(double brightness, double contrast, double alpha)
        {
            highlight_brightness = brightness;
            highlight_contrast = contrast;
            highlight_alpha = alpha;
            applyImages();
        }
        public void setPressed(double brightness, double contrast, double alpha)
        {
            pressed_brightness = brightness;
            pressed_contrast = contrast;
            pressed_alpha = alpha;
            applyImages();
        }
        public void setDisabled(double brightness, double contrast, double alpha)
        {
            disabled_brightness = brightness;
            disabled_contrast = contrast;
            disabled_alpha = alpha;
            applyImages();
        }
        /// <summary>
        /// Source is assigned before applyImages because applyImages reads Source, not the orginal
        /// field, as the new original.
        /// </summary>
        public ImageSource ButtonImage
        {
            get
            {
                return orginal;
            }
            set
            {
                orginal = value;
                Source = value;
                applyImages();
            }
        }
        /// <summary>
        /// This is separate from the inherited IsEnabled. It only sets the flag that the mouse
        /// handlers check and swaps the shown image at once.
        /// </summary>
        public bool isEnabled
        {
            get
            { 
                return isButtonEnabled; 
            }
            set 
            {
                isButtonEnabled = value;
                if (isButtonEnabled)
                {
                    Source = orginal;
                }
                else
                {
                    Source = disabled;
                }
            }
        }
        /// <summary>
        /// Each copy is made by converting the current Source to a bitmap, recoloring it and
        /// converting it back. The explicit BitmapSource cast throws InvalidCastException for an
        /// ImageSource that is not a BitmapSource.
        /// </summary>
        public void applyImages()
        {
            orginal = Source;
            highlighted = UITool.convertToBitmapImage(UITool.changeColor(UITool.convertToBitmap((BitmapSource)orginal), highlight_brightness, highlight_contrast, highlight_alpha));
            pressed = UITool.convertToBitmapImage(UITool.changeColor(UITool.convertToBitmap((BitmapSource)orginal), pressed_brightness, pressed_contrast, pressed_alpha));
            disabled = UITool.convertToBitmapImage(UITool.changeColor(UITool.convertToBitmap((BitmapSource)orginal), disabled_brightness, disabled_contrast, disabled_alpha));
        }
        public event EventHandler<EventArgs> Clicked;
        /// <summary>
        /// Hover images change only while the button is enabled.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs args) 
        {
            if (isButtonEnabled)
            {
                Source = highlighted;
                isHighlighted = true;
            }
        }
        private void OnMouseLeave(object sender, EventArgs args)
        {
            if (isButtonEnabled)
            {
                Source = orginal;
                isHighlighted = false;
            }
        }
        /// <summary>
        /// Capturing the mouse makes this control receive the button-up event even if the pointer
        /// is released elsewhere.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs args)
        {
            if (isButtonEnabled)
            {
                CaptureMouse();
                Source = pressed;
            }
        }
        /// <summary>
        /// A release over the control shows the highlight and forwards the original sender and args
        /// to Clicked. Otherwise no click is raised: applyImages rebuilds from the current Source
        /// and the original is shown.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs args)
        {
            if (isButtonEnabled)
            {
                ReleaseMouseCapture();
                if (isHighlighted)
                {
                    Source = highlighted;
                    if (Clicked != null)
                    {
                        Clicked(sender, args);
                    }
                }
                else
                {
                    applyImages();
                    Source = orginal;
                }
            }
        }
    }
}
