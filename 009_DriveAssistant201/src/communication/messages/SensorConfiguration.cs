namespace DriveAssistant_2_0_1.communication.messages
{
    /// <summary>
    /// Values of SystemConfiguration.sensor_orientation.
    /// </summary>
    public class SensorConfiguration
    {
        public enum ORIENTSTATION
        {
            DEGREE_90 = 2
        }
    }
}
