using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using DatabaseSync;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing;
using Point = System.Windows.Point;
using Brushes = System.Windows.Media.Brushes;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
#if DRIVEMANAGER
using DatabaseSyncInterface = DatabaseSync.util.UITool;
#endif

namespace DatabaseSync.util {

	/// <summary>
	/// Helpers for Win32 interop, tooltips, visual tree search, DPI scaling, image conversion and
	/// pack resources.
	/// </summary>
	[Serializable]
	public class UITool {
		[DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SetWindowPosFlags uFlags);

		[DllImport("user32.dll", EntryPoint = "GetWindowText", SetLastError = true)]
		public static extern int GetWindowText(IntPtr hWnd, System.Text.StringBuilder text, int count);

		[DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
		public static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

		[DllImport("user32.dll", EntryPoint = "SetParent", SetLastError = true)]
		public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow", SetLastError = true)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "BringWindowToTop", SetLastError = true)]
		public static extern bool BringWindowToTop(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint = "GetNextWindow", SetLastError = true)]
		public static extern IntPtr GetNextWindow(IntPtr hWnd, uint wCmd);

		public enum GETWINDOW_CMD : uint {
			GW_HWNDFIRST = 0,
			GW_HWNDLAST = 1,
			GW_HWNDNEXT = 2,
			GW_HWNDPREV = 3,
			GW_OWNER = 4,
			GW_CHILD = 5,
			GW_ENABLEDPOPUP = 6
		}

		//http://pinvoke.net/default.aspx/user32.SetWindowPos
		public enum SetWindowPosFlags : uint {
			SWP_ASYNCWINDOWPOS = 0x4000,
			SWP_DEFERERASE = 0x2000,
			SWP_DRAWFRAME = 0x0020,
			/// <summary>
			/// Same value as SWP_DRAWFRAME; duplicate flag values are legal in a C# enum.
			/// </summary>
			SWP_FRAMECHANGED = 0x0020,
			SWP_HIDEWINDOW = 0x0080,
			SWP_NOACTIVATE = 0x0010,
			SWP_NOCOPYBITS = 0x0100,
			SWP_NOMOVE = 0x0002,
			SWP_NOOWNERZORDER = 0x0200,
			SWP_NOREDRAW = 0x0008,
			/// <summary>
			/// Same value as SWP_NOOWNERZORDER.
			/// </summary>
			SWP_NOREPOSITION = 0x0200,
			SWP_NOSENDCHANGING = 0x0400,
			SWP_NOSIZE = 0x0001,
			SWP_NOZORDER = 0x0004,
			SWP_SHOWWINDOW = 0x0040
		}

		//http://msdn.microsoft.com/en-us/library/windows/desktop/ms633545(v=vs.85).aspx
		public enum SpecialWindowHandles : int { // It's really IntPtr, but for these constants we really want to be able to switch on the value
			HWND_TOP = 0,
			HWND_BOTTOM = 1,
			HWND_TOPMOST = -1,
			HWND_NOTOPMOST = -2
		}

		/// <summary>
		/// Used in every pack URI, so resources resolve against this assembly name until
		/// setAssemblyName replaces it.
		/// </summary>
		public static String ASSEMBLYNAME = "DatabaseSync";

#if DRIVEMANAGER
		/// <summary>
		/// DriveManager builds this file as its UITool: resources resolve against DriveManager,
		/// tooltips follow its scale, and dict holds its language dictionary.
		/// </summary>
		static UITool() {
			setAssemblyName();
		}

		public static double scale {
			get { return FenroNor.component.VALLATECControlManager.SCALE; }
		}

		public static ResourceDictionary dict;
#endif

		public static string getAssemblyName() {
			AssemblyName an = System.Reflection.Assembly.GetExecutingAssembly().GetName();
			return an.Name;
		}

		public static void setAssemblyName() {
			ASSEMBLYNAME = getAssemblyName();
		}

		public static ToolTip createTooltip(String text, String header = "", String footer = "", int maxWidth = 220) {
			ToolTip ret = null;
			// Returns null for null or empty text, which clears a tooltip when assigned.
			if (text != null && text != "") {
				ret = new ToolTip();
				StackPanel panel = new StackPanel();
				if (header != "") {
					TextBlock txtBold = new TextBlock(new Bold(new Run(header + "\r")));
					txtBold.TextWrapping = TextWrapping.Wrap;
					// Font size follows DatabaseSyncInterface.scale, so tooltips grow with the
					// interface scale.
					txtBold.FontSize = 14.4 * DatabaseSyncInterface.scale;
					panel.Children.Add(txtBold);
				}
				TextBlock txtNormal = new TextBlock(new Run(text));
				txtNormal.TextWrapping = TextWrapping.Wrap;
				txtNormal.FontSize = 14.4 * DatabaseSyncInterface.scale;
				panel.Margin = new Thickness(10);
				panel.Children.Add(txtNormal);
				if (footer != "") {
					TextBlock txtFooter = new TextBlock(new Bold(new Run("\r" + footer)));
					txtFooter.TextWrapping = TextWrapping.Wrap;
					txtFooter.FontSize = 14.4 * DatabaseSyncInterface.scale;
					txtFooter.FontStyle = FontStyles.Italic;
					txtFooter.Foreground = new SolidColorBrush(Colors.Gray);
					panel.Children.Add(txtFooter);
				}
				Border borderPanel = new Border();
				borderPanel.BorderBrush = Brushes.Gray;
				borderPanel.Background = Brushes.White;
				borderPanel.BorderThickness = new Thickness(1);
				borderPanel.CornerRadius = new CornerRadius(9);
				borderPanel.Child = panel;
                ret.Content = borderPanel;
				ret.MaxWidth = maxWidth;
				// The ToolTip's own chrome is cleared so only the rounded Border shows.
				ret.BorderBrush = null;
				ret.Background = null;
			}
			return ret;
		}

		//http://www.codeproject.com/Articles/1062/A-generic-way-to-find-a-WPF-control-parent?msg=4426825#xx4426825xx
		public static T FindParent<T>(DependencyObject child) where T : DependencyObject {
			// Walks up the visual tree, so elements reachable only through the logical tree are
			// not found; returns null at the root.
			DependencyObject parentObject = VisualTreeHelper.GetParent(child);
			if (parentObject == null)
				return null;
			T parent = parentObject as T;
			if (parent != null) {
				return parent;
			} else {
				return FindParent<T>(parentObject);
			}
		}

		public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject depObj) where T : DependencyObject {
			if (depObj != null) {
				// Logical children can be plain strings or other objects, which are skipped.
				foreach (object rawChild in LogicalTreeHelper.GetChildren(depObj)) {
					if (rawChild is DependencyObject) {
						DependencyObject child = (DependencyObject)rawChild;
						if (child is T) {
							yield return (T)child;
						}

						// Depth-first, with a parent yielded before its descendants.
						foreach (T childOfChild in FindLogicalChildren<T>(child))
							yield return childOfChild;
					}
				}
			}
		}

		//--------------------------------------------------------------------
		public static Point getDisplayScaling(Visual visual) {
			double ScreenScalingX = 1;
			double ScreenScalingY = 1;
			try {
				// Returns 1,1 when the visual is not shown yet; for example 1.25 at 120 DPI.
				var source = PresentationSource.FromVisual(visual);
				if (source != null) {
					ScreenScalingX = source.CompositionTarget.TransformToDevice.M11;
					ScreenScalingY = source.CompositionTarget.TransformToDevice.M22;
				}
			}
			catch { }

			return new Point(ScreenScalingX, ScreenScalingY);
		}
		//--------------------------------------------------------------------
		public static Point realPixelsToWpf(Window w, Point p) {
			var source = PresentationSource.FromVisual(w);
			// Throws when the window has no presentation source yet.
			return source.CompositionTarget.TransformFromDevice.Transform(p);
		}

		//http://stackoverflow.com/questions/3546242/how-to-create-an-icon-out-of-a-wpf-visual/25217860#25217860
		//dont forget to add System.Drawing to the project dependencies!
		public static Bitmap convertToBitmap(BitmapSource bitmapSource) {
			// Converts to premultiplied 32-bit BGRA so the layout matches Format32bppPArgb.
			bitmapSource = new FormatConvertedBitmap(bitmapSource, PixelFormats.Pbgra32, null, 0);
			int width = bitmapSource.PixelWidth;
			int height = bitmapSource.PixelHeight;
			// Rounds bits per pixel up to whole bytes, for example 32 bits gives a stride of 4
			// times the width.
			int stride = width * ((bitmapSource.Format.BitsPerPixel + 7) / 8);
			// The Bitmap built on the unmanaged buffer is copied, so the buffer can be freed.
			IntPtr ptr = Marshal.AllocHGlobal(height * stride);
			try {
				bitmapSource.CopyPixels(new Int32Rect(0, 0, width, height), ptr, height * stride, stride);
				// The pixels are premultiplied 32-bit ARGB after the conversion above.
				using (Bitmap tmp = new Bitmap(width, height, stride, PixelFormat.Format32bppPArgb, ptr)) {
					return new Bitmap(tmp);
				}
			}
			finally {
				Marshal.FreeHGlobal(ptr);
			}
		}

		public static BitmapImage convertToBitmapImage(Bitmap bitmap) {
			// The stream stays open because BitmapImage reads from StreamSource lazily without
			// OnLoad caching.
			MemoryStream ms = new MemoryStream();
			bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
			ms.Position = 0;

			BitmapImage bImg = new BitmapImage();
			bImg.BeginInit();
			bImg.StreamSource = ms;
			bImg.EndInit();

			return bImg;
		}

		public static Bitmap changeColor(Bitmap originalImage, double brightness, double contrast, double alpha) {
			Rectangle rect = new Rectangle(0, 0, originalImage.Width, originalImage.Height);
			Bitmap pic = originalImage.Clone(rect, originalImage.PixelFormat);

			var linear = 1f;
			// A brightness of 1 gives a zero offset; 1.2 adds 0.2 to each color channel.
			var offset = (float)brightness - 1;
			float[][] colorMatrixElements = { 
				new float[] { (float)contrast, 0, 0, 0, 0 },         
				new float[] { 0, (float)contrast, 0, 0, 0 },         
				new float[] { 0, 0, (float)contrast, 0, 0 },         
				new float[] { 0, 0, 0,(float)alpha, 0 },         
				new float[] { offset, offset, offset,  0, 1 }};

			ImageAttributes attributes = new ImageAttributes();

			attributes.ClearColorMatrix();
			attributes.SetColorMatrix(new ColorMatrix(colorMatrixElements), ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			// A gamma of 1 leaves the colors as the matrix produces them.
			attributes.SetGamma(linear, ColorAdjustType.Bitmap);

			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(pic);
			// Drawing over the clone blends with its own pixels where alpha is below 1.
			g.DrawImage(originalImage, new Rectangle(0, 0, pic.Width, pic.Height), 0, 0, rect.Width, rect.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
			g.Flush();
			return pic;
		}

		public static ImageSource getImageResource(string psResourceName) {
			ImageSource oImage = null;

			try {
				// Any failure, including a missing resource, is rethrown with the resource and
				// assembly names added.
				oImage = BitmapFrame.Create(new System.IO.StreamReader(Application.GetResourceStream(getResourceURI(psResourceName)).Stream).BaseStream);
			}
			catch (Exception exp) {
				throw new Exception("Error getting ImageResource (" + psResourceName + ") from (" + ASSEMBLYNAME + ")", exp);
			}

			return oImage;
		}

		public static BitmapSource getBitmapResource(string psResourceName) {
			BitmapSource oImage = null;

			try {
				oImage = BitmapFrame.Create(new System.IO.StreamReader(Application.GetResourceStream(getResourceURI(psResourceName)).Stream).BaseStream);
			}
			catch (Exception exp) {
				throw new Exception("Error getting BitmapResource (" + psResourceName + ") from (" + ASSEMBLYNAME + ")", exp);
			}

			return oImage;
		}

		public static string getStringResource(string psResourceName) {
			string sResult = "";

			try {
				sResult = new System.IO.StreamReader(Application.GetResourceStream(getResourceURI(psResourceName)).Stream).ReadToEnd();
			}
			catch (Exception exp) {
				throw new Exception("Error getting StringResource (" + psResourceName + ") from (" + ASSEMBLYNAME + ")", exp);
			}

			return sResult;
		}

		public static Uri getResourceURI(string psResourceName) {
			// RelativeOrAbsolute allows a name that already holds a full pack URI path, for
			// example "images/logo.png".
			return new Uri("pack://application:,,,/" + ASSEMBLYNAME + ";component/" + psResourceName, System.UriKind.RelativeOrAbsolute);
		}


	}
}
