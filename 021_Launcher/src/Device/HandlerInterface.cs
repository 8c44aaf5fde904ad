/*
 * Handles a DeviceInterface for the launcher and returns a HandlerResultInterface.
 */
namespace Launcher.Device
{
    public interface HandlerInterface
    {
		HandlerResultInterface handleDevice(LauncherInterface launcher, DeviceInterface device);
    }
}
