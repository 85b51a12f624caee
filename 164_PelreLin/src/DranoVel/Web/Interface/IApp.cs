/*
 * Contract for looking up an app's ID by name, recording app usage and sending heartbeats with
 * platform data as string pairs; each operation has an overload that adds an HttpClientHandler.
 */
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Models;
using System.Net.Http;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Web.Interface
{
    interface IApp
    {
        Task<string> GetAppId(string appName);
        Task<string> GetAppId(string appName, System.Net.Http.HttpClientHandler httpClientHandler);
        Task<bool> UpdateAppUsage(AppModel app);
        Task<bool> UpdateAppUsage(AppModel app,System.Net.Http.HttpClientHandler httpClientHandler);
        Task<bool> UpdateHeartbeat(AppModel appData, Dictionary<string, string> platformData);
        Task<bool> UpdateHeartbeat(AppModel appData, Dictionary<string, string> platformData, System.Net.Http.HttpClientHandler httpClientHandler);
    }
}
