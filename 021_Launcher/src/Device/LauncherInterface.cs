using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Launcher.Device
{
    /// <summary>
    /// Services the launcher offers to device handlers: main menu items, pages, shared session
    /// data, the main window and close control. The data from getData is shared by the whole
    /// session, and setData with an existing key replaces its value.
    /// </summary>
    public interface LauncherInterface
    {
        /// <summary>
        /// Add a menu item to the main menu. Should only be used by devicehandlers after it has called hr.showMainMenuItems() to hide the normal menu items
        /// </summary>
        /// <param name="key">the key passed to the handler if this item is selected</param>
        /// <param name="text">the text on the menu item</param>
        void addMainMenuItem(string key, string text);


        /// <summary>
        /// Remove an added menu item from the main menu
        /// </summary>
        /// <param name="key">the key you supplied when added the menu item</param>
        void removeMainMenuItem(string key);

        /// <summary>
        /// Show a page. This will remove the launchers menu and change the title unless you provide an empty "" title
        /// </summary>
        /// <param name="page">the page to show</param>
        /// <param name="title">the title (Default is the device name). Empty title keeps the launchers title</param>
        void showPage(UserControl page, string title="");

        /// <summary>
        /// Get the data for the session. Here you can retrieve information like the fare, route and stop details set by the API
        /// </summary>
        Dictionary<string, string> getData();

        /// <summary>
        /// Set a key to some data for the session
        /// </summary>
        void setData(string key, string value);

        /// <summary>
        /// Get the launchers main window
        /// </summary>
        Window getMainWindow();

        /// <summary>
        /// Prevents the launcher from closing and optionally displays a hint that's shown if the user tries to close the window
        /// </summary>
        /// <param name="hint">the text shown to the user when she tries to close the window</param>
        void preventClose(string hint);

        /// <summary>
        /// Starts a query on whether the user really wants to close the program if she attempts to close the program
        /// </summary>
        /// <param name="question">the question to ask</param>
        void queryClose(string question);

        /// <summary>
        /// allows the launcher to be shut down. Does nothing if the launcher hasn't explicitly been told to prevent closing
        /// </summary>
        void allowClose();

        /// <summary>
        /// Raised when a main menu item is chosen. selectedKey holds the key that was passed to
        /// addMainMenuItem, so keys must be distinct for items to be told apart, and the same key
        /// is needed later for removeMainMenuItem.
        /// </summary>
        event EventHandler<MenuEventArgs> MainMenuSelection;
    }
}
