/*
 * Reverses DALTATRO_EData's encryption, decrypting base64 strings and whole files with Rijndael in
 * CBC mode. It uses a 256-bit key derived by Rfc2898DeriveBytes from a password and salt, plus a
 * fixed IV, all taken from StringDecryptor. Strings and files share the key but use different IVs,
 * so each must be decrypted by the method matching how it was encrypted. DALTATROLicenseManager
 * and DALTATRO_EData call GetDALTATROUnhashCode to turn product keys and stored records back into
 * text.
 */
using AssemblyLoading;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace LicensingCore
{
    //Decryption/Unhashing Class
    public class DALTATRO_DData
    {
        /// <summary>
        /// The separator between fields of a decrypted product key; DALTATROLicenseManager splits
        /// on the same GetString(1) value.
        /// </summary>
        public static string UniqueSeperator => StringDecryptor.GetString(1);

        /// <summary>
        /// UnHash Input
        /// </summary>
        /// <param name="cipherTex"></param>
        /// <returns></returns>
        public static string GetDALTATROUnhashCode(string cipherTex)
        {
            // Input must be base64 text from DALTATRO_EData.GetDALTATROHashCode; text that is not
            // base64 throws a FormatException.
            return DecryptStringFromBytes_Rijndael(cipherTex);
        }

        /// <summary>
        /// File to Decryption
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputStrem"></param>
        public static void UnhashFile(string inputFile, ref MemoryStream outputStrem)
        {
            // On failure outputStrem is left as passed in, because the inner method swallows
            // exceptions and assigns only at its end.
            DecryptFileStringFromBytes_Rijndael(inputFile, ref outputStrem);
        }

        /// <summary>
        /// Decryption String
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string DecryptStringFromBytes_Rijndael(string input)
        {
            // Uses the same password and salt as the encryptors. IV 372 matches
            // EncryptStringToBytes_Rijndael, not the file methods.
            string DALTATRO_Pas = StringDecryptor.GetString(328);
            string DALTATRO_Salt = StringDecryptor.GetString(347);
            string DALTATRO_Vector = StringDecryptor.GetString(372);
            byte[] cipherText = Convert.FromBase64String(input);
            byte[] DALTATRO_enc;
            string reptxt;
            int bytesRead = 0;
            // Rfc2898DeriveBytes with its default iteration count; 32 bytes gives a 256-bit key.
            // The key is derived again on every call.
            DALTATRO_enc = new Rfc2898DeriveBytes(DALTATRO_Pas, Encoding.ASCII.GetBytes(DALTATRO_Salt)).GetBytes(32);
            // With PaddingMode.None nothing is stripped, so the decrypted bytes keep the
            // encryptor's zero padding and are as long as the ciphertext. The IV bytes must fit
            // the 16-byte block size or CreateDecryptor throws.
            ICryptoTransform transformer = new RijndaelManaged()
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.None
            }.CreateDecryptor(DALTATRO_enc, Encoding.ASCII.GetBytes(DALTATRO_Vector));

            using (MemoryStream memoryStream = new MemoryStream(cipherText))
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transformer, CryptoStreamMode.Read))
                {
                    // The buffer is sized to the ciphertext, since without padding removal the
                    // plaintext is never longer. Example: a 20-byte JSON text encrypts to 32 bytes
                    // (44 base64 characters) and decrypts to those 20 bytes plus 12 padding bytes.
                    byte[] DALTATRO_Enc = new byte[cipherText.Length];
                    bytesRead = cryptoStream.Read(DALTATRO_Enc, 0, DALTATRO_Enc.Length);
                    memoryStream.Close();
                    cryptoStream.Close();
                    reptxt = Encoding.UTF8.GetString(DALTATRO_Enc, 0, bytesRead);
                }
            }

            // Trailing characters from the set in GetString(407) are removed, so text that itself
            // ends in those characters does not round-trip intact.
            string result = reptxt.TrimEnd(StringDecryptor.GetString(407).ToCharArray());
            return result;
        }

        /// <summary>
        ///File Decryption
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputStrem"></param>
        private static void DecryptFileStringFromBytes_Rijndael(string inputFile, ref MemoryStream outputStrem)
        {
            // Any exception, including a missing file, is swallowed and leaves outputStrem
            // unchanged.
            try
            {
                var DALTATRO_Pas = StringDecryptor.GetString(328);
                var DALTATRO_Salt = StringDecryptor.GetString(347);
                // IV 410 pairs with EncryptMemoryByteToFile_Rijndael. Under CBC, a file decrypted
                // with a different IV comes out wrong in its first block.
                var DALTATRO_Vector = StringDecryptor.GetString(410);

                // FileShare.ReadWrite lets the file be read while other handles have it open for
                // writing.
                FileStream fsInput = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                byte[] DALTATRO_Enc = new Rfc2898DeriveBytes(DALTATRO_Pas, Encoding.ASCII.GetBytes(DALTATRO_Salt)).GetBytes(32);
                ICryptoTransform transformer = new RijndaelManaged()
                {
                    Mode = CipherMode.CBC,
                    Padding = PaddingMode.None
                }.CreateDecryptor(DALTATRO_Enc, Encoding.ASCII.GetBytes(DALTATRO_Vector));

                // The whole file is copied into memory in 16 KB chunks before decryption, so
                // memory use grows with file size.
                byte[] data = new byte[16384];//buffer
                MemoryStream EncStream = new MemoryStream();

                int bytesread;
                while ((bytesread = fsInput.Read(data, 0, data.Length)) > 0)
                {
                    EncStream.Write(data, 0, bytesread);
                }

                MemoryStream memoryStream = new MemoryStream(EncStream.ToArray());
                CryptoStream cryptoStream = new CryptoStream(memoryStream, transformer, CryptoStreamMode.Read); //InPut Stream
                // The output buffer equals the encrypted length. Zero padding from encryption
                // stays in the output, since no trimming is done here.
                byte[] DALTATRO_Outp = new byte[EncStream.ToArray().Length];
                int bytesRead = cryptoStream.Read(DALTATRO_Outp, 0, DALTATRO_Outp.Length);

                memoryStream.Close();
                memoryStream.Flush();
                memoryStream.Dispose();

                cryptoStream.FlushFinalBlock();
                cryptoStream.Close();

                EncStream.Close();
                EncStream.Flush();
                EncStream.Dispose();

                fsInput.Close();

                // Replaces the caller's stream reference with a new stream over the decrypted
                // bytes, positioned at 0.
                outputStrem = new MemoryStream(DALTATRO_Outp);
            }
            catch (Exception)
            { }
        }
    }
}
