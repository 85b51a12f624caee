/*
 * Looks up the country of the machine's public address by asking a public IP-location web service
 * for a plain-text country name, and returns an empty string on any failure.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace PelreLin.DIAStudio.DIAStudio.Common
{
    /// <summary>
    /// 取得IP位置
    /// </summary>
    public static class IPAPI
    {
        /// <summary>
        ///  取得IP所在國家
        /// </summary>
        /// <returns>國家ex:United States</returns>
        public static string GetCountryName()
        {
            var countryName = string.Empty;
            // TLS 1.2 is OR-ed into the process-wide protocol set, so the HTTPS request can
            // negotiate it and protocols already enabled stay enabled.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
            try
            {
                HttpWebRequest hRequest = (HttpWebRequest)System.Net.WebRequest.Create("https://ipapi.co/country_name");
                HttpWebResponse hResponse = (HttpWebResponse)hRequest.GetResponse();

                if (hResponse.StatusCode == HttpStatusCode.OK)
                {
                    var reader = new StreamReader(hResponse.GetResponseStream(), Encoding.ASCII);
                    countryName = reader.ReadToEnd();
                    // A body containing "error" counts as a failed lookup, so callers get the same
                    // empty string as for a network failure.
                    if (countryName.Contains("error"))
                    {
                        countryName = string.Empty;
                    }
                }
            }
            catch (WebException)
            {
            }
            catch (Exception)
            {
            }

            return countryName;
        }
    }
}
