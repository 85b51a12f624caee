/*
 * Contract for reading an app's rating parameters and submitting user ratings; GetRatingParameter
 * and SubmitUserRating have HttpClientHandler overloads, the V2 calls do not, and
 * GetRatingParameterV2 adds version and language.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using PelreLin.DranoVel.Web.Models;

namespace PelreLin.DranoVel.Web.Interface
{
    interface IRating
    {
        Task<IEnumerable<RatingParam>> GetRatingParameter(int appId);
        Task<IEnumerable<RatingParam>> GetRatingParameterV2(int appId, string version, string language);
        Task<IEnumerable<RatingParam>> GetRatingParameter(int appId, HttpClientHandler httpClientHandler);
        Task<bool> SubmitUserRating(List<UserRating> ratings);
        Task<bool> SubmitUserRatingV2(List<UserRatingV2> ratings);
        Task<bool> SubmitUserRating(List<UserRating> ratings, HttpClientHandler httpClientHandler);
    }
}
