/*
 * The livery list for one collection. Each entry is a shorter livery record with identity, car,
 * team and key file fields, but without the asset or last-updated fields that LiveryCollection
 * has.
 */
using System.Collections.Generic;

namespace SELLAVEX.Acc.Core.Api.Models
{
    public class AccRacesLiveryList
    {
        public List<AccRacesLiveryList_Collection> liveries { get; set; }
    }

    public class AccRacesLiveryList_Collection
    {
        public string livery_guid { get; set; }
        public string collection_id { get; set; }
        public string livery_name { get; set; }
        public string car_name { get; set; }
        public string team_name { get; set; }
        public string key_file { get; set; }
        public string key_file_size { get; set; }
    }
}
