/*
 * Restores a window's position, and optionally its size, from values under a current-user registry
 * key when the saver is constructed, and writes them back when the window closes. The constructor
 * opens or creates the key, hooks Closed to storeFramePosition and applies the stored values right
 * away. Value names are prefixed with the name passed in, so several windows can keep their values
 * under one key.
 */
using System;
using System.Windows;
using Microsoft.Win32;

namespace FenroNor.util {
	public class FramePositionSaver {

		private RegistryKey newKey = null;
		private Window positionWindow = null;
		private String name = null;
		private Boolean storeSize = false;
		private int defaultWidth;
		private int defaultHeight;

		public FramePositionSaver(Window positionWindow, String regpath, Boolean storeSize, String name, int defaultWidth = 1000, int defaultHeight = 820) {
			this.defaultWidth = defaultWidth;
			this.defaultHeight = defaultHeight;
			this.positionWindow = positionWindow;
			this.storeSize = storeSize;
			this.name = name;
			this.newKey = Registry.CurrentUser.CreateSubKey(regpath);
			this.positionWindow.Closed += new EventHandler(this.onClosed);
			this.setFramePosition();
		}

		/// <summary>
		/// Position only; the size is neither restored nor stored.
		/// </summary>
		public FramePositionSaver(Window positionWindow, String regpath, String name) : this(positionWindow, regpath, false, name) {
		}

		/// <summary>
		/// Also restores and stores the size, using the given defaults when nothing is stored yet.
		/// </summary>
		public FramePositionSaver(Window positionWindow, String regpath, int defaultWidth, int defaultHeight, String name) : this(positionWindow, regpath, true, name, defaultWidth, defaultHeight) {
		}

		public RegistryKey getRegistry() {
			return this.newKey;
		}

		public void storeFramePosition() {
			// Nothing is saved while the window is minimized, so the values from the last save
			// stay as they are.
			if (this.positionWindow.WindowState != WindowState.Minimized) {
				// The cast drops any fraction, so 120.7 is stored as 120.
				this.newKey.SetValue(getRegistryKeyName("X"), (int)this.positionWindow.Left);
				this.newKey.SetValue(getRegistryKeyName("Y"), (int)this.positionWindow.Top);
				if (this.storeSize) {
					this.newKey.SetValue(getRegistryKeyName("W"), (int)this.positionWindow.Width);
					this.newKey.SetValue(getRegistryKeyName("H"), (int)this.positionWindow.Height);
				}
			}
		}

		private void setFramePosition() {
			// A missing value reads as 100.
			var frameX = Convert.ToInt32(this.newKey.GetValue(getRegistryKeyName("X"), "100").ToString());
			var frameY = Convert.ToInt32(this.newKey.GetValue(getRegistryKeyName("Y"), "100").ToString());

			// A position off the left or top, or within 10 units of the primary screen's right
			// edge (30 for the bottom), resets to 100. For example, on a primary screen 1920 wide
			// a stored X of 1915 exceeds 1910 and becomes 100. This also applies to a window that
			// was left on a monitor beyond the primary screen's width.
			if (frameX < 0 || frameX > (SystemParameters.PrimaryScreenWidth - 10)) {
				frameX = 100;
			}
			if (frameY < 0 || frameY > (SystemParameters.PrimaryScreenHeight - 30)) {
				frameY = 100;
			}

			this.positionWindow.Left = frameX;
			this.positionWindow.Top = frameY;

			if (this.storeSize) {
				var frameWidth = Convert.ToInt32(this.newKey.GetValue(getRegistryKeyName("W"), defaultWidth.ToString()).ToString());
				var frameHeight = Convert.ToInt32(this.newKey.GetValue(getRegistryKeyName("H"), defaultHeight.ToString()).ToString());

				// An oversized value falls back to 400 x 300, not to the default size used when
				// nothing is stored.
				if (frameWidth < 0 || frameWidth > (SystemParameters.PrimaryScreenWidth)) {
					frameWidth = 400;
				}
				if (frameHeight < 0 || frameHeight > (SystemParameters.PrimaryScreenHeight)) {
					frameHeight = 300;
				}

				this.positionWindow.Width = frameWidth;
				this.positionWindow.Height = frameHeight;
			}
		}

		private void onClosed(object sender, EventArgs e) {
			this.storeFramePosition();
		}

		private String getRegistryKeyName(String name) {
			String keyName = name;
			// An empty name leaves the bare letter, so "X" stays "X", while a name of "Main" gives
			// "Main_X".
			if (this.name.Length > 0) {
				keyName = this.name + "_" + name;
			}
			return keyName;
		}
	}
}
