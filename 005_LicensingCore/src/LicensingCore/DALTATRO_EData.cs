/*
 * Produces and activates machine-bound licenses and supplies the encryption, machine code and
 * clock the rest of the licensing code relies on. GetDALTATROHashCode encrypts text with Rijndael
 * CBC under a fixed derived key and IV, so equal input gives equal output, and DALTATRO_DData
 * reverses it. GenerateLicenseKey builds a JSON LicenseModelData bound to a machine code taken
 * from a WMI query, then encrypts it. ProcessActivation decrypts such a key, checks the machine
 * and a 48-hour window, then stores the activated record in two registry keys that
 * DALTATROLicenseManager reads later. GetDateTime uses NTP time when a connectivity probe succeeds
 * and the local UTC clock otherwise.
 */
using AssemblyLoading;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace LicensingCore
{
    //Encryption
    public class DALTATRO_EData
    {
        /// <summary>
        /// Public copy of the prefix from GetString(10), used in LicenseName and in the first
        /// registry value name.
        /// </summary>
        public static string LicenseSeed => StringDecryptor.GetString(10);

        /// <summary>
        /// Hashing Input
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        public static string GetDALTATROHashCode(string plainText)
        {
            // This is reversible encryption despite the name: DALTATRO_DData.GetDALTATROUnhashCode
            // recovers the text.
            return EncryptStringToBytes_Rijndael(plainText);
        }

        /// <summary>
        /// Return the Machine Code
        /// </summary>
        /// <returns></returns>
        public static string GetDALTATROMachineCode()
        {
            // Base64 of the length-prefixed hardware string and fixed salt. It is stored as
            // MacAddress and later recomputed by ValidateMacAddress.
            return BuildMachineCode();
        }

        /// <summary>
        /// Get Assembly info.
        /// </summary>
        /// <returns></returns>
        private static string getSecretKey()
        {
           // Returns the simple assembly name, as in DALTATROLicenseManager; registry value names
           // depend on it.
           return Assembly.GetExecutingAssembly().FullName.Split(',')[0];
        }

        /// <summary>
        /// File Hashing
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="outputFile"></param>
        public static void HashFile(MemoryStream inputStream, string outputFile)
        {
           // Overwrites outputFile. Errors are swallowed, so the caller receives none.
           EncryptMemoryByteToFile_Rijndael(inputStream, outputFile);
        }

        /// <summary>
        /// Process License Activation Key
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static DALTATROLicenseManager.ValidationStatus ProcessActivation(string licenseKey)
        {
            // Returns Success when the record was stored, LicenseExpired outside the 48-hour
            // window, and Invalid when the machine code differs. Decryption and JSON errors
            // propagate to the caller.
            return GetActivationStatus(licenseKey);
        }

        /// <summary>
        /// Generate License Key.
        /// </summary>
        /// <param name="machineCode"></param>
        /// <param name="totalDays"></param>
        /// <param name="productName"></param>
        /// <param name="ProductAssembly"></param>
        /// <returns></returns>
        public static string GenerateLicenseKey(string machineCode, int totalDays, string productName, string ProductAssembly)
        {
            // A ProductAssembly equal to the encrypted form of GetString(447) is replaced with
            // this assembly's name. Because encryption is deterministic, a plain string comparison
            // suffices.
            if (ProductAssembly == GetDALTATROHashCode(StringDecryptor.GetString(447)))
            {
               ProductAssembly = getSecretKey();
            }
            // totalDays is stored as a string and turned into an expiry only at activation.
            return GenerateLicenseString(machineCode, totalDays, productName, ProductAssembly);
        }

        /// <summary>
        /// Encryption
        /// </summary>
        /// <param name="plainText"></param>
        /// <returns></returns>
        private static string EncryptStringToBytes_Rijndael(string plainText)
        {
            var DALTATRO_Pas = StringDecryptor.GetString(328);
            var DALTATRO_Salt = StringDecryptor.GetString(347);
            // The IV from GetString(372) is shared with the string decryptor; the file methods use
            // a different one.
            var DALTATRO_Vector = StringDecryptor.GetString(372);

            byte[] DALTATRO_Array = Encoding.UTF8.GetBytes(plainText);
            // Uses the same password, salt and 32-byte key as the decryptors. Changing any of them
            // makes all stored records and issued keys unreadable.
            byte[] DALTATRO_Enc = new Rfc2898DeriveBytes(DALTATRO_Pas, Encoding.ASCII.GetBytes(DALTATRO_Salt)).GetBytes(32);
            // PaddingMode.Zeros fills the last block with zero bytes, so a 20-byte input gives 32
            // bytes of ciphertext. Input that already fills whole blocks gets no extra block.
            ICryptoTransform transformer = new RijndaelManaged()
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.Zeros
            }.CreateEncryptor(DALTATRO_Enc, Encoding.ASCII.GetBytes(DALTATRO_Vector));

            byte[] result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transformer, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(DALTATRO_Array, 0, DALTATRO_Array.Length);
                    cryptoStream.FlushFinalBlock();
                    // The buffer is read after FlushFinalBlock so the last padded block is
                    // included.
                    result = memoryStream.ToArray();
                    cryptoStream.Close();
                }
                memoryStream.Close();
            }
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// File Encryption
        /// </summary>
        /// <param name="inputStream"></param>
        /// <param name="outputDALTATROFile"></param>
        private static void EncryptMemoryByteToFile_Rijndael(MemoryStream inputStream, string outputDALTATROFile)
        {
            // Failures are swallowed, so the caller receives no error.
            try
            {
                var DALTATRO_Pas = StringDecryptor.GetString(328);
                var DALTATRO_Salt = StringDecryptor.GetString(347);
                // The file IV from GetString(410) matches DecryptFileStringFromBytes_Rijndael.
                var DALTATRO_Vector = StringDecryptor.GetString(410);
                string sOutputFile = outputDALTATROFile;
                byte[] DALTATRO_Enc = new Rfc2898DeriveBytes(DALTATRO_Pas, Encoding.ASCII.GetBytes(DALTATRO_Salt)).GetBytes(32);
                ICryptoTransform transformer = new RijndaelManaged()
                {
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.Zeros
                }.CreateEncryptor(DALTATRO_Enc, Encoding.ASCII.GetBytes(DALTATRO_Vector));

                byte[] DALTATRO_Input = inputStream.ToArray();
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transformer, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(DALTATRO_Input, 0, DALTATRO_Input.Length);
                        cryptoStream.FlushFinalBlock();
                        // Rewinds the encrypted buffer so CopyTo writes it from the start.
                        var bytesPosition = memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                        // FileMode.Create replaces any existing file.
                        using (FileStream fsOutput = new FileStream(sOutputFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                        {
                            memoryStream.CopyTo(fsOutput);
                            fsOutput.Flush();
                        }
                        memoryStream.Close();
                        memoryStream.Flush();
                        memoryStream.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Process License Processing
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        private static DALTATROLicenseManager.ValidationStatus GetActivationStatus(string licenseKey)
        {
            // The time is taken once, so every date written below shares one timestamp.
            DateTime localDate = DALTATRO_EData.GetDateTime();
            // Decryption or JSON failures throw here; LicenseAccess, the caller in this code, maps
            // them to Invalid.
            LicenseModelData licenseData = JsonConvert.DeserializeObject<LicenseModelData>(DALTATRO_DData.GetDALTATROUnhashCode(licenseKey));

            // The key must carry this computer's machine code; a key made on another machine
            // yields Invalid.
            if (ValidateMacAddress(licenseData.MacAddress))
            {
                // Activation window: now must be after GeneratedDateTime and at most 48 hours
                // after it. Example: a key generated at 10:00 activates up to 10:00 two days
                // later. At 10:01 that day, or at exactly the generation instant, the result is
                // LicenseExpired.
                DateTime licensedDate = (licenseData.GeneratedDateTime).AddHours(48d);
                int compareD = localDate.CompareTo(licensedDate);
                int compareL = localDate.CompareTo(licenseData.GeneratedDateTime);

                if (compareD == (-1) || compareD == 0)
                {
                    if (compareL == (1))
                    {
                        licenseData.ActivatedDate = (localDate).ToString(StringDecryptor.GetString(484));
                        // TotalDays is parsed as a number, so '7' gives an expiry seven days after
                        // activation; a non-numeric value throws.
                        DateTime expiryDate = localDate.AddDays(Convert.ToDouble(licenseData.TotalDays));
                        licenseData.ExpiryDateTime = expiryDate;
                        licenseData.ExpiryDate = (expiryDate).ToString(StringDecryptor.GetString(484));
                        licenseData.LastAccessDate = localDate;

                        // The same encrypted record goes into both registry keys; later passing
                        // checks update only the second.
                        string encrytedString = GetDALTATROHashCode(JsonConvert.SerializeObject(licenseData));

                        string keyA = GetDALTATROHashCode(StringDecryptor.GetString(10) + licenseData.ProductName + getSecretKey());
                        string keyB = GetDALTATROHashCode(StringDecryptor.GetString(31) + licenseData.ProductName + getSecretKey());

                        // CreateSubKey opens the key, or creates it when missing, so activation
                        // works on a first run.
                        RegistryKey registryKey1 = Registry.CurrentUser.CreateSubKey(StringDecryptor.GetString(64), true);
                        registryKey1.SetValue(keyA, encrytedString);
                        registryKey1.Close();

                        RegistryKey registryKey2 = Registry.CurrentUser.CreateSubKey(StringDecryptor.GetString(196), true);
                        registryKey2.SetValue(keyB, encrytedString);
                        registryKey2.Close();

                        return DALTATROLicenseManager.ValidationStatus.Success;
                    }
                }

                return DALTATROLicenseManager.ValidationStatus.LicenseExpired;
            }
            return DALTATROLicenseManager.ValidationStatus.Invalid;
        }
        /// <summary>
        /// Generate New License Key
        /// </summary>
        /// <param name="macAddresss"></param>
        /// <param name="dt"></param>
        /// <param name="productName"></param>
        /// <param name="DALTATROProductAssembly"></param>
        /// <returns></returns>
        private static string GenerateLicenseString(string macAddresss, int dt, string productName, string DALTATROProductAssembly)
        {
            // GeneratedDateTime starts the 48-hour activation window checked in
            // GetActivationStatus.
            DateTime currentDate = DALTATRO_EData.GetDateTime();
            LicenseModelData licenseModel = new LicenseModelData()
            {
                MacAddress = macAddresss,
                LicenseName = (StringDecryptor.GetString(10) + productName + DALTATROProductAssembly),
                GeneratedDateTime = currentDate,
                GeneratedDate = currentDate.ToString(StringDecryptor.GetString(484)),
                TotalDays = dt.ToString(),
                ProductName = productName
            };

            var jsonserial = JsonConvert.SerializeObject(licenseModel);
            return GetDALTATROHashCode(jsonserial);
        }

        /// <summary>
        /// Build the machine code from hardware info.
        /// </summary>
        /// <returns></returns>
        private static string BuildMachineCode()
        {
            // Layout example: a 10-byte hardware string and a 4-byte salt give 16 bytes before
            // base64: [10, ten bytes, 4, four bytes].
            return Convert.ToBase64String(JoinBytes(GetHardwareInfo(), GetMachineSalt()));
        }

        /// <summary>
        /// Read hardware info of the first matching device.
        /// </summary>
        /// <returns></returns>
        private static byte[] GetHardwareInfo()
        {
            string hardwareInfo = string.Empty;
            // The query text and property names come from StringDecryptor, and only the first
            // result is read.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(StringDecryptor.GetString(521));
            foreach (ManagementObject managementObject in searcher.Get())
            {
                string first = managementObject[StringDecryptor.GetString(580)].ToString();
                string second = managementObject[StringDecryptor.GetString(591)].ToString();
                // The two properties are joined with the string from GetString(618).
                hardwareInfo = first + StringDecryptor.GetString(618) + second;
                break;
            }
            // With no query result the hardware string is empty, so the machine code is a zero
            // length byte followed by the salt.
            return Encoding.UTF8.GetBytes(hardwareInfo);
        }

        /// <summary>
        /// Validation to check machine dependency.
        /// </summary>
        /// <param name="macAddress"></param>
        /// <returns></returns>
        public static bool ValidateMacAddress(string macAddress)
        {
            // Recomputes the machine code as BuildMachineCode does and compares it to the stored
            // value with ordinal string equality.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(StringDecryptor.GetString(521));
            foreach (ManagementObject managementObject in searcher.Get())
            {
                string first = managementObject[StringDecryptor.GetString(580)].ToString();
                string second = managementObject[StringDecryptor.GetString(591)].ToString();
                string hardwareInfo = first + StringDecryptor.GetString(618) + second;
                string machineCode = Convert.ToBase64String(JoinBytes(Encoding.UTF8.GetBytes(hardwareInfo), GetMachineSalt()));
                // Only the first result is compared, since the loop returns on its first pass.
                return macAddress.Equals(machineCode);
            }
            // With no query result this returns false, so no license validates on such a machine,
            // even one generated there.
            return false;
        }

        private static byte[] GetMachineSalt()
        {
            // A fixed salt, the same on every machine, appended after the hardware bytes.
            return Encoding.UTF8.GetBytes(StringDecryptor.GetString(621));
        }

        /// <summary>
        /// Join two byte arrays, each prefixed with its length.
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        private static byte[] JoinBytes(byte[] first, byte[] second)
        {
            // Two extra bytes hold the lengths. Example: first = {a,b,c} and second = {d,e} give
            // {3,a,b,c,2,d,e}.
            byte[] result = new byte[first.Length + second.Length + 2];
            // Lengths are cast to byte, so a length of 300 is stored as 44; the copied data itself
            // is not cut.
            result[0] = (byte)first.Length;
            first.CopyTo(result, 1);
            result[first.Length + 1] = (byte)second.Length;
            second.CopyTo(result, first.Length + 2);
            return result;
        }

        #region TimeSynch

        /// <summary>
        /// Get Online Time form NTP Server
        /// </summary>
        /// <returns></returns>
        public static DateTime GetDateTime()
        {
            // Stays MinValue if the connectivity probe succeeds but the NTP query throws.
            DateTime dateTime = DateTime.MinValue;
            if (CheckForInternetConnection())
            {
                try
                {
                    // NtpTimeClient returns local time with an unspecified kind. ToUniversalTime
                    // treats that as local and converts it back to UTC.
                    dateTime = NtpTimeClient.GetNetworkTime().ToUniversalTime();

                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Offline, the local system clock in UTC is used.
                dateTime = DateTime.UtcNow;
            }
            return dateTime;
        }

        /// <summary>
        /// Check for Internet connection
        /// </summary>
        /// <returns></returns>
        private static bool CheckForInternetConnection()
        {
            try
            {
                // Any response that opens counts as connected; the stream is disposed at once
                // without being read.
                using (var client = new WebClient())
                using (var stream = client.OpenRead(StringDecryptor.GetString(632)))
                {
                    return true;
                }
            }
            catch
            {
                // Any exception, such as a DNS or HTTP failure, counts as offline.
                return false;
            }
        }

        private sealed class NtpTimeClient
        {
            /// <summary>
            /// Get Netwotk Time
            /// </summary>
            /// <returns></returns>
            public static DateTime GetNetworkTime()
            {
                // The server host name comes from GetString(2342).
                return GetNetworkTime(StringDecryptor.GetString(2342));
            }

            /// <summary>
            /// Get Netwotk Time
            /// </summary>
            /// <param name="ntpServer"></param>
            /// <returns></returns>
            private static DateTime GetNetworkTime(string ntpServer)
            {
                // Dns.GetHostEntry throws for an unknown host. That exception, like the one below,
                // reaches the catch in GetDateTime.
                IPAddress[] ipAddrs = Dns.GetHostEntry(ntpServer).AddressList;

                if (ipAddrs == null || ipAddrs.Length == 0)
                {
                    throw new ArgumentException(StringDecryptor.GetString(2375) + ntpServer + StringDecryptor.GetString(2446), StringDecryptor.GetString(2451));
                }

                // Port 123 is the standard NTP port, and only the first resolved address is tried.
                return GetNetworkTime(new IPEndPoint(ipAddrs[0], 123));
            }

            /// <summary>
            /// Get Netwotk Time
            /// </summary>
            /// <param name="ntpEP"></param>
            /// <returns></returns>
            private static DateTime GetNetworkTime(IPEndPoint ntpEP)
            {
                Socket my_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Connect on a UDP socket only fixes the default peer for Send and Receive; no
                // packet is sent yet.
                my_Socket.Connect(ntpEP);

                byte[] DefaultNTPPort = new byte[48];
                // 0x1B sets leap indicator 0, version 3 and mode 3 (client) in the NTP header. The
                // rest of the 48-byte request stays zero.
                DefaultNTPPort[0] = 27;

                for (int i = 1; i < 48; i++)
                {
                    DefaultNTPPort[i] = 0;
                }
                int send = my_Socket.Send(DefaultNTPPort);
                // The reply is read into the same buffer, overwriting the request.
                int receive = my_Socket.Receive(DefaultNTPPort);

                // Offset to get to the block of integers from the response
                byte num = 40;

                // Reply bytes 40 to 47 are the transmit timestamp: 4 big-endian bytes of seconds
                // since 1900, then 4 bytes of binary fraction.
                ulong intpart = 0;
                ulong fractpart = 0;

                for (int i = 0; i <= 3; i++)
                {
                    intpart = (256 * intpart) + DefaultNTPPort[num + i];
                }

                for (int i = 4; i <= 7; i++)
                {
                    fractpart = (256 * fractpart) + DefaultNTPPort[num + i];
                }

                // The fraction is scaled by 1000/2^32, so a fraction of 0x80000000 adds 500 ms.
                var milliseconds = (intpart * 1000) + ((fractpart * 1000) / 0x100000000L);
                my_Socket.Close();
                var timeSpan = TimeSpan.FromTicks((long)milliseconds * TimeSpan.TicksPerMillisecond);
                // NTP counts from 1900-01-01 UTC, so adding the span gives the UTC time, held in a
                // DateTime of unspecified kind.
                var dateTime = new DateTime(1900, 1, 1);
                dateTime += timeSpan;
                // The local UTC offset is added, so the returned value is local time; GetDateTime
                // turns it back into UTC with ToUniversalTime.
                var offsetAmount = TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
                var networkDateTime = (dateTime + offsetAmount);

                return networkDateTime;
            }
        }
#endregion TimeSynch
    }
}
