using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SELLAVEX.Acc.Core.Api;

namespace SELLAVEX.ACC.LiverySync
{
	/// <summary>
	/// Start of LiverySync: reads the profile named by the first argument, runs the call that the
	/// second one picks and prints the reply parsed into the classes of AccDataMgr.cs.
	/// </summary>
	public static class Program
	{
		private const string Usage = "usage: LiverySync <profile.json> version | races | liveries <collection_id> | livery <collection_id> <livery_id> | pin <series> <pin>";

		public static async Task<int> Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine(Usage);
				return 1;
			}

			var profile = JsonConvert.DeserializeObject<SELLAVEX_Profile>(File.ReadAllText(args[0]));
			var api = new AccApi().Initialize(profile.sellavex_url);
			try
			{
				switch (args[1])
				{
					case "version": return Print(await api.GetVersion(), typeof(AppVersion));
					case "races": return Print(await api.GetRaces(), typeof(AccRaces));
					case "liveries" when args.Length > 2: return Print(await api.GetCollection(args[2]), typeof(AccRacesLiveryList));
					case "livery" when args.Length > 3: return Print(await api.GetLivery(args[2], args[3]), typeof(LiveryCollection));
					case "pin" when args.Length > 3: return Print(await api.CheckPinCode(args[2], args[3]), typeof(LiveryPinCode));
					default:
						Console.WriteLine(Usage);
						return 1;
				}
			}
			catch (AccApiException e)
			{
				Console.WriteLine($"{e.Message} {e.InnerException?.Message}");
				return 1;
			}
		}

		/// <summary>
		/// Prints the reply parsed into the given LiverySync class, or its errors.
		/// </summary>
		private static int Print<T>(AccApiResponse<T> response, Type type)
		{
			if (response.HasErrors)
			{
				foreach (var error in response.Errors)
					Console.WriteLine($"{error.Code}: {error.Message}");
				Console.WriteLine(response.ErrorString);
				return 1;
			}

			Console.WriteLine(JsonConvert.SerializeObject(JsonConvert.DeserializeObject(response.ResponseContent, type), Formatting.Indented));
			return 0;
		}
	}
}
