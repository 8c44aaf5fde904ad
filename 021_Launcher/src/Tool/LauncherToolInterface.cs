using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;

namespace Launcher.Tool
{
    /// <summary>
    /// Tool-side counterpart of LauncherInterface, with the same main menu, page, session data,
    /// window and close methods, plus items for the tools menu. A key given to addToolMenuItem
    /// comes back later as the menukey passed to ToolInterface.handle, and the same key removes the
    /// item again.
    /// </summary>
    public interface LauncherToolInterface
    {
        /// <summary>
        /// Add a menu item to the tools menu
        /// </summary>
        /// <param name="key">the key passed to the handler if this item is selected</param>
        /// <param name="text">the text on the menu item</param>
        void addToolMenuItem(string key, string text);

        /// <summary>
        /// Remove an added menu item from the tools menu
        /// </summary>
        /// <param name="key">the key you supplied when added the menu item</param>
        void removeToolMenuItem(string key);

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
        void showPage(UserControl page, string title = "");

        /// <summary>
        /// Get the data for the session. Here you can retrieve information like the fare, route and stop details set by the API
        /// </summary>
        Dictionary<string, string> getData();

        /// <summary>
        /// Set a key to some data for the session
        /// </summary>
        void setData(string key, string value);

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
        /// get the launchers main window
        /// </summary>
        Window getMainWindow();

        /// <summary>
        /// Fires for main menu selections only and carries the key from addMainMenuItem in
        /// MenuEventArgs.selectedKey. Tools menu selections reach the tool through
        /// ToolInterface.handle instead.
        /// </summary>
        event EventHandler<MenuEventArgs> MainMenuSelection;
    }
}
