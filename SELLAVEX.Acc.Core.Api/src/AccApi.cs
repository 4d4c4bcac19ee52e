/*
 * Wraps a RestSharp client for a JSON HTTP API. Initialize builds one shared client from the base
 * URL. Each public call builds a GET request with CreateRequest and sends it through
 * Execute<object>, which hands JSON or failed replies to HandleResponse and turns any other reply
 * into an error response. A transport failure throws AccApiException, and a first 401 resends the
 * same request once. The public calls copy only the URL and the raw body, or the errors, into a
 * response typed for the caller, and they leave Result unset. Initialize must run before any
 * request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELLAVEX.Acc.Core.Api.Models;

namespace SELLAVEX.Acc.Core.Api
{
    public class AccApi : IAccApi
    {
        private bool _isAuthenticating = false;
        private string _url;
        private string _Token;
        private readonly object _lock = new object();

        private RestClient _client;
        /// <summary>
        /// While _isAuthenticating is true, every read waits until _lock is free, taking it and
        /// releasing it at once, and then returns _client. InitializeRestClient sets the flag and
        /// this class never clears it, so after Initialize every request passes through this wait.
        /// </summary>
        private RestClient Client
        {
            get
            {
                if (_isAuthenticating)
                {
                    lock (_lock)
                    {
                    }
                }

                return _client;
            }
        }

        public string AccessTokenKey { get; private set; }

        private readonly JsonSerializer _jsonSerializer = new JsonSerializer()
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        public IAccApi Initialize(string url)
        {
            if (string.IsNullOrEmpty(url))
                throw new ArgumentNullException(nameof(url));

            _url = url.TrimEnd('/');
            
            InitializeRestClient();
            
            return this;
        }

        private void InitializeRestClient()
        {
            _client = new RestClient(_url);
            _isAuthenticating = true;

            _client.AddDefaultHeader("Content-Type", "application/json");
            _client.AddDefaultHeader("Content-Length", "0");
            // Drops RestSharp's built-in deserializers and registers only the Newtonsoft one, so
            // typed replies are read only when their content type is application/json.
            _client.ClearHandlers();
            _client.AddHandler("application/json", NewtonsoftJsonSerializer.Default);
        }

        /// <summary>
        /// Paths are relative to the base URL and default to GET. Any body added later is written
        /// with a serializer that omits null properties.
        /// </summary>
        protected IRestRequest CreateRequest(string url, Method method = Method.GET)
        {
            var request = new RestRequest
            {
                Resource = url,
                Method = method,
                RequestFormat = DataFormat.Json,
                JsonSerializer = NewtonsoftJsonSerializer.Default,
            };

            return request;
        }


        /// <summary>
        /// isSecondTry is true only on the resend after a 401. The client's FollowRedirects setting
        /// is changed for every request.
        /// </summary>
        protected async Task<AccApiResponse<T>> Execute<T>(IRestRequest request, bool isSecondTry = false)
            where T : new()
        {
            //We do not want to follow redirects on Post because they don't work.
            Client.FollowRedirects = request.Method != Method.POST;

            var response = await Client.ExecuteTaskAsync<T>(request);

            // A transport error (no response, so no ContentType) goes to HandleResponse, which throws.
            if (response.ErrorException != null || (response.ContentType ?? string.Empty).ToUpperInvariant().Contains("APPLICATION/JSON"))
            {
                // For example, a ContentType of "application/json; charset=utf-8" is upper-cased
                // and matches, so it lands here. A null ContentType counts as empty and does not
                // match.
                var result = await HandleResponse(response, request, isSecondTry);
                return result;
            }
            else
            {
                // Taken for any non-JSON reply at any status, such as an HTML page with status
                // 500, 401 or even 200. There is no retry on this path, and the raw body goes to
                // ErrorString.
                var errors = new List<AccError>()
                {
                    new AccError { Message = "The response doesn't contain json and cannot be deserialized: See Error String for the content of the response." }
                };

                // A missing body parameter and a null value both give an empty string.
                var param = request.Parameters.FirstOrDefault(x => x.Type == ParameterType.RequestBody);
                var requestBody = param == null ? string.Empty : param.Value == null ? string.Empty : param.Value.ToString();

                var response2 = new AccApiResponse<T>()
                {
                    Errors = errors,
                    RequestUrl = Client.BuildUri(request),
                    ErrorString = response.Content,
                    RequestContent = requestBody
                };

                return response2;
            }
        }

        /// <summary>
        /// Throws on a transport error and resends once on the first 401. Any other status except
        /// exactly 200, including 201 or 204, gives an error response. A 200 gives the deserialized
        /// Data together with the raw body.
        /// </summary>
        protected async Task<AccApiResponse<T>> HandleResponse<T>(IRestResponse<T> response, IRestRequest request, bool isSecondTry)
            where T : new()
        {
            //Handle exceptions on the request, not from the response.
            if (response.ErrorException != null)
            {
                throw new AccApiException("The request was not succesfully completed.", response.ErrorException);
            }

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                // The resend goes back through Execute, so the content-type check runs again. A
                // second 401 has isSecondTry set and ends in the error branch.
                if (!isSecondTry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    //Try once more.
                    return await Execute<T>(request, true);
                }
                else
                {
                    // A non-OK status with no parsable "message" gives one error naming the status.
                    var errors = GetErrorsFromResponse(response);
                    var param = request.Parameters.FirstOrDefault(x => x.Type == ParameterType.RequestBody);
                    var requestBody = param == null ? string.Empty : param.Value == null ? string.Empty : param.Value.ToString();

                    return new AccApiResponse<T>()
                    {
                        Errors = errors,
                        RequestUrl = Client.BuildUri(request),
                        ErrorString = response.Content,
                        RequestContent = requestBody
                    };
                }
            }

            // Errors stays null, so HasErrors is false. RequestContent is not set on success.
            var response2 = new AccApiResponse<T>()
            {
                Result = response.Data,
                RequestUrl = Client.BuildUri(request),
                ResponseContent = response.Content
            };

            return response2;
        }

        /// <summary>
        /// This untyped variant skips the content-type check and returns the raw response, so
        /// callers read StatusCode themselves.
        /// </summary>
        protected async Task<IRestResponse> Execute(IRestRequest request, bool isSecondTry = false)
        {
            Client.FollowRedirects = request.Method != Method.POST;

            var response = await Client.ExecuteTaskAsync(request);

            return await HandleResponse(response, request, isSecondTry);
        }

        /// <summary>
        /// Every status other than a first 401 is returned unchanged with no errors built,
        /// including a second 401 or a 500.
        /// </summary>
        protected async Task<IRestResponse> HandleResponse(IRestResponse response, IRestRequest request, bool isSecondTry)
        {
            if (response.ErrorException != null)
            {
                throw new AccApiException("The request was not succesfully completed.", response.ErrorException);
            }

            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                if (!isSecondTry && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return await Execute(request, true);
                }
            }

            return response;
        }

        /// <summary>
        /// Result is true in every case, so callers must check HasErrors. The URL comes from the
        /// request stored on the response, while the body text comes from the request argument.
        /// </summary>
        protected AccApiResponse<bool> CreateAccResponse(IRestResponse restResponse, IRestRequest request)
        {
            var param = request.Parameters.FirstOrDefault(x => x.Type == ParameterType.RequestBody);
            var requestBody = param == null ? string.Empty : param.Value == null ? string.Empty : param.Value.ToString();

            return new AccApiResponse<bool>
            {
                Result = true,
                RequestUrl = Client.BuildUri(restResponse.Request),
                Errors = GetErrorsFromResponse(restResponse),
                ErrorString = restResponse.Content,
                RequestContent = requestBody
            };
        }

        /// <summary>
        /// Reads the top-level "message" field of a JSON error body. Invalid JSON or a body without
        /// that field yields an empty list for status 200, and one error naming the status otherwise.
        /// </summary>
        protected List<AccError> GetErrorsFromResponse(IRestResponse restResponse)
        {
            var errors = new List<AccError>();

            // A null or empty body skips parsing, so status 200 with no body yields an empty list.
            if (!string.IsNullOrEmpty(restResponse.Content))
            {
                JObject parsedBody;
                try
                {
                    // JObject.Parse also throws JsonReaderException when the body is a JSON array,
                    // so an array body is read as one without a message.
                    parsedBody = JObject.Parse(restResponse.Content);
                }
                catch (JsonReaderException)
                {
                    parsedBody = new JObject();
                }

                // A "message" holding JSON null still counts as present and gives a Message of
                // null. A message wins over the status: a 500 with body {"message":"x"} yields one
                // "warning" error and no status error.
                if (parsedBody["message"] != null)
                {
                    errors.Add(new AccError()
                    {
                        Code = "warning",
                        Message = (string)parsedBody["message"]
                    });

                    return errors;
                }
            }
            // For example, a 404 with a plain-text body gives Code "NotFound" and a Message that
            // names 404.
            if (restResponse.StatusCode != System.Net.HttpStatusCode.OK)
                errors.Add(new AccError() { Code = restResponse.StatusCode.ToString(), Message = $"The request failed with status {(int)restResponse.StatusCode}: See Error String for the content of the response." });
            return errors;
        }

        /// <summary>
        /// On success, only RequestUrl and ResponseContent are copied and Result stays null, so
        /// callers parse the JSON from ResponseContent. On failure, Errors, RequestUrl and
        /// ErrorString are carried over, but RequestContent and ResponseContent are not.
        /// </summary>
        public async Task<AccApiResponse<AccRaces>> GetRaces()
        {
            var url = $"/api/v1/accraces";
            var request = CreateRequest(url);

            var response = await Execute<object>(request);
            if (!response.HasErrors)
            {
                var response2 = new AccApiResponse<AccRaces>()
                {
                    RequestUrl = response.RequestUrl,
                    ResponseContent = response.ResponseContent
                };
                return response2;
            }
            else
            {
                var baseError = new AccApiResponse<AccRaces>()
                {
                    RequestUrl = response.RequestUrl,
                    Errors = response.Errors,
                    ErrorString = response.ErrorString
                };
                return baseError;
            }
        }

        /// <summary>
        /// Follows the same pattern as GetRaces.
        /// </summary>
        public async Task<AccApiResponse<AppVersion>> GetVersion()
        {
            var url = "/api/v1/appversion";
            var request = CreateRequest(url);

            var response = await Execute<object>(request);
            if (!response.HasErrors)
            {
                var response2 = new AccApiResponse<AppVersion>()
                {
                    RequestUrl = response.RequestUrl,
                    ResponseContent = response.ResponseContent
                };
                return response2;
            }
            else
            {
                var baseError = new AccApiResponse<AppVersion>()
                {
                    RequestUrl = response.RequestUrl,
                    Errors = response.Errors,
                    ErrorString = response.ErrorString
                };
                return baseError;
            }
        }

        /// <summary>
        /// CollectionID goes into the path exactly as given.
        /// </summary>
        public async Task<AccApiResponse<AccRacesLiveryList>> GetCollection(string CollectionID)
        {
            var url = $"/api/v1/liveries/{CollectionID}";
            var request = CreateRequest(url);

            var response = await Execute<object>(request);
            if (!response.HasErrors)
            {
                var response2 = new AccApiResponse<AccRacesLiveryList>()
                {
                    RequestUrl = response.RequestUrl,
                    ResponseContent = response.ResponseContent
                };
                return response2;
            }
            else
            {
                var baseError = new AccApiResponse<AccRacesLiveryList>()
                {
                    RequestUrl = response.RequestUrl,
                    Errors = response.Errors,
                    ErrorString = response.ErrorString
                };
                return baseError;
            }
        }

        public async Task<AccApiResponse<LiveryCollection>> GetLivery(string CollectionID, string LiveryID)
        {
            // Only '#' is escaped, so "Car#7" becomes "Car%237" and is sent as part of the path
            // instead of starting a URL fragment. Other characters pass through unchanged, and a
            // null LiveryID throws here.
            string encodedString = LiveryID.Replace("#", "%23");

            // Unlike the other calls, this URL ends with a slash.
            var url = $"/api/v1/liveries/{CollectionID}/{encodedString}/";
            var request = CreateRequest(url);

            var response = await Execute<object>(request);
            if (!response.HasErrors)
            {
                var response2 = new AccApiResponse<LiveryCollection>()
                {
                    RequestUrl = response.RequestUrl,
                    ResponseContent = response.ResponseContent
                };
                return response2;
            }
            else
            {
                var baseError = new AccApiResponse<LiveryCollection>()
                {
                    RequestUrl = response.RequestUrl,
                    Errors = response.Errors,
                    ErrorString = response.ErrorString
                };
                return baseError;
            }
        }

        public async Task<AccApiResponse<LiveryPinCode>> CheckPinCode(string Series, string PinCode)
        {
            // Series and PinCode are placed in the path without any escaping.
            var url = $"/api/v1/liverycheck/{Series}/{PinCode}";
            var request = CreateRequest(url);

            var response = await Execute<object>(request);
            if (!response.HasErrors)
            {
                var response2 = new AccApiResponse<LiveryPinCode>()
                {
                    RequestUrl = response.RequestUrl,
                    ResponseContent = response.ResponseContent
                };
                return response2;
            }
            else
            {
                var baseError = new AccApiResponse<LiveryPinCode>()
                {
                    RequestUrl = response.RequestUrl,
                    Errors = response.Errors,
                    ErrorString = response.ErrorString
                };
                return baseError;
            }
        }
    }
}
