/*
 * Creates and checks an AES-encrypted license file at Application.dataPath plus a fixed relative
 * path. Create appends a fixed marker to the given text, encrypts it and writes the raw cipher
 * bytes. Validate reads those bytes back, decrypts them and checks the text for this machine's
 * name, the marker, and an edition tag that matches the running edition; it returns false with a
 * message at the first check that fails. On success it stores the text before the first hyphen as
 * the invoice ID.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace WorldCreatorEngine.Security
{
    public static class SerialValidator
    {
        public static string MagicSentence = "WC_561ef5eab3baa_V4";
        public static string PathToLicenseFile = "/WorldCreator/License/LicenseFileV4.txt";
        
        public static bool LicenseFileExists()
        {
            if (!File.Exists(Application.dataPath + PathToLicenseFile))
                return false;
            
            return true;
        }

        public static void DeleteInvalidLicenseFile()
        {
            if (LicenseFileExists())
                File.Delete(Application.dataPath + PathToLicenseFile);
        }

        public static void Create(string someString)
        {
            if (LicenseFileExists())
                DeleteInvalidLicenseFile();

            // The byte overload is used, so the file holds raw cipher bytes rather than Base64,
            // which matches the byte Decrypt call in Validate.
            var encryptedLicenseString = AES.Encrypt(Encoding.UTF8.GetBytes(someString + MagicSentence)); //MachineName + Badge + MagicSentence

            FileStream file = new FileStream(Application.dataPath + PathToLicenseFile, FileMode.Create);
            file.Flush();
            file.Write(encryptedLicenseString, 0, encryptedLicenseString.Length);
            file.Close();
        }

        public static bool Validate(out string message)
        {
            if (!LicenseFileExists())
            {
                message = "No License File Found";
                return false;
            }

            FileStream fileStream = new FileStream(Application.dataPath + PathToLicenseFile, FileMode.Open);
            byte[] data = new byte[fileStream.Length];
            var length = (int) fileStream.Length;
            var offset = 0;
            // Read can return fewer bytes than requested, so the loop continues until the whole
            // length has arrived or the stream ends early.
            while (length > 0)
            {
                var bytesRead = fileStream.Read(data, offset, length);
                if (bytesRead == 0)
                    break;

                offset += bytesRead;
                length -= bytesRead;
            }

            fileStream.Close();
            fileStream.Dispose();

            try
            {
                var licenseString = Encoding.UTF8.GetString(AES.Decrypt(data));

                // The checks run in this order and the first one that fails sets the message. A
                // license made for another machine reports the machine error even if other parts
                // are also wrong. Contains is an ordinal, case-sensitive match anywhere in the
                // text.
                if (!licenseString.Contains(Environment.MachineName))
                {
                    message = "License File corrupt [MachineName] is not correct!";
                    return false;
                }
                else if (!licenseString.Contains(MagicSentence))
                {
                    message = "Application verification failure. Please purchase a license by emailing support@vendor.example";
                    return false;
                }
                else if (licenseString.Contains("-BADGE_PRO") && !WorldCreator.IsProfessionalVersion)
                {
                    message = "This license belongs to WorldCreator Professional Edition, please import the WorldCreator provided unity package file for the corresponding license! Contact us at support@vendor.example";
                    return false;
                }
                else if (licenseString.Contains("-BADGE_FREE") && WorldCreator.IsProfessionalVersion)
                {
                    message = "This license belongs to WorldCreator Free Edition, please import the WorldCreator provided unity package file for the corresponding license! Contact us at support@vendor.example";
                    return false;
                }
                else
                {
                    //valid, get the invoice ID!
                    WorldCreator.InvoiceID = licenseString.Split('-')[0].Trim();
                }
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                message = "License File corrupt [MachineName] is not correct!";
                return false;
            }

            message = "License OK";
            return true;
        }
    }
}
