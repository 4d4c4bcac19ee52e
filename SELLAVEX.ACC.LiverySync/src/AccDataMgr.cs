/*
 * Plain data classes with no behaviour, shaped so that Newtonsoft.Json can fill them from JSON
 * objects. No attributes rename any member, so each property name is the key it reads, and
 * Newtonsoft matches it case-insensitively by default.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SELLAVEX.ACC.LiverySync
{
	/// <summary>
	/// Used for Json Parsing AppVersion
	/// </summary>
	public class AppVersion
	{
		public string version { get; set; }
		public string download_path { get; set; }
		public string help_url { get; set; }
		public string discord_url { get; set; }
	}

	/// <summary>
	/// Used for Json Parsing Races
	/// </summary>
	public class AccRaces
	{
		/// <summary>
		/// Stays null when the JSON lacks this key, because Newtonsoft leaves unmatched properties
		/// at their default; an empty JSON array gives an empty array instead.
		/// </summary>
		public AccRaces_Collection[] Collection { get; set; }
	}

	public class AccRaces_Collection
	{
		public string collection_id { get; set; }
		public string collection_name { get; set; }
	}

	/// <summary>
	/// Used for Json Parsing LiveryList
	/// </summary>
	public class AccRacesLiveryList
	{
		/// <summary>
		/// As with the races collection, a missing key leaves this null rather than empty, so
		/// callers should check before iterating.
		/// </summary>
		public List<AccRacesLiveryList_Collection> liveries { get; set; }
	}

	public class AccRacesLiveryList_Collection
	{
		public string livery_guid { get; set; }
		public string user_guid { get; set; }
		public string livery_name { get; set; }
		public string car_name { get; set; }
		public string team_name { get; set; }
		public string key_file { get; set; }
		/// <summary>
		/// The size is held as a string, so callers must parse it before comparing or doing
		/// arithmetic.
		/// </summary>
		public string key_file_size { get; set; }
	}

	/// <summary>
	/// Used for Json Parsing LiverySaver
	/// </summary>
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
	}

	public class SELLAVEX_Profile
	{
		public string sellavex_url { get; set; }
		public string acc_dir { get; set; }
	}

	public class LiveryPinCode
	{
		public string livery_name { get; set; }
		public string livery_pin { get; set; }
	}
}
