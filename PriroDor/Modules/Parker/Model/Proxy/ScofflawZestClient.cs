/*
 * Handles the scofflaw download reply. It checks the status against ExpectedReturnCodes, calls
 * OnBeforeResponseParse, undoes gzip or deflate encoding and parses the JSON body with LitJson
 * into a ScofflawJW tree. Because ScofflawJW.Add forwards each array element as it is read,
 * records reach the proxy while the stream is still being parsed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using LitJson;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy
    {
    public class ScofflawZestClient : ZestClient
        {
        /// <summary>
        /// Root of the last parsed reply, read for x_serial.
        /// </summary>
        public ScofflawJW ScofflawJsonWrapper;
        public Action<HttpStatusCode> OnBeforeResponseParse;

        public override void ProcessResponse (HttpWebResponse response, WebException firstException)
            {
            _statusCode = response.StatusCode;
                {
                // When ErrorOnUnexpectedStatus is set, a status outside ExpectedReturnCodes is
                // recorded in LastError and the method returns, skipping the hook and parsing. The
                // exception passed in is preferred over a new one.
                if (ErrorOnUnexpectedStatus)
                    {
                    bool expectedStatus = false;
                    foreach (var code in ExpectedReturnCodes)
                        {
                        if (code == _statusCode)
                            {
                            expectedStatus = true;
                            break;
                            }
                        }

                    if (expectedStatus == false)
                        {
                        if (firstException != null)
                            {
                            LastError = firstException;
                            }

                        else
                            {
                            // For example, a 500 reply gives "Unexpected HttpStatus Received: 500
                            // 'InternalServerError'".
                            LastError = new WebException (
                                string.Format(
                                    "Unexpected HttpStatus Received: {0} '{1}'", 
                                    (int) _statusCode,
                                    _statusCode),
                                null,
                                WebExceptionStatus.ReceiveFailure,
                                response);
                            }

                        return;
                        }
                    }

                // Runs before the body is read, so ScofflawProxy can replace its file before
                // records are appended.
                if (OnBeforeResponseParse != null)
                    {
                    OnBeforeResponseParse (_statusCode);
                    }

                // Only a reply with a content type is parsed. Its parameters are dropped, so
                // "text/json; charset=utf-8" becomes "text/json".
                if (string.IsNullOrEmpty (response.ContentType) == false)
                    {
                    // Parse the response into a data structure
                    ResponseType = response.ContentType.Split (';') [0];
                    using (Stream responseStream = response.GetResponseStream())     // open the response stream
                        {
                        if (responseStream != null)
                            {
                            Stream contentStream;

                            // Matching is case-insensitive and by substring, so "GZIP" is
                            // decompressed too.
                            if (response.ContentEncoding.ToLower().Contains ("gzip"))
                                {
                                contentStream = new GZipStream (responseStream, CompressionMode.Decompress);
                                }

                            else if (response.ContentEncoding.ToLower().Contains ("deflate"))
                                {
                                contentStream = new DeflateStream (responseStream, CompressionMode.Decompress);
                                }

                            else
                                {
                                contentStream = responseStream;
                                }

                            using (contentStream)
                                {
                                using (var reader = new StreamReader (contentStream))
                                    {
                                    // The factory makes every node a ScofflawJW.
                                    ScofflawJsonWrapper =
                                        (ScofflawJW) JsonMapper.ToWrapper (
                                            () => new ScofflawJW(),
                                            new JsonReader (reader));
                                    }
                                }
                            }
                        }
                    }

                response.Close();
                }
            }
        }
    }
