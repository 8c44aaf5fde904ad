/*
 * Static helpers for a WPF client: Win32 window calls through P/Invoke, a rounded tooltip builder,
 * visual- and logical-tree searches, conversions between WPF and GDI+ bitmaps, and loading images
 * and text from pack URI resources. Resource getters that take only a name build their URI from
 * AssemblyName, which is read once from the assembly containing this class and cached until a
 * caller sets it. The overloads that take an owner use the owner's assembly instead. Tree searches
 * run depth-first, and the logical one runs lazily through nested iterators. Resource loading
 * failures are rethrown wrapped with the resource and assembly names.
 */
using System;
using FenroNor.component;
using FenroNor.component.data;
using System.Windows.Media.Effects;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Interop;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Ink;
using System.Linq;

namespace FenroNor.util
{
	[Serializable]
	public class UITool
	{
		
		/// <summary>
		/// SetLastError lets callers read the Win32 error code through Marshal.GetLastWin32Error
		/// after a failed call.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SetWindowPosFlags uFlags);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

		/// <summary>
		/// Bound to FindWindow with the class-name pointer first; passing IntPtr.Zero there
		/// searches by window title only.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
		public static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool BringWindowToTop(IntPtr hWnd);

		/// <summary>
		/// wCmd takes a GETWINDOW_CMD value cast to uint.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr GetNextWindow(IntPtr hWnd, uint wCmd);

		/// <summary>
		/// Cache behind AssemblyName; null means the name has not been read yet.
		/// </summary>
		private static string ASSEMBLYNAME = null;
		public static string AssemblyName
		{
			get
			{
				if (ASSEMBLYNAME == null)
				{
					// GetExecutingAssembly here returns the assembly that contains UITool, not the
					// caller's assembly.
					ASSEMBLYNAME = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
				}
				return ASSEMBLYNAME;
			}
			// Setting a name sends the name-only resource lookups to that assembly. Setting null
			// makes the next read fall back to this class's assembly again.
			set { ASSEMBLYNAME = value; }
		}

		/// <summary>
		/// Returns null for null or empty text, so assigning the result gives no tooltip at all.
		/// </summary>
		public static ToolTip createTooltip(string text, string header = "", string footer = "", int maxWidth = 220)
		{
			ToolTip tooltip = null;
			if (text != null && text != "")
			{
				tooltip = new ToolTip();
				StackPanel sw = new StackPanel();
				if (header != "")
				{
					// The trailing carriage return adds a line break after the bold header; the
					// footer puts its break before the text instead.
					TextBlock txtTitle = new TextBlock(new Bold(new Run(header + "\r")));
					txtTitle.TextWrapping = TextWrapping.Wrap;
					// Font size scales with VALLATECControlManager.SCALE; at 1.0 it is 14.4.
					txtTitle.FontSize = 14.4 * VALLATECControlManager.SCALE;
					sw.Children.Add(txtTitle);
				}
				TextBlock tooltipContent = new TextBlock(new Run(text));
				tooltipContent.TextWrapping = TextWrapping.Wrap;
				tooltipContent.FontSize = 14.4 * VALLATECControlManager.SCALE;
				sw.Margin = new Thickness(10);
				sw.Children.Add(tooltipContent);
				if (footer != "")
				{
					TextBlock txtFooter = new TextBlock(new Bold(new Run("\r" + footer)));
					txtFooter.TextWrapping = TextWrapping.Wrap;
					txtFooter.FontSize = 14.4 * VALLATECControlManager.SCALE;
					txtFooter.FontStyle = FontStyles.Italic;
					txtFooter.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Gray);
					sw.Children.Add(txtFooter);
				}
				// The ToolTip's own border brush and background are cleared below, so only this
				// rounded white Border is visible.
				Border border = new Border();
				border.BorderBrush = System.Windows.Media.Brushes.Gray;
				border.Background = System.Windows.Media.Brushes.White;
				border.BorderThickness = new Thickness(1);
				border.CornerRadius = new CornerRadius(9);
				border.Child = sw;
				tooltip.Content = border;
				// maxWidth limits the whole tooltip, so long text wraps inside it.
				tooltip.MaxWidth = maxWidth;
				tooltip.BorderBrush = null;
				tooltip.Background = null;
			}
			return tooltip;
		}

		// findParent		
		public static T findParent<T>(DependencyObject child) where T : DependencyObject
		{
			//get parent item
			DependencyObject parentObject = System.Windows.Media.VisualTreeHelper.GetParent(child);

			//we've reached the end of the tree
			if (parentObject == null) return null;

			//check if the parent matches the type we're looking for
			T parent = parentObject as T;
			// The search starts above child, so child itself is never returned even when it is a
			// T. The nearest ancestor of type T in the visual tree wins.
			if (parent != null)
			{
				return parent;
			}
			else
			{
				//use recursion to proceed with next level
				return findParent<T>(parentObject);
			}
		}

		// findLogicalChildren
		public static IEnumerable<T> findLogicalChildren<T>(DependencyObject depObj) where T : DependencyObject
		{
			// The walk is depth-first, pre-order and lazy: a match is yielded before its
			// descendants, and nothing is walked until the result is enumerated. A null root
			// yields nothing.
			if (depObj != null)
			{
				foreach (object rawChild in LogicalTreeHelper.GetChildren(depObj))
				{
					// Logical children that are not DependencyObjects, such as plain strings, are
					// skipped together with anything below them.
					if (rawChild is DependencyObject)
					{
						DependencyObject child = (DependencyObject)rawChild;
						if (child is T)
						{
							yield return (T)child;
						}

						// Descendants are searched whether or not this child matched, so nested
						// matches are all returned.
						foreach (T childOfChild in findLogicalChildren<T>(child))
						{
							yield return childOfChild;
						}
					}
				}
			}
		}

		public static T findLogicalChildrenWithTag<T>(DependencyObject depObj, string Tag) where T : DependencyObject
		{
			IEnumerable<T> res = findLogicalChildren<T>(depObj);
			// Returns the first match in findLogicalChildren's pre-order whose Tag.ToString()
			// equals Tag by ordinal comparison, or null if none matches.
			foreach (T to in res)
			{
				// The cast goes through object because T is only constrained to DependencyObject.
				if (to is FrameworkElement && ((FrameworkElement)(object)to).Tag != null && ((FrameworkElement)(object)to).Tag.ToString() == Tag)
				{
					return to;
				}
			}
			return null;
		}

        public static IEnumerable<DataComponent> findDataComponents(DependencyObject depObj)
        {
            // Walks each logical descendant once and copies the matches into a list, so the result
            // does not change if the tree changes later.
            List<DataComponent> ret = new List<DataComponent>();
            IEnumerable<DependencyObject> Deps = findLogicalChildren<DependencyObject>(depObj);

            foreach (DependencyObject dep in Deps) 
            {
                if (dep is DataComponent) 
                {
                    ret.Add((DataComponent)dep);
                }
            }

            return ret;
        }
        
		public static Point getDisplayScaling(Visual visual)
		{
			double dx = 1.0;
			double dy = 1.0;

			// Any exception, or a visual with no presentation source, leaves the default of 1,1.
			try
			{
				PresentationSource source = PresentationSource.FromVisual(visual);

				if (source != null)
				{
					// M11 and M22 are the horizontal and vertical device scales; at 144 DPI both
					// are 1.5.
					dx = source.CompositionTarget.TransformToDevice.M11;
					dy = source.CompositionTarget.TransformToDevice.M22;
				}
			}
			catch
			{
			}

			return new Point(dx, dy);
		}

		public static Point realPixelsToWpf(Window w, Point p)
		{
			PresentationSource source = PresentationSource.FromVisual(w);
			// Applies the inverse of the device transform. At 1.5 scaling, the device point
			// 300,150 becomes 200,100 in device-independent units.
			Matrix transformFromDevice = source.CompositionTarget.TransformFromDevice;
			return transformFromDevice.Transform(p);
		}

		public static System.Drawing.Bitmap convertToBitmap(BitmapSource bitmapSource)
		{
			int width = bitmapSource.PixelWidth;
			int height = bitmapSource.PixelHeight;
			// Width and height are read before the conversion, which keeps them. Converting to
			// Pbgra32 makes the byte layout match Format32bppPArgb.
			bitmapSource = new FormatConvertedBitmap(bitmapSource, PixelFormats.Pbgra32, null, 0);
			// Bytes per row: (32 + 7) / 8 = 4 bytes per pixel, so an image 100 pixels wide has
			// stride 400 and the buffer holds height * 400 bytes.
			int stride = width * ((bitmapSource.Format.BitsPerPixel + 7) / 8);
			IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(height * stride);
			System.Drawing.Bitmap btmp;
			try
			{
				bitmapSource.CopyPixels(new System.Windows.Int32Rect(0, 0, width, height), ptr, height * stride, stride);
				// The wrapper reads pixels straight from the unmanaged buffer, so they are copied
				// into a bitmap of its own before the buffer is freed.
				using (System.Drawing.Bitmap view = new System.Drawing.Bitmap(width, height, stride, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, ptr))
				{
					btmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(btmp))
					{
						// SourceCopy copies pixels, alpha included, instead of blending them onto
						// the empty target.
						g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
						g.DrawImage(view, new System.Drawing.Rectangle(0, 0, width, height), 0, 0, width, height, System.Drawing.GraphicsUnit.Pixel);
					}
				}
			}
			finally
			{
				// The buffer is freed on both success and failure, and btmp does not refer to it.
				System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
			}
			return btmp;
		}

		public static BitmapImage convertToBitmapImage(System.Drawing.Bitmap bitmap)
		{
			MemoryStream ms = new MemoryStream();
			// The bitmap is re-encoded as PNG, which keeps the alpha channel.
			bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png); //coloca saida em mstream!!
			// Rewinds the stream; without this the decoder would start reading at the end of the
			// written data.
			ms.Position = 0;
			BitmapImage bImg = new BitmapImage();
			bImg.BeginInit();
			bImg.StreamSource = ms; // coloca a entrada em bimg (BitmapImage)
			bImg.EndInit();
			return bImg;
		}

		public static System.Drawing.Bitmap changeColor(System.Drawing.Bitmap originalImage, double brightness, double contrast, double alpha)
		{
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, originalImage.Width, originalImage.Height);
			System.Drawing.Bitmap newImage = originalImage.Clone(rect, originalImage.PixelFormat);

			float gammaCorrection = 1f;
			// A brightness of 1 adds nothing; 1.5 adds 0.5 to each colour channel on the matrix's
			// 0 to 1 scale.
			float adjustedBrightness = (float)brightness - 1.0f;

			// Row-vector colour matrix: the diagonal scales red, green and blue by contrast and
			// alpha by alpha, and the last row adds the brightness offset. For example, with
			// contrast 2 and brightness 1, a red of 0.3 becomes 0.6.
			float[][] ptsArray ={
					new float[]{(float)contrast, 0, 0, 0, 0}, // scale red
			        new float[]{0, (float)contrast, 0, 0, 0}, // scale green
			        new float[]{0, 0, (float)contrast, 0, 0}, // scale blue
			        
			        new float[]{0, 0, 0, (float)alpha, 0}, // alpha
			        
			        new float[]{adjustedBrightness, adjustedBrightness, adjustedBrightness, 0, 1}
				};

			System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
			imageAttributes.ClearColorMatrix();
			imageAttributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix(ptsArray), System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
			// A gamma of 1 leaves tones unchanged.
			imageAttributes.SetGamma(gammaCorrection, System.Drawing.Imaging.ColorAdjustType.Bitmap);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newImage);
			g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
			// Replaces the clone's pixels with the original drawn through the matrix, so the result
			// keeps the source size and pixel format.
			g.DrawImage(originalImage, new System.Drawing.Rectangle(0, 0, newImage.Width, newImage.Height), 0, 0, rect.Width, rect.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
			g.Flush();
			return newImage;

		}

		/// <summary>
		/// Loads an image from a name-only pack URI, and BitmapFrame.Create decodes it from the
		/// resource stream. Any failure, a missing resource included, comes back as an Exception
		/// that names the resource and AssemblyName and holds the original exception.
		/// </summary>
		public static ImageSource getImageResource(string psResourceName)
		{
			ImageSource returnValue = null;

			try
			{
				StreamReader loStreamReader = new StreamReader(Application.GetResourceStream(getResourceURI(psResourceName)).Stream);

				returnValue = BitmapFrame.Create(loStreamReader.BaseStream);
			}
			catch (Exception ex)
			{
				throw new Exception("Error getting ImageResource (" + psResourceName + ") from (" + AssemblyName + ")", ex);
			}

			return returnValue;
		}

		/// <summary>
		/// Same loading path as getImageResource, but typed as BitmapSource.
		/// </summary>
		public static BitmapSource getBitmapResource(string psResourceName)
		{
			BitmapSource returnValue = null;

			try
			{
				StreamReader loStreamReader = new StreamReader(Application.GetResourceStream(getResourceURI(psResourceName)).Stream);

				returnValue = BitmapFrame.Create(loStreamReader.BaseStream);
			}
			catch (Exception ex)
			{
				throw new Exception("Error getting BitmapResource (" + psResourceName + ") from (" + AssemblyName + ")", ex);
			}

			return returnValue;
		}

		/// <summary>
		/// Reads the whole resource as text with StreamReader's default encoding detection.
		/// </summary>
		public static string getStringResource(string psResourceName)
		{
			string returnValue = "";

			try
			{
				StreamReader loStreamReader = new StreamReader(Application.GetResourceStream(getResourceURI(psResourceName)).Stream);

				returnValue = loStreamReader.ReadToEnd();
			}
			catch (Exception ex)
			{
				throw new Exception("Error getting StringResource (" + psResourceName + ") from (" + AssemblyName + ")", ex);
			}

			return returnValue;
		}

		/// <summary>
		/// The pack URI of a resource in the owner's assembly, so that a plug-in loads its own files.
		/// </summary>
		public static Uri getResourceURI(object owner, string psResourceName)
		{
			return new Uri("pack://application:,,,/" + owner.GetType().Assembly.GetName().Name + ";component/" + psResourceName, UriKind.RelativeOrAbsolute);
		}

		/// <summary>
		/// Owner variant: the reader is disposed after reading, and the error message names the
		/// owner's assembly rather than AssemblyName.
		/// </summary>
		public static string getStringResource(object owner, string psResourceName)
		{
			try
			{
				using (StreamReader loStreamReader = new StreamReader(Application.GetResourceStream(getResourceURI(owner, psResourceName)).Stream))
				{
					return loStreamReader.ReadToEnd();
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error getting StringResource (" + psResourceName + ") from (" + owner.GetType().Assembly.GetName().Name + ")", ex);
			}
		}

		/// <summary>
		/// Size in device-independent units of the text laid out with no width limit, in the
		/// current culture and left to right. The brush only satisfies the constructor and does not
		/// change the measured size.
		/// </summary>
		public static Size measureString(string text, System.Windows.Media.FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
		{
			FormattedText formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), fontSize, Brushes.Black);
			return new Size(formattedText.Width, formattedText.Height);
		}

		/// <summary>
		/// Maps a value linearly from one range onto another, e.g. 3000 of 1800..4200 onto 0..240
		/// gives 120.
		/// </summary>
		public static int map(int value, int fromLow, int fromHigh, int toLow, int toHigh)
		{
			// Multiplies in long so the product cannot overflow int, then truncates toward zero: 5
			// of 0..10 onto 0..3 gives 15 / 10 = 1. Equal fromLow and fromHigh cause a division by
			// zero.
			return (int)((long)(value - fromLow) * (toHigh - toLow) / (fromHigh - fromLow)) + toLow;
		}

		public static Uri getResourceURI(string psResourceName)
		{
			Uri returnValue = new Uri("pack://application:,,,/" + AssemblyName + ";component/" + psResourceName, UriKind.RelativeOrAbsolute);
			return returnValue;
		}


		/// <summary>
		/// Values for GetNextWindow's wCmd.
		/// </summary>
		public enum GETWINDOW_CMD : uint
		{
			GW_HWNDFIRST = 0,
			GW_HWNDLAST = 1,
			GW_HWNDNEXT = 2,
			GW_HWNDPREV = 3,
			GW_OWNER = 4,
			GW_CHILD = 5,
			GW_ENABLEDPOPUP = 6,
		}

		/// <summary>
		/// Bit values for SetWindowPos's uFlags, combined with |.
		/// </summary>
		public enum SetWindowPosFlags : uint
		{
			// For a complete list see: http://www.pinvoke.net/default.aspx/user32/SetWindowPos.html

			SWP_ASYNCWINDOWPOS = 0x4000,
			SWP_DEFERERASE = 0x2000,
			SWP_DRAWFRAME = 0x0020,
			SWP_FRAMECHANGED = 0x0020,
			SWP_HIDEWINDOW = 0x0080,
			SWP_NOACTIVATE = 0x0010,
			SWP_NOCOPYBITS = 0x0100,
			SWP_NOMOVE = 0x0002,
			SWP_NOOWNERZORDER = 0x0200,
			SWP_NOREDRAW = 0x0008,
			SWP_NOREPOSITION = 0x0200,
			SWP_NOSENDCHANGING = 0x0400,
			SWP_NOSIZE = 0x0001,
			SWP_NOZORDER = 0x0004,
			SWP_SHOWWINDOW = 0x0040,
		}

		/// <summary>
		/// Values for SetWindowPos's hWndInsertAfter, passed as new IntPtr((int)value).
		/// </summary>
		public enum SpecialWindowHandles
		{
			HWND_TOP = 0,
			HWND_BOTTOM = 1,
			HWND_TOPMOST = -1,
			HWND_NOTOPMOST = -2,
		}

	}
}
