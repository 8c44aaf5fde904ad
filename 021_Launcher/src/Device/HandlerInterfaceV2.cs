/*
 * Same contract as HandlerInterface, but for DeviceInterfaceV2 devices.
 */
namespace Launcher.Device
{
    public interface HandlerInterfaceV2
    {
        HandlerResultInterface handleDevice(LauncherInterface launcher, DeviceInterfaceV2 device);
    }
}
