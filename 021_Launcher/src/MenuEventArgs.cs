using System;

namespace Launcher
{
	/// <summary>
	/// Carries the key of the chosen menu item to MainMenuSelection subscribers.
	/// </summary>
	[Serializable]
	public class MenuEventArgs : EventArgs
	{
		/// <summary>
		/// The menu key that is supposed to be processed by the launcher
		/// </summary>		
		public string selectedKey {
		   get;
		   set;
		}
	}
}
