/*
 * A tool request's outcome: a UserControl, a name, and a Finished event.
 */
using System;
using System.Windows.Controls;

namespace Launcher.Tool
{
    public interface ToolResultInterface
    {
        UserControl getWindow();

        string getName();

        event EventHandler Finished;
    }
}
