/*
 * The version reply, holding a version string and a download path.
 */
namespace SELLAVEX.Acc.Core.Api.Models
{
    public class AppVersion
    {
        public string version { get; set; }
        public string download_path { get; set; }
    }
}
