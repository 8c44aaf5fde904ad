using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace DriveManager.util
{
    /// <summary>Overwrite: BasePath\Filename; CreateDir: a new folder per shot below BasePath.</summary>
    public enum ScreenShotSaverFileBehavior { Overwrite, CreateDir }

    /// <summary>IncludeSubWindows also saves each window the window owns, numbered.</summary>
    public enum ScreenShotSaverImageBehavior { WindowOnly, IncludeSubWindows }

    public class ScreenShotSaverEventArgs : EventArgs
    {
        /// <summary>the PNG files written</summary>
        public List<string> Files { get; internal set; }
    }

    /// <summary>
    /// Saves the window as PNG when its hotkey is pressed: F12, or the key named by the value
    /// "ScreenShotKey" under HKCU\SettingsRegistryPath.
    /// </summary>
    public class ScreenShotSaver
    {
        private Window window;

        public string BasePath { get; set; }
        public string Filename { get; set; }
        public ScreenShotSaverFileBehavior FileBehavior { get; set; }
        public double Scale { get; set; } = 1;
        public ScreenShotSaverImageBehavior ImageBehavior { get; set; }
        public string SettingsRegistryPath { get; set; }

        public event EventHandler<ScreenShotSaverEventArgs> HotkeyPressed;

        public ScreenShotSaver(Window window)
        {
            this.window = window;
            window.PreviewKeyDown += OnKeyDown;
        }

        private Key getHotkey()
        {
            Key key = Key.F12;
            if (SettingsRegistryPath != null)
            {
                Enum.TryParse(Registry.CurrentUser.CreateSubKey(SettingsRegistryPath).GetValue("ScreenShotKey", "F12").ToString(), out key);
            }
            return key;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != getHotkey())
            {
                return;
            }
            string dir = BasePath;
            if (FileBehavior == ScreenShotSaverFileBehavior.CreateDir)
            {
                dir = Path.Combine(BasePath, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
            }
            Directory.CreateDirectory(dir);
            List<Window> windows = new List<Window> { window };
            if (ImageBehavior == ScreenShotSaverImageBehavior.IncludeSubWindows)
            {
                foreach (Window owned in window.OwnedWindows)
                {
                    windows.Add(owned);
                }
            }
            List<string> files = new List<string>();
            for (int i = 0; i < windows.Count; i++)
            {
                string file = Path.Combine(dir, i == 0 ? Filename : Path.GetFileNameWithoutExtension(Filename) + " " + i + Path.GetExtension(Filename));
                save(windows[i], file);
                files.Add(file);
            }
            e.Handled = true;
            if (HotkeyPressed != null)
            {
                HotkeyPressed(this, new ScreenShotSaverEventArgs { Files = files });
            }
        }

        private void save(Window w, string file)
        {
            FrameworkElement content = (FrameworkElement)w.Content;
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)(content.ActualWidth * Scale), (int)(content.ActualHeight * Scale), 96 * Scale, 96 * Scale, PixelFormats.Pbgra32);
            bitmap.Render(content);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(file))
            {
                encoder.Save(stream);
            }
        }
    }
}
