/*
 * Models the server's JSON envelope of messages, status and data, and makes synchronous REST calls
 * that return the unwrapped data. ExecuteRest adds headers from the configuration and passes the
 * request to GetResponse, which builds the URL, cookie and header collection. GetResponseString
 * then sends it with HttpWebRequest and traces it. The body is deserialized into
 * PrintStandReponse<T>, and its status decides whether Data is returned or an error goes to the
 * caller's handlers, the ServiceErrorListener singleton or a thrown exception. Static members are
 * separate for each closed generic type, so each T has its own tracer.
 */
using System;
using System.Collections.Generic;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities;
using System.IO;
using System.Net;
using ValvoLin.Utilities.Logers;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.Linq;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services.Utils
{
    /// <summary>
    /// Serves both as the deserialization target and as the holder of the static call helpers.
    /// </summary>
    public class PrintStandReponse<T>
    {



        [JsonProperty("messages")]
        public List<string> Messages { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Typed by T, so one envelope class serves every endpoint.
        /// </summary>
        [JsonProperty("data")]
        public T Data { get; set; }


        public static event OnServiceCallFinished<T> OnServiceCallFinished;

        /// <summary>
        /// Created on the first traced call for this T and reused afterwards.
        /// </summary>
        static RemoteServiceTracer tracer;

        /// <summary>
        /// Sends the request and unwraps the status envelope: "ok" returns Data; "error",
        /// "not-valid" and "not-supported" notify or throw; any other status and every failure not
        /// thrown return default(T).
        /// </summary>
        public static T ExecuteRest(RestRequest request, string url, PrintStandEventHandler onError = null, PrintStandEventHandler  onInvalid = null, bool raiseException = false)
        {
            // The configuration is read again on every call.
            TorritixConfiguration configuration = FactoryFacade.Factory.Configuration.GetConfig();
            // These headers go on every call; a null ClientVersion or AppId value would throw in
            // GetHeaders when it calls ToString.
            request.AddHeader("ClientVersion", configuration.ClientVersion);
            request.AddHeader("AppId", configuration.ApplicationIdentifier);
            // The platform is sent as the name of its enum value.
            request.AddHeader("PlatformType", configuration.Platform.ToString());
            
            if (configuration.Debug)
            {
                request.AddHeader("Debug", "true");
            }
    
            string response = null;
            // Becomes false after a transport or parse failure, and subTreatedException then holds
            // the cause.
            bool doDeserialization = true;
            Exception subTreatedException=null;
            try
            {
                response = GetResponse(request, url);
            }
            catch (Exception ex)
            {
                // Transport failures are wrapped with the parameters and body so the logged error
                // shows what was sent.
                String paramsAdjusted = String.Join("\n", request.Parameters.ConvertAll(p => p.ToString()));
                string bodyAdjusted = "None";
                if (request.Body != null)
                {
                    try
                    {
                        // Serialized only to describe the failed call, not to send it.
                        bodyAdjusted = JsonConvert.SerializeObject(request.Body);
                    }
                    catch (Exception bex)
                    {
                        bodyAdjusted = "And Invalid body passed";
                    }
                }
                // The original exception stays available as the inner exception.
                subTreatedException = new WebServiceException(paramsAdjusted + "\n" + bodyAdjusted, ex);
                doDeserialization = false;
                response = null;
            }
            
            PrintStandReponse<T> json = null;
            
            if (doDeserialization)
            {
                try
                {
                    json=JsonConvert.DeserializeObject<PrintStandReponse<T>>(response);
                    // An empty body deserializes to null and is treated as unreadable.
                    if (json == null)
                    {
                        throw new JsonSerializationException("The response is empty");
                    }

                }
                catch (Exception ex)
                {
                    // A parse failure is kept, not thrown, and handled in the final else branch.
                    subTreatedException = ex;
                    doDeserialization = false;
                }

            }            
            if (doDeserialization)
            {               
                // Statuses are compared exactly and case-sensitively.
                if (json.Status=="ok")
                {
                    // A null list comes back as an empty one.
                    if(json.Data==null && typeof(System.Collections.ICollection).IsAssignableFrom(typeof(T))){
                        // Needs a public parameterless constructor, so it suits concrete
                        // collections such as List<Issue>.
                        return Activator.CreateInstance<T>();
                    }
                    // For a non-collection T this may be null.
                    return json.Data;
                }
                else if (json.Status == "error")
                {
                    // Messages must be non-null here, because ToArray is called on it.
                    Exception ex = new Exception("Error response status is returned:"+string.Join("\n",json.Messages.ToArray()));
                    int index = 0;
                    foreach (string errorMessage in json.Messages)
                    {
                        // Each message is stored under its position, e.g. two messages give keys
                        // "0" and "1".
                        ex.Data.Add(index.ToString(), errorMessage);
                        index++;
                    }
                    // A supplied handler replaces the global error notification; the exception is
                    // still thrown if raiseException is set.
                    if (onError != null)
                    {
                        onError.Invoke(json.Messages, json.Status);
                        
                    }
                    else
                    {
                        // Without a handler, the error goes to the global listener together with
                        // the request's service.
                        ServiceErrorListener.Instance.NotifyServiceError(ex, request.Service);
                    }
                    if (raiseException)
                    {
                        throw ex;
                    }
                }
                else if (json.Status == "not-valid")
                {
                    // Handled like "error", except that onInvalid is the handler used.
                    Exception ex = new Exception("Ivalid response status is returned:" + string.Join("\n",json.Messages.ToArray()));
                    int index = 0;
                    foreach (string errorMessage in json.Messages)
                    {
                        ex.Data.Add(index.ToString(), errorMessage);
                        index++;
                    }
                    if (onInvalid != null)
                    {
                        onInvalid.Invoke(json.Messages, json.Status);
                    }
                    else
                    {
                        ServiceErrorListener.Instance.NotifyServiceError(ex,request.Service);
                    }
                    if (raiseException)
                    {
                        throw ex;
                    }
                }
                else if (json.Status == "not-supported")
                {
                    // No caller handler applies here; the listener is always notified.
                    ClientNotSupportedException ex = new ClientNotSupportedException("Client Version is not Supported by the server");
                    
                    ServiceErrorListener.Instance.NotifyServiceError(ex, request.Service);
                    if(raiseException)
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                // When throwing, the global listener is not notified.
                if (raiseException)
                {
                    // The stored exception is thrown as is, either the WebServiceException wrapper
                    // or the parse error.
                    throw subTreatedException;
                }
                ServiceErrorListener.Instance.NotifyServiceError(subTreatedException, request.Service);
            }
            // Reached for non-ok statuses that do not throw, for unknown statuses and for failures
            // that are not thrown.
            return default(T);
        }

        private static string GetResponse(RestRequest request, string url)
        {
            string serializedBody = null;
            if (request.Body != null)
            {
                
                // The body is sent as JSON, matching the content type set in GetResponseString.
                serializedBody=JsonConvert.SerializeObject(request.Body);
                
            }
            // Only the first cookie parameter is sent.
            Parameter cookieParam= request.Parameters.FirstOrDefault(p => p.Type == ParameterType.Cookie);
            string cookie =null;
            if(cookieParam!=null){
                // Sent in Name=Value form.
                cookie=cookieParam.Name+"="+cookieParam.Value.ToString();
            }
            string urlFinal=url;
            // Joins base and resource with exactly one slash unless the base url already ends in
            // one.
            if (request.Resource.StartsWith("/"))
            {
                urlFinal = url + request.Resource;
            }
            else{
                // Example: base "base" and resource "issues" give "base/issues".
                urlFinal = url + "/" + request.Resource;
            }

            NameValueCollection headers = GetHeaders(request);
            // The request's method enum name is used as the HTTP verb.
            return GetResponseString(serializedBody, urlFinal, request.Method.ToString(), cookie,headers);
        }

        private static NameValueCollection GetHeaders(RestRequest request)
        {
            // Only parameters of type HttpHeader become headers; a name repeated here is added to
            // the same key.
            List<Parameter> headerParams = request.Parameters.FindAll(p => p.Type == ParameterType.HttpHeader);
            NameValueCollection headers = new NameValueCollection();
            foreach (Parameter h in headerParams)
            {                
                    headers.Add(h.Name,h.Value.ToString());
            }
            return headers;
        }

        private static void TraceRequestIfSet(string requestData, string url, string method, string cookie, string response)
        {
            TorritixConfiguration configuration = FactoryFacade.Factory.Configuration.GetConfig();
            // Tracing is checked on every call, so the configuration decides tracing one call at a
            // time.
            bool tracingEnabled = configuration.Logging.RequestsTracing.Enabled;
            if (tracingEnabled)
            {
                if (tracer == null)
                {
                    ILoger loger = FactoryFacade.LogerFactory.CreateLoger(configuration.Logging.RequestsTracing.LogerClass.Code, configuration.Logging.RequestsTracing.LogerClass.Parameters.ToArray());
                    tracer = new RemoteServiceTracer(loger);
                }
                // Both the request and its response are logged; the response is null when the call
                // failed.
                tracer.LogServiceRequest(url, method,cookie,  requestData, response, false);
            }
        }

        /// <summary>
        /// Traces the call with a null response on failure and rethrows; the throw resets the stack
        /// trace.
        /// </summary>
        public static string GetResponseString(string requestData, string url, string method, string cookie, NameValueCollection headers)
        {
            string result;
            try
            {
                HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(url);
                // Connections are not reused between calls.
                myRequest.KeepAlive = false;
                myRequest.Method = method;
                myRequest.ContentType = "application/json";
                if (cookie != null)
                {
                    myRequest.Headers.Add("Cookie", cookie);
                }
                foreach (var header in headers.Keys)
                {
                    myRequest.Headers.Add(header.ToString(), headers[header.ToString()]);
                }
                if (requestData != null)
                {
                    // The body is written only when there is one, e.g. a GET built without a body
                    // writes nothing.
                    Stream writer = myRequest.GetRequestStream();
                    StreamHelper.WriteUTFToStream(requestData, writer);
                    writer.Close();
                }



                // Any non-success HTTP status from GetResponse lands in the catch below.
                WebResponse operationResponse = myRequest.GetResponse();
                Stream responseStream = operationResponse.GetResponseStream();
                // The whole body is read as UTF-8 text before the streams are closed.
                result = StreamHelper.ReadUTFFromStream(responseStream);
                operationResponse.Close();
                responseStream.Close();
            }
            catch (Exception e)
            {
                // Failed calls are traced too, with a null response, before the exception goes to
                // ExecuteRest.
                TraceRequestIfSet(requestData, url, method,cookie,null);
                throw e;
            }
            // Successful calls are traced with the full response text.
            TraceRequestIfSet(requestData, url, method,cookie,result);
            return result;
        }


    }
}
