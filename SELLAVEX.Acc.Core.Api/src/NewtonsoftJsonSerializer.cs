/*
 * Adapts Newtonsoft's JsonSerializer to RestSharp's serializer and deserializer interfaces.
 * Request bodies are written to text and reply text is read back, both using the settings it is
 * built with.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using System.IO;

namespace SELLAVEX.Acc.Core.Api
{
    public class NewtonsoftJsonSerializer : ISerializer, IDeserializer
    {
        private JsonSerializer serializer;

        public NewtonsoftJsonSerializer(JsonSerializer serializer)
        {
            this.serializer = serializer;
        }

        /// <summary>
        /// This always reports application/json, and any assignment is ignored.
        /// </summary>
        public string ContentType
        {
            get { return "application/json"; }
            set { }
        }

        /// <summary>
        /// These three properties are stored for the interfaces, but this class never reads them.
        /// </summary>
        public string DateFormat { get; set; }
        public string Namespace { get; set; }
        public string RootElement { get; set; }

        public string Serialize(object obj)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var jsonTextWriter = new JsonTextWriter(stringWriter))
                {
                    serializer.Serialize(jsonTextWriter, obj);
                    var output = stringWriter.ToString();
                    return output;
                }
            }
        }

        /// <summary>
        /// The whole response Content is read as text, and a null Content makes the StringReader
        /// constructor throw ArgumentNullException.
        /// </summary>
        public T Deserialize<T>(RestSharp.IRestResponse response)
        {
            var content = response.Content;

            using (var stringReader = new StringReader(content))
            {
                using (var jsonTextReader = new JsonTextReader(stringReader))
                {
                    var output = serializer.Deserialize<T>(jsonTextReader);
                    return output;
                }
            }
        }

        /// <summary>
        /// Every read of Default builds a new serializer. It omits null properties when writing and
        /// leaves properties unset when it reads a JSON null.
        /// </summary>
        public static NewtonsoftJsonSerializer Default =>
            new NewtonsoftJsonSerializer(new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Ignore
            });
    }
}
