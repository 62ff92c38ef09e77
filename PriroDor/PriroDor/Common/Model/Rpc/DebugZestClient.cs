using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using LitJson;

namespace PriroDor.Common.Model.Rpc
{
  /// <summary>
  /// Sweet, sweet ZEST-something.
  /// </summary>
  public class DebugZestClient
  {
    #region constants

    /// <summary>
    /// used for post/put using url parms.
    /// </summary>
    public const string ContentType_Form = "application/x-www-form-urlencoded";
    /// <summary>
    /// used for post/put using xml.
    /// </summary>
    public const string ContentType_Xml = "text/xml";
    /// <summary>
    /// used for post/put using json.
    /// </summary>
    public const string ContentType_Json = "text/json";
    /// <summary>
    /// used for post/put using plain-text.
    /// </summary>
    public const string ContentType_Text = "text/plain";
    /// <summary>
    /// used for post/put using multipart.
    /// </summary>
    public const string ContentType_Multipart = "multipart/form-data";

    #endregion

    /// <summary>
    /// Create new instance of the client.
    /// </summary>
    public DebugZestClient()
    {
      // defaults
      Method = "POST";
      ContentType = ContentType_Form;
      Timeout = 30000;
      XServiceVersion = 1.38;
      Accept = new[] {ContentType_Json, ContentType_Xml};
      KeepAlive = true;
      ExpectedReturnCodes = new HttpStatusCode[] {HttpStatusCode.OK};
      ErrorOnUnexpectedStatus = true;
    }

    /// <summary>
    /// The target url for the request.
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// The request method.
    /// </summary>
    /// <see cref="System.Net.WebRequest"/>
    public string Method { get; set; }

    /// <summary>
    /// The request content type.
    /// </summary>
    public string ContentType { get; set; }

    /// <summary>
    /// The request header value for which response serializations are acceptable.
    /// </summary>
    public string[] Accept { get; set; }

    /// <summary>
    /// The request timeout.
    /// </summary>
    public int Timeout { get; set; }

    /// <summary>
    /// The request user-agent.
    /// </summary>
    public string UserAgent { get; set; }

    /// <summary>
    /// Indicates if request body should be gzip compressed.
    /// </summary>
    public bool CompressPostedData { get; set; }

    /// <summary>
    /// The Z.E.S.T. version to use.
    /// </summary>
    public double XServiceVersion { get; set; }

    public bool KeepAlive { get; set; }

    /// <summary>
    /// The desired callback when async execution completes or fails.
    /// </summary>
    public Action<DebugZestClient> Callback { get; set; }

    /// <summary>
    /// The expected http return codes in response to this request.
    /// if response doesn't match any of these and ErrorOnUnexpectedStatus, then an exception will be thrown.
    /// default, just 200-OK.
    /// </summary>
    public HttpStatusCode[] ExpectedReturnCodes { get; set; }

    /// <summary>
    /// Indicates of client should throw an exception if response status codes don't match ExpectedReturnCodes.
    /// </summary>
    public bool ErrorOnUnexpectedStatus { get; set; }

    //This is unabashedly Basic Authentication -- do not use over open HTTP!

    /// <summary>
    /// Set credentials to use for request.
    /// </summary>
    public void SetCredentials(string login, string password)
    {
      // Basic Authentication
      var value = login + ":" + password;
      var bytes = Encoding.ASCII.GetBytes(value);
      _authString = "Basic " + Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// Execute the request synchronously.
    /// </summary>
    /// <param name="body">the request body object.</param>
    /// <see cref="ContentType"/>
    /// <see cref="ContentType_Form"/>
    /// <see cref="ContentType_Xml"/>
    /// <see cref="ContentType_Json"/>
    /// <returns>the resulting HttpStatusCode</returns>
    public HttpStatusCode Send(
      object body
      )
    {
      var context = SendAsync(body);
      if (context == null)
      {
        throw new WebException( "Internally generated because context is null." );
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
    /// Execute the request synchronously.
    /// </summary>
    /// <returns>the resulting HttpStatusCode</returns>
    public HttpStatusCode Send(
      )
    {
      return Send(null);
    }

    /// <summary>
    /// Execute the request asynchronously.
    /// </summary>
    /// <param name="body">the request body object.</param>
    /// <see cref="ContentType"/>
    /// <see cref="ContentType_Form"/>
    /// <see cref="ContentType_Xml"/>
    /// <see cref="ContentType_Json"/>
    /// <returns>the AsyncRpcContext. The .WaitHandle will be signaled when complete.</returns>
    public AsyncRpcContext SendAsync(
      object body
      )
    {
      if (_context != null)
      {
        throw new InvalidOperationException("Request Currently Executing");
      }

      try
      {
        PreCleanup();

        var multiPartBody = body as MultipartBody;
        if (multiPartBody != null)
        {
          // this class sets the content type and boundary 
          // including the default boundary string.
          // you may over-ride this to specify your own boundary.
          Method = "POST";
          CompressPostedData = false;
          ContentType = ContentType_Multipart + "; boundary=" + multiPartBody.Boundary;
        }


        _http = (HttpWebRequest)WebRequest.Create(Url);
        _http.ContentType = ContentType;

        _http.AllowWriteStreamBuffering = true;
        _http.KeepAlive = KeepAlive;
        _http.Method = Method;
        _http.Accept = string.Join(",", Accept);
        _http.Timeout = Timeout;
        _http.UserAgent = UserAgent;

        _http.Headers.Add("Accept-Encoding", "gzip,deflate");
        
        if(!string.IsNullOrEmpty(_authString))
        {
          _http.Headers.Add("Authorization", _authString);
        }
        if(XServiceVersion > 0)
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
          context.InnerAsyncResult = body != null
            ? _http.BeginGetRequestStream(OnBeginSend, body)
            : _http.BeginGetResponse(OnResponse, null);
        }

        return context;
      }
      catch
      {
        // MAKE SURE of cleanup here...
        PostCleanup(false);
        throw;
      }
    }

    /// <summary>
    /// Execute the request asynchronously without a request body.
    /// </summary>
    /// <see cref="ContentType"/>
    /// <see cref="ContentType_Form"/>
    /// <see cref="ContentType_Xml"/>
    /// <see cref="ContentType_Json"/>
    /// <returns>the AsyncRpcContext. The .WaitHandle will be signaled when complete.</returns>
    public AsyncRpcContext SendAsync(
      )
    {
      return SendAsync(null);
    }

    /// <summary>
    /// Complete the asynchronous request and return the resulting status-code.
    /// </summary>
    /// <returns>the resulting HttpStatusCode.</returns>
    public HttpStatusCode CompleteAsync()
    {
      _completed = true;
      if (LastError != null)
      {
        throw LastError;
      }
      return _statusCode;
    }

    private string _authString;

    private void OnBeginSend(IAsyncResult ar)
    {
      try
      {
        object body = ar.AsyncState;
        if (body != null)
        {
          using (var requestStream = _http.EndGetRequestStream(ar))
          {
            Stream postStream;
            if (CompressPostedData)
            {
              postStream = new GZipStream(requestStream, CompressionMode.Compress);
            }
            else
            {
              postStream = requestStream;
            }

            using (postStream)
            {
              if (body is byte[])
              {
                var buffer = (byte[])body;
                postStream.Write(buffer, 0, buffer.Length);
              }
              else if (body is string || body is StringBuilder)
              {
                using (var writer = new StreamWriter(postStream, new UTF8Encoding(false)))
                {
                  writer.Write(body.ToString());
                }
              }
              else if (body is XmlNode)
              {
                using (var writer = new StreamWriter(postStream, new UTF8Encoding(false)))
                {
                  writer.Write(((XmlNode)body).OuterXml);
                }
              }
              else if (body is MultipartBody)
              {
                ((MultipartBody)body).WriteToStream(postStream);
              }
              else switch (ContentType)
                {
                  case ContentType_Form:
                    _WriteUrlParms(postStream, body);
                    break;
                  case ContentType_Xml:
                    _WriteXmlParm(postStream, body);
                    break;
                  case ContentType_Json:
                    _WriteJsonParm(postStream, body);
                    break;
                }
              if (postStream.CanWrite) postStream.Flush();
            }
          }
        }

        
        lock (_context)
        {
          _context.InnerAsyncResult = _http.BeginGetResponse(OnResponse, null);
        }
      }
      catch (Exception ex)
      {
        LastError = ex;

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
        var httpResponse = (HttpWebResponse)_http.EndGetResponse(ar);

        ProcessResponse(httpResponse, null);
      }
      catch (WebException wex)
      {
        var httpResponse = wex.Response as HttpWebResponse;

        if (wex.Status == WebExceptionStatus.ProtocolError && httpResponse != null)
        {
          try
          {
            ProcessResponse(httpResponse, wex);
          }
          catch (Exception ex)
          {
            LastError = ex;
          }
        }
        else
        {
          LastError = wex;
        }
      }
      catch (Exception ex)
      {
        LastError = ex;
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
    /// substitutable virtual method for parsing the HttpWebResponse
    /// </summary>
    /// <param name="response">the response to parse.</param>
    /// <param name="firstException">WebException, if any, encountered during initial request.</param>
    public virtual void ProcessResponse(HttpWebResponse response, WebException firstException)
    {
      _statusCode = response.StatusCode;

      if (ErrorOnUnexpectedStatus)
      {
        var found = false;
        foreach (var statusCode in ExpectedReturnCodes)
        {
          if (statusCode == _statusCode)
          {
            found = true;
            break;
          }
        }

        if (!found)
        {
          response.Close();
          if (firstException != null)
          {
            LastError = firstException;
            return;
          }
          LastError = new WebException(string.Format("Unexpected HttpStatus Received: {0} '{1}'", (int)_statusCode, _statusCode), null, WebExceptionStatus.ProtocolError, response);
          return;
        }
      }

      if (!string.IsNullOrEmpty(response.ContentType))
      {
        // strip encoding if provided.
        ResponseType = response.ContentType.Split(';')[0];

        using (var responseStream = response.GetResponseStream())
        {
          if (responseStream != null)
          {

            var stream = response.ContentEncoding.ToLower().Contains("gzip") ?
              new GZipStream(responseStream, CompressionMode.Decompress) :
              response.ContentEncoding.ToLower().Contains("deflate") ?
              new DeflateStream(responseStream, CompressionMode.Decompress) :
              responseStream;

            using (stream)
            using (var sr = new StreamReader(stream))
            {
              _responseText = sr.ReadToEnd();
            }
          }
        }
      }

      response.Close();
    }

    #region ResponseText / Type

    ///<summary>
    /// The Content-Type received from the router.
    ///</summary>
    public string ResponseType { get; protected set; }

    private bool _completed;
    private string _responseText;

    /// <summary>
    /// Gets the string representation of the response text.
    /// CompleteAsync() needs to be called before accessing this property.
    /// </summary>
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

    #endregion

    public Exception LastError { get; protected set; }


    #region Xml Response

    private XmlDocument _xmlResult;

    /// <summary>
    /// Gets the XML representation of the ResponseText
    /// CompleteAsync() needs to be called before accessing this property.
    /// </summary>
    public XmlDocument ResponseXml
    {
      get
      {
        if (!ResponseType.EndsWith("/xml"))
        {
          throw new InvalidCastException("cannot get xml from non-xml response");
        }

        if (_xmlResult == null)
        {
          _xmlResult = new XmlDocument();
          _xmlResult.LoadXml(ResponseText);
        }

        return _xmlResult;
      }
    }

    #endregion

    #region Json Response

    private JsonData _jsonResut;

    /// <summary>
    /// Gets the JSON representation of the ResponseText
    /// CompleteAsync() needs to be called before accessing this property.
    /// </summary>
    public JsonData ResponseJson
    {
      get
      {
        if (!ResponseType.EndsWith("/json"))
        {
          throw new InvalidCastException("cannot get json from non-json response");
        }

        if (_jsonResut == null)
        {
          _jsonResut = JsonMapper.ToObject(ResponseText);
        }

        return _jsonResut;
      }
    }

    #endregion

    #region Response Object deserialization

    /// <summary>
    /// When it comes down to it, we all just want to get this damned thing into an object.
    /// </summary>
    /// <typeparam name="TResult">The type to parse into.</typeparam>
    /// <returns>The object, obviously.</returns>
    public TResult GetResponseObject<TResult>()
    {
      if (ResponseType.Contains("/xml"))
      {
        // first order of business is to make the object
        using (var sr = new StringReader(ResponseText))
        {
          // new outputs from armada can have arbitrary objects in MessageContainer.
          var knownTypes = new List<Type>();
          if (typeof(TResult).IsArray) knownTypes.Add(typeof(TResult).GetElementType());
          var ser = XmlSerializerHelper.GetSerializer(typeof(TResult), knownTypes.ToArray());
          return (TResult)ser.Deserialize(sr);
        }
      }
      if (ResponseType.Contains("/json"))
      {
        return JsonMapper.ToObject<TResult>(ResponseText);
      }
      throw new InvalidCastException("object deserialization is only supported from xml and json");
    }

    #endregion

    #region private members

    HttpWebRequest _http;
    
    /// <summary>
    /// The status-code from the response.
    /// </summary>
    protected HttpStatusCode _statusCode;    
    AsyncRpcContext _context;

    #endregion



    #region url param support methods

    static void _WriteUrlParms(Stream requestStream, object obj)
    {
      if (obj == null) return;

      var properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);

      using (var sw = new StreamWriter(requestStream, Encoding.ASCII))
      {
        for (int parmIdx = 0; parmIdx < properties.Length; ++parmIdx)
        {
          if (parmIdx > 0) sw.Write('&');
          sw.Write(Uri.EscapeUriString(properties[parmIdx].Name));
          sw.Write('=');
          sw.Write(Uri.EscapeDataString((properties[parmIdx].GetValue(obj, null) ?? "").ToString()));
        }
      }
    }

    static void _WriteXmlParm(Stream requestStream, object obj)
    {
      if (obj == null) return;

      using (var sw = new StreamWriter(requestStream, new UTF8Encoding(false)))
      {
        var ser = XmlSerializerHelper.GetSerializer(obj.GetType());
        ser.Serialize(sw, obj);
      }
    }

    static void _WriteJsonParm(Stream requestStream, object obj)
    {
      if (obj == null) return;

      using (var sw = new StreamWriter(requestStream, new UTF8Encoding(false)))
      {
        var s = JsonMapper.ToJson(obj);
        sw.Write(s);
      }
    }

    #endregion

    #region Async cleanup

    void PreCleanup()
    {
      _xmlResult = null;
      _jsonResut = null;
      _completed = false;

      _statusCode = 0;
      _responseText = null;
      ResponseType = null;
      LastError = null;
    }


    void PostCleanup(bool setWaitHandle)
    {
      var context = _context;
      _http = null;
      _context = null;

      if (setWaitHandle)
      {
        if (context != null)
        {
          context.SetComplete();
        }
      }
    }

    #endregion
  }
}
