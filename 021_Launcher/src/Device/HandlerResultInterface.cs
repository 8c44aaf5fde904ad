/*
 * A handled device's outcome: a UserControl to display, its device name, and a Finished event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Launcher.Device
{
    public interface HandlerResultInterface
    {
        UserControl getWindow();
		string getDeviceName();
        bool showMainMenuItems();

        event EventHandler Finished;
    }
}
