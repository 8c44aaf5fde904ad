/*
 * Writes a firmware image to the connected device one page at a time through the bootloader.
 * updateFromFile loads the image either from an Intel HEX file or through
 * FirmwareUpdateFile.readFile, then splits it into PAGESIZE chunks. Each chunk is wrapped in a
 * BootloaderWriteFlashMessage and sent with the WRITEFLASH id through the DriveIlluminationDevice
 * singleton, and a matching response is awaited before the next page. Status keys and page
 * progress go to the caller's FirmwareUpdateProgress, and the first failure stops the update with
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DriveIllumination_Dispatcher.communication;
using DriveIllumination_Dispatcher.communication.messages;
using Launcher.Communication;

namespace DriveIllumination_Dispatcher.util
{
    public class FirmwareUpdater
    {
        /// <summary>
        /// Bytes per write message. Every chunk updateFromFile sends is exactly this long, with the
        /// last one padded.
        /// </summary>
        public static int PAGESIZE = 128;

        #region WRITEFLASH
        /// <summary>
        /// Payload of one flash-write request: a 2-byte page number, a 1-byte flags value, then
        /// datasize data bytes. getSize is therefore datasize + 3, which is 131 for the default
        /// 128.
        /// </summary>
        public class BootloaderWriteFlashMessage
        {
            public static byte WRITEFLASH = 0x03;

            public int page;
            public int flags;
            public byte[] data;

            /// <summary>
            /// Fixed data length. fromBuffer reads exactly this many bytes, and getBuffer passes it
            /// to NumberConvert.toBuffer as the data length.
            /// </summary>
            private int datasize;

            public BootloaderWriteFlashMessage(int datasize)
            {
                this.datasize = datasize;

                data = new byte[this.datasize];
            }

            /// <summary>
            /// Parses a received buffer, which must be exactly 3 + datasize bytes long. Any other
            /// length throws before parsing starts.
            /// </summary>
            public BootloaderWriteFlashMessage(int datasize, byte[] buffer)
            {
                this.datasize = datasize;

                data = new byte[this.datasize];            

                if (buffer.Length != 3 + datasize)
                    throw new Exception("messagesize(" + (3 + datasize) + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");

                fromBuffer(buffer, 0);
            }

            public BootloaderWriteFlashMessage(BootloaderWriteFlashMessage obj)
            {
                this.page = obj.page;
                this.flags = obj.flags;
                this.data = (byte[])obj.data.Clone();
            }

            public int getSize()
            {
                return datasize + 3;
            }

            /// <summary>
            /// Reads page, flags and data in that order starting at position. It throws if fewer
            /// than getSize bytes remain after position.
            /// </summary>
            public void fromBuffer(byte[] buffer, int position)
            {
                if (position + getSize() > buffer.Length)
                    throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");

                this.page = NumberConvert.getUInt16(buffer, position);
                position += 2;
                this.flags = NumberConvert.getUInt8(buffer, position);
                position += 1;
                this.data = NumberConvert.getBuffer(buffer, position, datasize);
                position += datasize;
            }

            /// <summary>
            /// Serializes in the same order fromBuffer reads, so with the same datasize one can
            /// parse the other's output.
            /// </summary>
            public byte[] getBuffer()
            {
                var _buffer = new List<byte>();
                _buffer.AddRange(NumberConvert.toBufferUInt16(this.page));
                _buffer.AddRange(NumberConvert.toBufferUInt8(this.flags));
                _buffer.AddRange(NumberConvert.toBuffer(this.data, datasize));

                return _buffer.ToArray();
            }

            public bool Equals(BootloaderWriteFlashMessage obj)
            {
                if (this.page.Equals(obj.page)
                    && this.flags.Equals(obj.flags)
                    && this.data.Equals(obj.data))
                    return true;

                return false;
            }
        }
        #endregion

        /// <summary>
        /// updateFromFile reports through this. It sends action keys with an optional replacement
        /// such as "3/5" or a 1-based page number, sets the maximum to the page count, and advances
        /// the counter after each acknowledged page.
        /// </summary>
        public interface FirmwareUpdateProgress
        {
            // progresstext
            void setFirmwareUpdateAction(string text, string replacement = "");

            // progresscounter
            void setFirmwareUpdateProgress(int progress);
            void setFirmwareUpdateProgressMaximum(int progressMax);
        }

        /// <summary>
        /// Returns true only after every page has been acknowledged with result 0. It returns false
        /// when the file is missing, the device is not connected, or a page gets no matching answer
        /// or a nonzero result. An empty image sends nothing and ends with READY and true.
        /// </summary>
        public static bool updateFromFile(FirmwareUpdateProgress progress, string filename)
        {
            bool cryptedFile = false;
            progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_READ_FIRMWARE");
            progress.setFirmwareUpdateProgress(0);

            if (!File.Exists(filename))
            {
                progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_READ_NOTFOUND");
                return false;
            }

            List<byte> totalFirmware = new List<byte>();
            // The extension alone picks the reader. A .hex file (any case) is parsed as Intel HEX
            // and sent with flags 0; anything else goes through FirmwareUpdateFile.readFile and
            // every page is sent with flags 1.
            if (filename.ToLower().EndsWith(".hex"))
            {
                IntelHexFile hexfile = new IntelHexFile();
                hexfile.read(filename);
                totalFirmware.AddRange(hexfile.getBuffer());
            }
            else
            {
                cryptedFile = true;
                totalFirmware.AddRange(FirmwareUpdateFile.readFile(filename));
            }

            // check pagesize
            progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_CALCULATE");

            // Ceiling division. For example, 300 bytes gives 2, and since 2 * 128 = 256 < 300 it
            // rises to 3 pages, the last holding 44 bytes.
            int pages = totalFirmware.Count / PAGESIZE;
            if (pages * PAGESIZE < totalFirmware.Count)
                pages++;

            progress.setFirmwareUpdateProgressMaximum(pages);

            // set startingstate
            if (!DriveIlluminationDevice.getInstance().connected())
            {
                progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_DEVICE_NOT_READY");
                return false;
            }

            DriveIlluminationDevice.getInstance().setTimeout(6000);

            #region update

            int page = 0;
            // Sends full pages while at least PAGESIZE bytes remain. Each sent chunk is cut from
            // the front, so index 0 is always the start of the next page.
            while (totalFirmware.Count >= PAGESIZE)
            {
                byte[] data = totalFirmware.GetRange(0, PAGESIZE).ToArray();
                BootloaderWriteFlashMessage msg = new BootloaderWriteFlashMessage(PAGESIZE);
                msg.page = page;
                msg.flags = (cryptedFile ? 1:0);
                msg.data = data;
                progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_SEND_DATA", (page+1)+"/"+pages);                

                Message answer = DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderWriteFlashMessage.WRITEFLASH, msg.getBuffer());
                // A null answer, or one with another message id, counts as no acknowledgement. A
                // matching answer is parsed, and its result must be 0.
                if (answer != null && answer.messageID == BootloaderWriteFlashMessageResponse.WRITEFLASH)
                {
                    var ack = new BootloaderWriteFlashMessageResponse(answer.data);

                    if (ack.result != 0)
                    {
                        progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_SEND_DATA_ERROR", ""+(page+1));
                        return false;
                    }                    
                }
                else
                {
                    progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_SEND_DATA_ERROR_NO_ACK", "" + (page + 1));
                    return false;
                }
                // The counter is 1-based, so after the last page it equals the maximum set
                // earlier.
                progress.setFirmwareUpdateProgress(page+1);


                totalFirmware = totalFirmware.Skip(PAGESIZE).ToList<byte>();

                // next iteration                
                page++;
            }

            // The remainder is shorter than a page, e.g. 44 of 300 bytes. It is padded with 84
            // bytes of 0xFF so the message still carries exactly PAGESIZE data bytes.
            if (totalFirmware.Count > 0)
            {
                BootloaderWriteFlashMessage msg = new BootloaderWriteFlashMessage(PAGESIZE);
                msg.page = page;
                msg.flags = (cryptedFile ? 1 : 0);
                msg.data = totalFirmware.ToArray();
                if (msg.data.Length < PAGESIZE)
                {
                    byte[] appendData = new byte[PAGESIZE - msg.data.Length];
                    for (int i = 0; i < appendData.Length; i++)
                        appendData[i] = 0xFF;
                    var tempList = new List<byte>();
                    tempList.AddRange(msg.data);
                    tempList.AddRange(appendData);
                    msg.data = tempList.ToArray();
                }

                progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_SEND_DATA", (page + 1) + "/" + pages);
                Message answer = DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderWriteFlashMessage.WRITEFLASH, msg.getBuffer());
                progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_SEND_DATA_WAIT_ACK", (page + 1) + "/" + pages);


                if (answer != null && answer.messageID == BootloaderWriteFlashMessageResponse.WRITEFLASH)
                {
                    var ack = new BootloaderWriteFlashMessageResponse(answer.data);

                    if (ack.result != 0)
                    {
                        progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_SEND_DATA_ERROR", "" + (page + 1));
                        return false;
                    }
                }
                else
                {
                    progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_SEND_DATA_ERROR_NO_ACK", "" + (page + 1));
                    return false;
                }


                progress.setFirmwareUpdateProgress(page + 1);
            }
            #endregion

            progress.setFirmwareUpdateAction("FIRMWAREUPDATE_ACTION_READY");

            return true;
        }
    }
}
