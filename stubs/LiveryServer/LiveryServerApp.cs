// Stand-in for the livery web server that AccApi calls: it answers the livery API's routes from a
// JSON data file (by default sample.json beside it), so the client and LiverySync run without it.
using System.Text.Json.Nodes;

namespace LiveryServer
{
    public static class LiveryServerApp
    {
        private static readonly string[] ListFields = { "livery_guid", "user_guid", "collection_id", "livery_name", "car_name", "team_name", "key_file", "key_file_size" };
        private static readonly string[] DetailFields = { "livery_guid", "collection_id", "livery_name", "car_name", "team_name", "car_json", "decals_png", "decals_json", "decals_dds", "sponsors_png", "sponsors_json", "sponsors_dds", "key_file", "key_file_size", "last_updated" };

        public static string SamplePath => Path.Combine(AppContext.BaseDirectory, "sample.json");

        /// <summary>
        /// Arguments: the URL to listen on (default http://localhost:5080) and the data file (default the sample).
        /// </summary>
        public static void Main(string[] args) =>
            Create(args.Length > 0 ? args[0] : "http://localhost:5080", args.Length > 1 ? args[1] : SamplePath).Run();

        public static WebApplication Create(string url, string dataPath)
        {
            var data = JsonNode.Parse(File.ReadAllText(dataPath));
            var collections = data["collections"].AsArray();
            var liveries = data["liveries"].AsArray();

            var app = WebApplication.Create();
            app.Urls.Add(url);

            app.MapGet("/api/v1/appversion", () => Results.Json(data["version"]));
            app.MapGet("/api/v1/accraces", () => Results.Json(new JsonObject { ["Collection"] = collections.DeepClone() }));
            app.MapGet("/api/v1/liveries/{collection_id}", (string collection_id) =>
                collections.Any(c => (string)c["collection_id"] == collection_id)
                    ? Results.Json(new JsonObject { ["liveries"] = new JsonArray(liveries.Where(l => (string)l["collection_id"] == collection_id).Select(l => Pick(l, ListFields)).ToArray()) })
                    : NotFound($"Collection {collection_id} not found."));
            app.MapGet("/api/v1/liveries/{collection_id}/{livery_guid}/", (string collection_id, string livery_guid) =>
                liveries.FirstOrDefault(l => (string)l["collection_id"] == collection_id && (string)l["livery_guid"] == livery_guid) is JsonNode livery
                    ? Results.Json(Pick(livery, DetailFields))
                    : NotFound($"Livery {livery_guid} not found in collection {collection_id}."));
            app.MapGet("/api/v1/liverycheck/{series}/{pin}", (string series, string pin) =>
                liveries.FirstOrDefault(l => (string)l["collection_id"] == series && (string)l["livery_pin"] == pin) is JsonNode livery
                    ? Results.Json(Pick(livery, "livery_name", "livery_pin"))
                    : NotFound($"No livery with pin {pin} in {series}."));
            // Paths outside the API get a plain-text page, as a web server's own 404 would be.
            app.MapFallback(() => Results.Text("Not Found", statusCode: 404));

            return app;
        }

        private static IResult NotFound(string message) => Results.Json(new JsonObject { ["message"] = message }, statusCode: 404);

        private static JsonObject Pick(JsonNode node, params string[] fields) =>
            new JsonObject(fields.Select(f => KeyValuePair.Create(f, node[f]?.DeepClone())));
    }
}
