/*
 * A list of collections, each with an id and a name.
 */
namespace SELLAVEX.Acc.Core.Api.Models
{
    public class AccRaces
    {
        public AccRaces_Collection[] Collection { get; set; }
    }

    public class AccRaces_Collection
    {
        public string collection_id { get; set; }
        public string collection_name { get; set; }
    }
}
