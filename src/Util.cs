/*
 * Three independent helpers: building an EMS code with a mod-11 check digit, finding the machine's
 * first usable IPv4 address, and validating a 13-digit national ID by its check digit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace RaldeZo
{
    public static class Util
    {
        public static string GenerateEMSCode(string postType,int companyCode, int serial)
        {
            // A companyCode above 99 or a serial above 999999 produces more than eight digits;
            // only the first eight are weighted, but all of them are printed. A negative value
            // puts '-' in the string, and Convert.ToInt32 then throws FormatException.
            List<int> lstSerial = (companyCode.ToString("D2") + serial.ToString("D6")).ToList().ConvertAll(c => Convert.ToInt32(c.ToString()));
            int codeCaculation;
            // Supplies one weight per digit: 8, 6, 4, 2, 3, 5, 9, 7.
            List<int> multipiler = 86423597.ToString("D8").ToList().ConvertAll(c => Convert.ToInt32(c.ToString()));

            int total = multipiler.Select((t, i) => t *lstSerial[i]).Sum() % 11;

            // Remainder 0 maps to 5, remainder 1 to 0, and any other remainder to 11 minus it, so
            // the check is always one digit. For example, companyCode 1 and serial 1 give digits
            // 0,1,0,0,0,0,0,1, a sum of 6 + 7 = 13, remainder 2 and check digit 9. The resulting
            // code is postType + "010000019TH".
            switch (total)
            {
                case 0:
                    codeCaculation = 5;
                    break;
                case 1:
                    codeCaculation = 0;
                    break;
                default:
                    codeCaculation = 11 - total;
                    break;
            }

            return string.Format(postType +"{0:D2}{1:D6}{2}TH", companyCode, serial, codeCaculation);
        }

        /// <summary>
        /// ipAddress is left unchanged when the method returns false. errorMsg stays empty when
        /// interfaces exist but none has an up, non-loopback, DNS-eligible IPv4 address.
        /// </summary>
        public static bool GetActiveIPAddress(ref string ipAddress, out string errorMsg)
        {
            errorMsg = string.Empty;
            //get network connection available or not.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                errorMsg = "ขออภัย ไม่สามารถดึงเน็ตเวิร์กการ์ดที่ใช้เชื่อมต่อได้ กรุณาติดต่อผู้ดูแลระบบ";
                return false;
            }

            //get interface network card.
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            if (networkInterfaces.Length == 0)
            {
                errorMsg = "ขออภัย ไม่สามารถดึงเน็ตเวิร์กการ์ดที่ใช้เชื่อมต่อได้ กรุณาติดต่อผู้ดูแลระบบ";
                return false;
            }

            //loop to get ip Address Information and return it.
            foreach (NetworkInterface ni in networkInterfaces)
            {
                if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback) //except loop back
                {
                    if (ni.OperationalStatus == OperationalStatus.Up)
                    {
                        var ips = ni.GetIPProperties().UnicastAddresses;
                        foreach (UnicastIPAddressInformation ip in ips)
                        {
                            // Only IPv4 addresses qualify, and the first match in interface
                            // enumeration order wins.
                            if (ip.IsDnsEligible && ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                byte[] addressBytes = ip.Address.GetAddressBytes();
                                ipAddress = addressBytes[0] + "." + addressBytes[1] + "." + addressBytes[2] + "." + addressBytes[3];
                                return true;
                            }
                        }

                    }

                }

            }

            return false;
        }

        /// <summary>
        /// Spaces and dashes are removed first, and a null input throws NullReferenceException. The
        /// first 12 digits are weighted 13 down to 2, and the last digit must equal (11 − sum mod
        /// 11) mod 10. For "1234567890121" the sum is 352 with remainder 0, so check digit 1
        /// matches.
        /// </summary>
        public static bool IsNationalIDValid(string nationalID)
        {
            Regex rgx = new Regex("^\\d{13}$");
            string trimedNationalID = nationalID.Replace(" ", string.Empty).Replace("-", string.Empty);
            if (rgx.IsMatch(trimedNationalID))
            {
                int sum = 0;
                for (int i = 0; i < trimedNationalID.Length - 1; i++)
                {
                    sum += int.Parse(trimedNationalID[i].ToString()) * (13 - i);
                }
                int checkDigit = (11 - (sum % 11)) % 10;
                return (Convert.ToInt32(trimedNationalID.Substring(trimedNationalID.Length - 1)) == checkDigit);
            }
            else return false;
        }
    }
}
