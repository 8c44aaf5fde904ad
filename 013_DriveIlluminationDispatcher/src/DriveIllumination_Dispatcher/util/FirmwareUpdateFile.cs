/*
 * Stores a firmware image in a file with a 5-byte header: a 4-byte length written with
 * NumberConvert, then a 1-byte IButtonCRC checksum of the image. readFile reverses this and
 * returns only the image. It throws if the file is missing, if its length disagrees with the
 * header, or if the CRC does not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;
using System.IO;

namespace DriveIllumination_Dispatcher.util
{
    class FirmwareUpdateFile
    {
        public static void writeFile(string filename, byte[] firmware)
        {
            List<byte> data = new List<byte>();

            // The CRC covers only the image, not the header.
            byte crc = IButtonCRC.getCRC(firmware);

            data.AddRange(NumberConvert.toBufferUInt32(firmware.Length));
            data.AddRange(NumberConvert.toBufferUInt8(crc));
            data.AddRange(firmware);

            File.WriteAllBytes(filename, data.ToArray());
        }

        public static byte[] readFile(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new Exception("Firmware file does not exist: " + filename);
            }

            byte[] data = File.ReadAllBytes(filename);
            long length = NumberConvert.getUInt32(data, 0);
            int crc = NumberConvert.getUInt8(data, 4);

            // The header is 5 bytes, so a 1000-byte image must come from a 1005-byte file.
            if (data.Length - 5 != length)
            {
                throw new Exception("Firmware file size mismatch! Firmware file: " + filename + " Filesize (+5): " + data.Length + " Firmware size: " + length);
            }

            // The header is stripped before the check, so the CRC is computed over the same bytes
            // that writeFile used.
            data = data.Skip(5).ToArray();

            if (crc != IButtonCRC.getCRC(data))
            {
                throw new Exception("CRC error! Firmware file: " + filename);
            }

            return data;
        }
    }
}
