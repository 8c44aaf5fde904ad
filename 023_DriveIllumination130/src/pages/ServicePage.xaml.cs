/*
 * Lets a user edit the device's version information and ADC calibration values and write them to
 * the device. Both controls read from and send through the shared DriveIlluminationDevice instance
 * returned by getInstance.
 */
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.pages;
using FenroNor.component;
using System.Windows;

namespace DriveIllumination_1_7_1.pages
{
    public partial class ServicePage
    {
        public ServicePage()
        {
            this.InitializeComponent();

            // The version control and the calibration control start from the same versionInfo
            // object held by the device.
            versionControl.VersionInfo = DriveIlluminationDevice.getInstance().versionInfo;
            versionControl.SaveClick += (s, ex) =>
            {
                VersionMessage vs = versionControl.VersionInfo;
                // The edited VersionMessage is serialized with getBuffer and sent under the
                // GETVERSION command code.
                DriveIlluminationDevice.getInstance().sendMessageAndReceive(VersionMessage.GETVERSION, vs.getBuffer());
                (new MessageToast("Geräteinformation erfolgreich gesendet", Window.GetWindow(this), false)).Show();
                // The version is read from the device again right after it is written.
                DriveIlluminationDevice.getInstance().readVersion();
            };

            calibration.VersionInfo = DriveIlluminationDevice.getInstance().versionInfo;
            calibration.SaveClick += (s, ex) =>
            {
                ADCCalibrationMessage msg = new ADCCalibrationMessage();
                // The message is given function 2, then the BEC and drive values entered in the
                // calibration control, and is sent under the CALIBRATEADC code.
                msg.function = 2;
                msg.bec = calibration.CalibrationBEC;
                msg.drive = calibration.CalibrationDrive;
                DriveIlluminationDevice.getInstance().sendMessageAndReceive(ADCCalibrationMessage.CALIBRATEADC, msg.getBuffer());
                (new MessageToast("Gerätekalibrierung erfolgreich gesendet", Window.GetWindow(this), false)).Show();
            };


        }
    }
}
