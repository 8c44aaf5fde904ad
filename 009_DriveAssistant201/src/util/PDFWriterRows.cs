using System.Collections.Generic;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveAssistant_2_0_1.util
{
    /// <summary>
    /// The Drive Assistant's rows for the PDF export: the configuration of the three modes as the
    /// CSV export lists it.
    /// </summary>
    public partial class PDFWriter
    {
        private partial string getTitle()
        {
            VersionMessage version = DriveAssistantDevice.getInstance().versionInfo;
            return VersionHelper.getDeviceNameString(version) + " " + VersionHelper.getDeviceSerialStringDisplay(version);
        }

        private partial List<string[]> getRows()
        {
            CSVHelper csvHelper = new CSVHelper();
            string[] names = csvHelper.getNames();
            string[] mode1Values = csvHelper.getValues(DriveAssistantDevice.getInstance().systemConfig, 1);
            string[] mode2Values = csvHelper.getValues(DriveAssistantDevice.getInstance().systemConfig, 2);
            string[] mode3Values = csvHelper.getValues(DriveAssistantDevice.getInstance().systemConfig, 3);

            List<string[]> rows = new List<string[]>();
            rows.Add(new string[] { "", LocaleManager.getString("MAIN_MODE1"), LocaleManager.getString("MAIN_MODE2"), LocaleManager.getString("MAIN_MODE3") });
            for (int i = 0; i < names.Length; i++)
            {
                rows.Add(new string[] { names[i], mode1Values[i], mode2Values[i], mode3Values[i] });
            }
            return rows;
        }
    }
}
