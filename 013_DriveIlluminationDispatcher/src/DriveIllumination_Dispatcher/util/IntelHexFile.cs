/*
 * Parses an Intel HEX text file into one contiguous byte buffer. read checks each record's
 * checksum and appends data records in address order. It fills forward gaps with 0xFF and rejects
 * records that go backwards. getBuffer then returns the collected bytes, where index 0 corresponds
 * to the first data record's address.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DriveIllumination_Dispatcher.util
{
    class IntelHexFile
    {
        /// <summary>
        /// State builds up across read calls on the same instance, and adressStart is fixed by the
        /// first data record seen.
        /// </summary>
        private List<byte> hexData = new List<byte>();
        private bool adressStartFound = false;
        private int adressStart = 0;

        /// <summary>
        /// Returns true once a record of type 01 has been seen. Record types other than 00 and 01
        /// are skipped.
        /// </summary>
        public bool read(string file)
        {
            bool encrypted = false;
            using (StreamReader reader = new StreamReader(file))
            {
                string line = reader.ReadLine();
                while (line != null)
                {
                    if (line.StartsWith(":"))
                    {
                        string tmp = line.Substring(1);

                        // check crc
                        byte crc_is = Convert.ToByte(tmp.Substring(tmp.Length - 2, 2), 16);
                        int i = 0;
                        // The loop stops at tmp.Length / 2 - 1, so it sums every byte pair except
                        // the trailing checksum.
                        for (int position = 0; position < tmp.Length / 2 - 1; position++)
                        {
                            byte value = Convert.ToByte(tmp.Substring(position * 2, 2), 16);
                            i += value;
                        }
                        // Two's complement of the low byte of the sum. A low byte of 0x34 gives
                        // 0xCB + 1 = 0xCC, and 0x00 gives 0x100, which the byte cast turns into
                        // 0x00.
                        byte crc_should = (byte)((i & 0xFF ^ 0xFF) + 1);
                        if (crc_should != crc_is)
                            throw new Exception("Error parsing intel hex - crc check failed");
                    }

                    // 11 characters is the shortest possible record: colon, count, 4-digit
                    // address, type and checksum.
                    if (line.Length >= 7 + 2 + 2 && line.StartsWith(":"))
                    {
                        string count = line.Substring(1, 2);
                        string adress = line.Substring(1 + 2, 4);
                        string type = line.Substring(1 + 2 + 4, 2);
                        // 00 = data record
                        if (type == "00")
                        {
                            // adress und data einlesen
                            int _adress = Convert.ToInt32(adress, 16);
                            int _count = Convert.ToByte(count, 16);
                            string data = line.Substring(1 + 8, _count * 2);
                            byte[] _data = new byte[_count];
                            for (int position = 0; position < _count; position++)
                            {
                                _data[position] = Convert.ToByte(data.Substring(position * 2, 2), 16);
                            }

                            if (!adressStartFound)
                            {
                                adressStartFound = true;
                                adressStart = _adress;
                            }

                            // Example: with start 0x0000 and 16 bytes stored, 0x0010 is expected
                            // next. A record at 0x0020 first gets 16 bytes of 0xFF, while one at
                            // 0x0008 throws.
                            if (_adress != adressStart + this.hexData.Count)
                            {
                                if (_adress < adressStart + this.hexData.Count)
                                    throw new Exception("Error parsing intel hex - adress positioning problem");
                                byte[] fillupData = new byte[_adress - (this.hexData.Count + adressStart)];
                                for (int i = 0; i < fillupData.Length; i++)
                                    fillupData[i] = 0xFF;
                                this.hexData.AddRange(fillupData);
                            }

                            this.hexData.AddRange(_data);
                        }
                        else if (type == "01")
                        {
                            // eof - ending                            
                            encrypted = true;
                        }
                    }

                    line = reader.ReadLine();
                }
                reader.Close();
            }

            return encrypted;
        }

        public byte[] getBuffer()
        {
            return this.hexData.ToArray();
        }
    }
}
