using System;
using System.IO;
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.IO.Compression;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Common.Model.Rpc
{
	/// <summary>
	/// Represents a resource request/response
	/// </summary>
	public class ZestClient
	{
          /// <summary>
          /// "application/x-www-form-urlencoded"
          /// </summary>
          public const string ContentType_Form = "application/x-www-form-urlencoded";
          /// <summary>
          /// "text/xml"
          /// </summary>
          public const string ContentType_Xml = "text/xml";
          /// <summary>
          /// "text/json"
          /// </summary>
          public const string ContentType_Json = "text/json";
          /// <summary>
          /// "text/plain"
          /// </summary>
          public const string ContentType_Text = "text/plain";
          /// <summary>
          /// "multipart/form-data"
          /// </summary>
          public const string ContentType_Multipart = "multipart/form-data";

          private HttpWebRequest _http;
          private AsyncRpcContext _context;
          private string _authString;

          // Response data
          protected HttpStatusCode _statusCode;

          private bool _completed;
          private string _responseText;
          private XmlDocument _xmlResult;
          private LitJson.JsonData _jsonResut;

          /// <summary>
          /// Creates a new <see cref="ZestClient"/>
          /// </summary>
          public ZestClient()
          {
               // Default POST requests
               Method = "POST";
               ContentType = ZestClient.ContentType_Form;
               Timeout = 30000;
               XServiceVersion = 1.38;

               Accept = new []{ContentType_Json, ContentType_Xml};
               KeepAlive = true;
               ExpectedReturnCodes = new[] { HttpStatusCode.OK };
               ErrorOnUnexpectedStatus = true;
          }

          /// <summary>
          /// Requested URL
          /// </summary>
          public string Url { get; set; }

          /// <summary>
          /// The HTTP method requested on the URL. Uses POST by default.
          /// </summary>
          /// <remarks>
          /// Newer RESTful Web Services are moving away a bit from purely POST 
          /// and GET style of request. ie. it's sometimes desirable to create
          /// PUT (update) and DELETE (delete) HTTP requests.
          /// </remarks>
          public string Method { get; set; }

          /// <summary>
          /// The Http content type header. Defaults to standard POST form encoded.
          /// </summary>
          public string ContentType { get; set; }

          /// <summary>
          /// A collection of application/mime-type formats that the client will accept.
          /// </summary>
          public string[] Accept { get; set; }

          /// <summary>
          /// Gets or sets time-out value in milliseconds for both request and response.
          /// The default time-out value is 30 seconds.
          /// </summary>
          public int Timeout { get; set; }

          /// <summary>
          /// Gets or sets the UserAgent to pass on the server.
          /// </summary>
          public string UserAgent { get; set; }

          /// <summary>
          /// True to gzip encode data being sent to the server.
          /// </summary>
          /// <remarks>
          /// Only relevant for POST requests.
          /// </remarks>
          public bool CompressPostedData { get; set; }

          /// <summary>
          /// Gets or sets the version of the REST service for this request
          /// </summary>
          public double XServiceVersion { get; set; }

          /// <summary>
          /// True to keep-alive the HTTP connection.
          /// </summary>
          public bool KeepAlive { get; set; }

          /// <summary>
          /// Callback to invoke when an asynchronous send has completed.
          /// </summary>
          public Action<ZestClient> Callback { get; set; }

          /// <summary>
          /// Expected HTTP result status codes
          /// </summary>
          public HttpStatusCode[] ExpectedReturnCodes { get; set; }

          /// <summary>
          /// Causes errors when an unexpected result variable is returned.
          /// </summary>
          public bool ErrorOnUnexpectedStatus { get; set; }


          /// <summary>
          /// Sets the authentication credentials to use when making this request
          /// </summary>
          /// <param name="login">The login for the user</param>
          /// <param name="password">The password for the user</param>
          public void SetCredentials(string login, string password)
          {
               var loginpassword = login + ":" + password;
               var byteLoginPassword = Encoding.ASCII.GetBytes(loginpassword);
               _authString = "Basic " + Convert.ToBase64String(byteLoginPassword);
          }

          /// <summary>
          /// Sends an HTTP request synchronously
          /// </summary>
          /// <param name="body">
          /// Body data to send with the request. Use the MimeMultipartHelper class to generate
          /// mime-multipart form requests.
          /// </param>
          /// <returns>An HttpWebResponse</returns>
          public HttpStatusCode Send(object body)
          {
               var context = SendAsync(body);
               if (context == null)
               {
                    throw new WebException("Internally generated because context is null.");
               }
               if (!context.WaitHandle.WaitOne(Timeout, false))
               {
                    var http = _http;
                    if (http != null)
                    {
                         http.Abort();
                    }
                    context.WaitHandle.WaitOne();
               }
               return CompleteAsync();
          }

          /// <summary>
          /// Sends an HTTP request synchronously
          /// </summary>
          /// <returns>An HttpWebResponse</returns>
          public HttpStatusCode Send()
          {
               return Send(null);
          }

          /// <summary>
          /// Sends an HTTP request asynchronously
          /// </summary>
          /// <param name="body">Body data to send with the request</param>
          /// <returns>
          /// A valid AsyncWebRequestContext, or NULL if the request could not be made.
          /// </returns>
          public AsyncRpcContext SendAsync(object body)
          {
               if (_context != null)
               {
                    throw new InvalidOperationException("Request Currently Executing");
               }

               try
               {
                    PreCleanup();

                    // convert body to multi-part format?
                    if (body is MultipartBody)
                    {
                         // Issue: http://stackoverflow.com/questions/619773/how-to-make-an-http-request-using-a-multipart-form-post-content-type-via-c-sharp
                         var message = (MultipartBody)body;
                         Method = "POST";
                         CompressPostedData = false;
                         ContentType = "multipart/form-data; boundary=" + message.Boundary;
                    }

                    _http = (HttpWebRequest)HttpWebRequest.Create(Url);
                    _http.ContentType = ContentType;
                    _http.AllowWriteStreamBuffering = true;
                    _http.KeepAlive = KeepAlive;
                    _http.Method = Method;
                    _http.Accept = String.Join(",", Accept);
                    _http.Timeout = Timeout;
                    _http.UserAgent = UserAgent;
                    _http.Headers.Add("Accept-Encoding", "gzip,deflate");

                    if (!String.IsNullOrEmpty(_authString))
                    {
                         _http.Headers.Add("Authorization", _authString);
                    }
                    if (XServiceVersion > 0)
                    {
                         _http.Headers.Add("X-Service-Version", XServiceVersion.ToString(CultureInfo.InvariantCulture));
                    }
                    if (CompressPostedData && body != null)
                    {
                         _http.Headers.Add("Content-Encoding", "gzip");
                    }

                    var context = _context = new AsyncRpcContext();
                    lock (context)
                    {
                         if (body == null && (Method.ToUpper() == "GET" || Method.ToUpper() == "HEAD" || Method.ToUpper() == "DELETE"))
                         {
                              context.InnerAsyncResult = _http.BeginGetResponse(OnResponse, null);
                         }
                         else
                         {
                              context.InnerAsyncResult = _http.BeginGetRequestStream(OnBeginSend, body);
                         }
                         return context;
                    }
               }
               catch
               {
                    PostCleanup(false);
                    throw;
               }
          }

          /// <summary>
          /// Sends an HTTP request asynchronously
          /// </summary>
          /// <returns>
          /// A valid AsyncWebRequestContext, or NULL if the request could not be made.
          /// </returns>
          public AsyncRpcContext SendAsync()
          {
               return SendAsync(null);
          }

          /// <summary>
          /// Completes an HTTP request after it has being initiated using SendAsync.
          /// </summary>
          /// <returns>
          /// AN HttpStatusCode with the result of the request.
          /// </returns>
          /// <remarks>Do not call this method after using the synchronous Send method.</remarks>
          public HttpStatusCode CompleteAsync()
          {
               _completed = true;
               if (LastError != null)
               {
                    throw LastError;
               }
               return _statusCode;
          }

          //
          // Asynchronous HTTP engine. Handles senging and receiving of data.
          // 

          private void OnBeginSend(IAsyncResult ar)
          {
               try
               {

                    object body = ar.AsyncState;
                    if (body != null)
                    {
                         // get a write stream.
                         using (var userStream = _http.EndGetRequestStream(ar))
                         {

                              // Optionally gzip.
                              Stream requestStream;
                              if (CompressPostedData)
                              {
                                   requestStream = new GZipStream(userStream, CompressionMode.Compress);
                              }
                              else
                              {
                                   requestStream = userStream;
                              }

                              using (requestStream)
                              {
                                   // text blob, bytes, or default url encoded writer
                                   if (body is byte[])
                                   {
                                        var bytes = (byte[])body;
                                        requestStream.Write(bytes, 0, bytes.Length);
                                   }
                                   else if (body is String || body is StringBuilder)
                                   {
                                        using (var writer = new StreamWriter(requestStream, new UTF8Encoding(false)))
                                        {
                                             writer.Write(body.ToString());
                                        }
                                   }
                                   else if (body is XmlNode)
                                   {
                                        using (var writer = new StreamWriter(requestStream, new UTF8Encoding(false)))
                                        {
                                             writer.Write(((XmlNode)body).OuterXml);
                                        }
                                   }
                                   else if (body is MultipartBody)
                                   {
                                        ((MultipartBody)body).WriteToStream(requestStream);
                                   }
                                   else switch (ContentType)
                                   {
                                             case ZestClient.ContentType_Form:
                                                  _WriteUrlParms(requestStream, body);
                                                  break;
                                             case ZestClient.ContentType_Xml:
                                                  _WriteXmlParm(requestStream, body);
                                                  break;
                                             case ZestClient.ContentType_Json:
                                                  _WriteJsonParm(requestStream, body);
                                                  break;
                                   }
                                   if (requestStream.CanWrite)
                                   {
                                        requestStream.Flush();
                                   }
                              }
                         }
                    }

                    lock (_context)
                    {
                         _context.InnerAsyncResult = _http.BeginGetResponse(OnResponse, null);
                    }
               }
               catch (Exception exception)
               {
                    LastError = exception;
                    if (Callback != null)
                    {
                         Callback(this);
                    }
                    PostCleanup(true);
               }
          }
          private void OnResponse(IAsyncResult ar)
          {
               try
               {
                    try
                    {
                         var response = (HttpWebResponse)_http.EndGetResponse(ar);
                         ProcessResponse(response, null);
                    }
                    catch (WebException e)
                    {
                         HttpWebResponse response = (HttpWebResponse)e.Response;
                         if (e.Status == WebExceptionStatus.ProtocolError && response != null)
                         {
                              // process http protocol errors that may also be content-bearing responses.
                              try
                              {
                                   ProcessResponse(response, e);
                              }
                              catch (Exception ee)
                              {
                                   LastError = ee;
                              }
                         }
                         else
                         {
                              // if there is no http response, then the error is truly exceptional
                              LastError = e;
                         }
                    }
                    catch (Exception exception)
                    {
                         LastError = exception;
                    }
               }
               finally
               {
                    if (Callback != null)
                    {
                         Callback(this);
                    }
                    PostCleanup(true);
               }
          }

          /// <summary>
          /// Processes the web response
          /// </summary>
          /// <param name="response"></param>
          /// <param name="firstException">When provided, the first exception thrown by 
          /// the web client and not SolutionException.</param>
          public virtual void ProcessResponse(HttpWebResponse response, WebException firstException)
          {
               _statusCode = response.StatusCode;

               if (ErrorOnUnexpectedStatus)
               {
                    bool validCode = false;
                    foreach (HttpStatusCode code in ExpectedReturnCodes)
                    {
                         if (code == _statusCode)
                         {
                              validCode = true;
                              break;
                         }
                    }

                    if (!validCode)
                    {
                         if (firstException != null)
                         {
                              LastError = firstException;
                              response.Close();
                              return;
                         }
                         LastError = new WebException(
                              String.Format("Unexpected HttpStatus Received: {0} '{1}'", (int)_statusCode, _statusCode),
                              null, WebExceptionStatus.ProtocolError, response
                              );
                         response.Close();
                         return;
                    }
               }

               if (!String.IsNullOrEmpty(response.ContentType))
               {
                    ResponseType = response.ContentType.Split(';')[0];

                    using (var stream = response.GetResponseStream())
                    {
                         if (stream != null)
                         {
                              Stream inputStream;
                              if (response.ContentEncoding.ToLower().Contains("gzip"))
                              {
                                   inputStream = new GZipStream(stream, CompressionMode.Decompress);
                              }
                              else if (response.ContentEncoding.ToLower().Contains("deflate"))
                              {
                                   inputStream = new DeflateStream(stream, CompressionMode.Decompress);
                              }
                              else
                              {
                                   inputStream = stream;
                              }
                              using (inputStream)
                              {
                                   using (var reader = new StreamReader(inputStream))
                                   {
                                        _responseText = reader.ReadToEnd();
                                   }
                              }
                         }
                    }
               }
               response.Close();
          }

          // Performs data cleanup on HttpRequest class so we can call Send repeatedly
          // without creating a new instance.
          private void PreCleanup()
          {
               _xmlResult = null;
               _jsonResut = null;
               _completed = false;
               _statusCode = 0;
               _responseText = null;
               ResponseType = null;
               LastError = null;
          }
          private void PostCleanup(bool setWaitHandle)
          {
               var context = _context;
               _http = null;
               _context = null;
               if (setWaitHandle && context != null)
               {
                    context.SetComplete();
               }
          }

          private static void _WriteUrlParms(Stream requestStream, object obj)
          {
               if (obj == null) return;

               var properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
               using (var writer = new StreamWriter(requestStream, Encoding.ASCII))
               {
                    for (int i = 0; i < properties.Length; i++)
                    {
                         if (i > 0) writer.Write('&');

                         writer.Write(Uri.EscapeUriString(properties[i].Name));
                         writer.Write('=');
                         writer.Write(Uri.EscapeDataString((properties[i].GetValue(obj, null) ?? "").ToString()));
                    }
               }
          }

          private static void _WriteXmlParm(Stream requestStream, object obj)
          {
               if (obj == null) return;

               using (var writer = new StreamWriter(requestStream, new UTF8Encoding(false)))
               {
                    var serializer = XmlSerializerHelper.GetSerializer(obj.GetType());
                    serializer.Serialize(writer, obj);
               }
          }

          private static void _WriteJsonParm(Stream requestStream, object obj)
          {
               if (obj == null) return;

               using (var writer = new StreamWriter(requestStream, new UTF8Encoding(false)))
               {
                    // [NOTE] Do not use DataContractJsonSerializer on CF!
                    var json = LitJson.JsonMapper.ToJson(obj);
                    writer.Write(json);
               }

          }

          /// <summary>
          /// Content-type of the response
          /// </summary>
          public string ResponseType { get; protected set; }

          /// <summary>
          /// Gets the response as a string.
          /// </summary>
          /// <exception cref="System.InvalidOperationException">
          /// The NetworkInformation client has not completed making the request.
          /// </exception>
          public string ResponseText
          {
               get
               {
                    if (!_completed)
                    {
                         throw new InvalidOperationException("Cannot retreive response without first calling CompleteAsync()");
                    }
                    return _responseText;
               }
          }

          /// <summary>
          /// Gets the response as an XmlDocument
          /// </summary>
          public System.Xml.XmlDocument ResponseXml
          {
               get
               {
                    if (!ResponseType.EndsWith("/xml"))
                         throw new InvalidCastException("cannot get xml from non-xml response");
                    if (_xmlResult == null)
                    {
                         _xmlResult = new System.Xml.XmlDocument();
                         _xmlResult.LoadXml(ResponseText);
                    }
                    return _xmlResult;
               }
          }

          /// <summary>
          /// Gets the response as a json document
          /// </summary>
          public LitJson.JsonData ResponseJson
          {
               get
               {
                    if (!ResponseType.EndsWith("/json"))
                         throw new InvalidCastException("cannot get json from non-json response");
                    if (_jsonResut == null)
                    {
                         _jsonResut = LitJson.JsonMapper.ToObject(ResponseText);
                    }
                    return _jsonResut;
               }
          }

          /// <summary>
          /// Gets the contents of the HTTP response deserialized to the specified type
          /// </summary>
          /// <typeparam name="TResult">The desired output type</typeparam>
          /// <returns>An instance of the desired output type</returns>
          /// <exception cref="WebException">If the request has not been completed by calling CompleteAsync</exception>
          /// <exception cref="InvalidCastException">If the Request did not return XML or JSON text contents.</exception>
          public TResult GetResponseObject<TResult>()
          {

               if (ResponseType.Contains("/xml"))
               {
                    using (var reader = new StringReader(ResponseText))
                    {
                         var dataTypes = new List<Type>();
                         if (typeof(TResult).IsArray)
                         {
                              dataTypes.Add(typeof(TResult).GetElementType());
                         }

                         var serializer = XmlSerializerHelper.GetSerializer(typeof(TResult), dataTypes.ToArray());
                         return (TResult)serializer.Deserialize(reader);
                    }
               }
               else if (ResponseType.Contains("/json"))
               {
                    // [NOTE] Do not use DataContractJsonSerializer on CF!
                    return LitJson.JsonMapper.ToObject<TResult>(ResponseText);
               }
               throw new InvalidCastException("object deserialization is only supported from xml and json");
          }

          /// <summary>
          /// The last error or exception encountered
          /// </summary>
          public Exception LastError { get; protected set; }
	}

}
