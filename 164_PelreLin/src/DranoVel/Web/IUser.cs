/*
 * Contract for reading a user's details, subscriptions, bouquets and release notes, each with an
 * overload taking an HttpClientHandler, plus a synchronous read of the server's UTC time.
 */
using PelreLin.DranoVel.Web.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Web
{
    interface IUser
    {
        Task<User> ReadUserDetail(String userId);
        Task<User> ReadUserDetail(string userId, System.Net.Http.HttpClientHandler httpClientHandler);
        Task<List<Subscription>> ReadSubscriptions(Guid UserId, int Type, int Lcid);
        Task<List<Subscription>> ReadSubscriptions(Guid UserId, int Type, int Lcid, System.Net.Http.HttpClientHandler httpClientHandler);
        Task<List<BouquetModel>> ReadBouquets(int BouquetId);
        Task<List<BouquetModel>> ReadBouquets(int BouquetId, System.Net.Http.HttpClientHandler httpClientHandler);

        Task<List<BouquetModel>> GetReleaseNotes();

        Task<List<BouquetModel>> GetReleaseNotes(System.Net.Http.HttpClientHandler httpClientHandler);

        /// <summary>
        /// The only member that is neither asynchronous nor given a handler overload.
        /// </summary>
        DateTime GetServerUTC();
    }
}
