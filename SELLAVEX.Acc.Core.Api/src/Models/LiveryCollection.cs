/*
 * The record of one livery returned by the single-livery call. It holds identity, car and team
 * names, asset fields, a key file with its size, and a last-updated value. Every field is a string
 * named as its JSON key.
 */
namespace SELLAVEX.Acc.Core.Api.Models
{
    public class LiveryCollection
    {
        public string livery_guid { get; set; }
        public string collection_id { get; set; }
        public string livery_name { get; set; }
        public string car_name { get; set; }
        public string team_name { get; set; }
        public string car_json { get; set; }
        public string decals_png { get; set; }
        public string decals_json { get; set; }
        public string decals_dds { get; set; }
        public string sponsors_png { get; set; }
        public string sponsors_json { get; set; }
        public string sponsors_dds { get; set; }
        public string key_file { get; set; }
        public string key_file_size { get; set; }
        public string last_updated { get; set; }
    }
}
