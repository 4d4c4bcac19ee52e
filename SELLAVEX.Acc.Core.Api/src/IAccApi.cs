/*
 * The contract for the API client: call Initialize with the base URL first, then any of the
 * asynchronous calls, each of which returns its model or errors.
 */
using System.Threading.Tasks;
using SELLAVEX.Acc.Core.Api.Models;

namespace SELLAVEX.Acc.Core.Api
{
    public interface IAccApi
    {
        IAccApi Initialize(string url);
        Task<AccApiResponse<AccRaces>> GetRaces();
        Task<AccApiResponse<AppVersion>> GetVersion();
        Task<AccApiResponse<AccRacesLiveryList>> GetCollection(string CollectionID);
        Task<AccApiResponse<LiveryCollection>> GetLivery(string CollectionID, string LiveryID);
        Task<AccApiResponse<LiveryPinCode>> CheckPinCode(string Series, string PinCode);
    }
}
