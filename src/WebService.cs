/*
 * Looks up one value for a serial by posting it as JSON to a remote info endpoint and reading back
 * a flat string-to-string JSON reply. Query builds the URL and body, MakePostRequest sends them as
 * a UTF-8 JSON POST, and DeserializeResponse turns the reply into a dictionary from which the
 * requested key is taken.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Net;
using Newtonsoft.Json;

namespace MelmeRia
{
    public class WebService
    {
        /// <summary>
        /// The environment variable, when set, replaces the default host; ApiInfoUrl is built from
        /// it once at type initialization, so later changes to the variable have no effect.
        /// </summary>
        private static readonly string BaseUrl =
            Environment.GetEnvironmentVariable("MELMERIA_BASE_URL") ??
            "https://partners.vendor-service.example";
        private static readonly string ApiInfoUrl = BaseUrl + "/API/Info";
        
        private static readonly string OnlineCheckSerialsUrl =
            "/GetSerialInfo";
        
        private static string MakePostRequest(
            string url,
            Dictionary<string, string> postParams)
        {
            string postData = JsonConvert.SerializeObject(postParams);

            using(WebClient webClient = new WebClient())
            {
                webClient.Headers[HttpRequestHeader.ContentType] = "application/json";
                byte[] uploadResult = webClient.UploadData(
                    url,
                    "POST",
                    Encoding.UTF8.GetBytes(postData));
                return Encoding.UTF8.GetString(uploadResult);
            }
        }

        public static Dictionary<string, string> DeserializeResponse(
            string responseStr)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(
                responseStr);
        }

        public static string Query(
            string serial,
            string info)
        {
            string url = ApiInfoUrl + OnlineCheckSerialsUrl;
            var postParams =
                new Dictionary<string, string>()
                {
                    { "Serials", serial }
                };

            try
            {
                string result = MakePostRequest(url, postParams);

                if (!String.IsNullOrWhiteSpace(result))
                {
                    var json = DeserializeResponse(result);

                    // If the key is absent, the whole raw reply is returned instead of a single
                    // field value.
                    if (json.ContainsKey(info))
                    {
                        return json[info];
                    }
                    return result;
                }
            }
            catch(System.Exception ex)
            {
                Debug.WriteLine("Exception Message: " + ex.Message);
            } // catch

            // Reached on an empty or whitespace reply, or on any exception, including a reply that
            // cannot be read as a string dictionary.
            return "-1";
        }
        // Query
    } // WebService
} // MelmeRia
