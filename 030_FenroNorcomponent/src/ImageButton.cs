/*
 * An Image that behaves as a button by swapping its Source between the original picture and three
 * tinted variants for hover, press and disabled. applyImages derives the variants from the current
 * Source through the UITool color pipeline, using brightness, contrast and alpha triples set by
 * Darken, Lighten or the set methods. Mouse handlers switch between the images, and Click is
 * raised only when the button is released while the pointer is still over it.
 */
using FenroNor.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace FenroNor.component
{
    public class ImageButton : Image
    {

        /// <summary>
        /// Preset triples copied by Lighten and Darken; they are public and mutable, so changing
        /// them affects only presets applied afterwards.
        /// </summary>
        public static double HIGHLIGHT_LIGHTEN_BRIGHTNESS = 1.2;
        public static double HIGHLIGHT_LIGHTEN_CONTRAST = 1.0;
        public static double HIGHLIGHT_LIGHTEN_ALPHA = 1.1;

        public static double PRESSED_LIGHTEN_BRIGHTNESS = 1.4;
        public static double PRESSED_LIGHTEN_CONTRAST = 1.0;
        public static double PRESSED_LIGHTEN_ALPHA = 1.2;


        public static double HIGHLIGHT_DARKEN_BRIGHTNESS = 0.9;
        public static double HIGHLIGHT_DARKEN_CONTRAST = 1.0;
        public static double HIGHLIGHT_DARKEN_ALPHA = 1.0;

        public static double PRESSED_DARKEN_BRIGHTNESS = 0.8;
        public static double PRESSED_DARKEN_CONTRAST = 1.0;
        public static double PRESSED_DARKEN_ALPHA = 1.0;
        
        private ImageSource orginal;
        private ImageSource highlighted;
        private ImageSource pressed;
        private ImageSource disabled;

        /// <summary>
        /// Per-state color parameters passed to UITool.changeColor; they start at 0 until Darken,
        /// Lighten or a set method assigns them.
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


        // Am I highlighted?
        private Boolean isHighlighted;

        // Is the button enabled?
        private Boolean isButtonEnabled;


        public ImageButton() : base()
        {
            isHighlighted = false;
            isButtonEnabled = true;

            // Attach event handling for mouse
            this.MouseEnter += OnMouseEnter;
            this.MouseLeave += OnMouseLeave;
            this.MouseLeftButtonDown += OnMouseDown;
            this.MouseLeftButtonUp += OnMouseUp;

        }

        /// <summary>
        /// Only setting true acts: highlight and pressed take the darken presets, while disabled
        /// takes the pressed lighten preset, so a disabled darkening button appears lighter.
        /// Setting false leaves everything unchanged.
        /// </summary>
        public Boolean Darken
        {
            get { return false; }
            set
            {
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
                    this.applyImages();
                    
                }
            }
        }

        /// <summary>
        /// Counterpart of Darken: highlight and pressed lighten, while disabled takes the pressed
        /// darken preset.
        /// </summary>
        public Boolean Lighten
        {
            get { return false; }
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
                    this.applyImages();
                }
            }
        }

        /// <summary>
        /// Each set method regenerates all three variants, not only the one it changes.
        /// </summary>
        public void setHighlight(double brightness, double contrast, double alpha)
        {
            highlight_brightness = brightness;
            highlight_contrast = contrast;
            highlight_alpha = alpha;
            this.applyImages();
        }

        public void setPressed(double brightness, double contrast, double alpha)
        {
            pressed_brightness = brightness;
            pressed_contrast = contrast;
            pressed_alpha = alpha;
            this.applyImages();
        }

        public void setDisabled(double brightness, double contrast, double alpha)
        {
            disabled_brightness = brightness;
            disabled_contrast = contrast;
            disabled_alpha = alpha;
            this.applyImages();
        }

        /// <summary>
        /// Source must be assigned before applyImages, because applyImages reads the original back
        /// from Source.
        /// </summary>
        public ImageSource ButtonImage
        {
            get { return orginal; }
            set {
                orginal = value;
                Source = value;            
                applyImages();
            }
        }

        /// <summary>
        /// Disabling shows the disabled variant and enabling restores the original; both rely on
        /// applyImages having run so the variants exist.
        /// </summary>
        public Boolean isEnabled
        {
            get { return isButtonEnabled; }
            set {
                isButtonEnabled = value;
                if (isButtonEnabled)
                {
                    this.Source = orginal;
                }
                else
                {
                    this.Source = disabled;                    
                }
            }
        }

        /// <summary>
        /// The current Source becomes the original, so it must be a BitmapSource or the cast
        /// throws. Each variant starts from a fresh bitmap conversion of that original, so the
        /// three tints do not build on one another.
        /// </summary>
        public void applyImages()
        {
            this.orginal = Source;
            highlighted = UITool.convertToBitmapImage(UITool.changeColor(UITool.convertToBitmap((BitmapSource)this.orginal), highlight_brightness, highlight_contrast, highlight_alpha));
            pressed = UITool.convertToBitmapImage(UITool.changeColor(UITool.convertToBitmap((BitmapSource)this.orginal), pressed_brightness, pressed_contrast, pressed_alpha));
            disabled = UITool.convertToBitmapImage(UITool.changeColor(UITool.convertToBitmap((BitmapSource)this.orginal), disabled_brightness, disabled_contrast, disabled_alpha));
        }

        private void OnMouseEnter(object sender, EventArgs args)
        {
            if ( isButtonEnabled)
            { 
                // apply the image to the highlighted one
                this.Source = highlighted;
                this.isHighlighted = true;
            }
        }

        private void OnMouseLeave(object sender, EventArgs args)
        {
            if (isButtonEnabled)
            {
                // unhighlight, normal colors          
                this.Source = orginal;
                this.isHighlighted = false;
            }
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs args)
        {
            if (isButtonEnabled)
            {
                // apply pressed image
                this.CaptureMouse();
                this.Source = pressed;
            }
        }



        private void OnMouseUp(object sender, MouseButtonEventArgs args)
        {
            if (isButtonEnabled)
            {
                // check if click actually happend, other not in button area
                this.ReleaseMouseCapture();
                // isHighlighted is cleared by MouseLeave, so a release outside the button raises
                // no Click.
                if (isHighlighted)
                {
                    this.Source = highlighted;

                    // fire event, when available
                    if (this.Click != null)
                    {
                        this.Click(sender, args);
                    }
                }
                else
                {
                    this.applyImages();
                    this.Source = orginal;
                }
            }

        }       

        public event EventHandler<EventArgs> Click;
    }
}
