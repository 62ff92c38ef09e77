/*
 * Serializes a multipart/form-data body. Form fields and upload files are collected on the
 * instance. WriteToStream then wraps each one as a private MimePart, writes that part's
 * boundary-and-header block, copies its data stream and ends with the closing boundary. Form
 * fields are written before files, each group in collection order. The Boundary is fixed at
 * construction and must match the boundary in the request's Content-Type header. Upload file
 * streams are disposed as they are written, so they cannot be read again.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Cybelor.PriroDor.Mobile.Common.Model.Rpc
{
     /// <summary>
     /// Represents a a multi-part message body to be sent with the Rpc Call
     /// </summary>
     public class MultipartBody
     {
          /// <summary>
          /// Initializes an instance of MultipartMessage
          /// </summary>
          public MultipartBody()
          {
               FormItems = new NameValueCollection();
               Files = new List<UploadFile>();
               // Ten dashes followed by the current UTC ticks in lowercase hex, e.g. ticks of 255
               // would give "----------ff"; two bodies created within the same tick share a
               // boundary.
               Boundary = "----------"+DateTime.UtcNow.Ticks.ToString("x");
          }

          /// <summary>
          /// Contains multi-part message body form items.
          /// </summary>
          public NameValueCollection FormItems { get; private set; }

          /// <summary>
          /// A collection of data to be transmitted as part of the multi-part
          /// message body.
          /// </summary>
          /// <remarks>http://www.odata.org/developers/protocols/multipart-requests</remarks>
          public IList<UploadFile> Files { get; private set; }

          /// <summary>
          /// The message body ID (as per RFC multi-part message specification)
          /// </summary>
          /// <remarks>http://www.freesoft.org/CIE/RFC/1521/7.htm</remarks>
          public string Boundary { get; private set; }

          /// <summary>
          /// Writes the multi-part message body to the output stream.
          /// </summary>
          /// <param name="outStream">The actual request stream.</param>
          /// <remarks>http://www.odata.org/developers/protocols/multipart-requests </remarks>
          internal void WriteToStream(Stream outStream)
          {
               // Declared outside the try so the catch can dispose the stream of every part built
               // so far.
               List<MimePart> parts = new List<MimePart>();
               try
               {
                    // generate stream parts for simple form fields
                    foreach (string key in FormItems.AllKeys)
                    {
                         StringMimePart part = new StringMimePart();
                         part.Headers["Content-Disposition"] = "form-data; name=\"" + key + "\"";
                         // For a key added more than once, the NameValueCollection indexer returns
                         // all of its values joined by commas, so they go out as a single part.
                         part.StringData = FormItems[key];
                         parts.Add(part);
                    }

                    // generate stream parts for binary data
                    foreach (UploadFile file in Files)
                    {
                         StreamMimePart part = new StreamMimePart();
                         // Reading Length requires a stream that supports it. The header carries
                         // the whole stream length, while the copy below starts from the stream's
                         // current position.
                         part.Headers["Content-Length"] = file.Data.Length.ToString();
                         part.Headers["Content-Disposition"] = "form-data; name=\"" + file.FieldName + "\"; filename=\"" + file.FileName + "\"";
                         part.Headers["Content-Type"] = file.ContentType;
                         part.SetStream(file.Data);
                         parts.Add(part);
                    }

                    // The closing boundary "--" + Boundary + "--" plus CRLF marks the end of the
                    // body.
                    byte[] bytesTerminalBoundary = Encoding.ASCII.GetBytes("--"+Boundary+"--\r\n");
                    byte[] bytesCrLf = Encoding.ASCII.GetBytes("\r\n");
                    foreach (MimePart part in parts)
                    {
                         // Must run before Header is read; until then Header is null.
                         part.GenerateHeaderFooterData(Boundary);
                         outStream.Write(part.Header, 0, part.Header.Length);
                         // The using disposes each part's stream once it is copied, and that
                         // includes the stream the caller passed in through UploadFile.
                         using (Stream partData = part.Data)
                         {
                              // Copies in 8192-byte chunks until Read returns 0, so large streams
                              // are never loaded whole.
                              byte[] bytes = new byte[8192];
                              int length;
                              while (0 < (length = part.Data.Read(bytes, 0, bytes.Length)))
                              {
                                   outStream.Write(bytes, 0, length);
                              }
                         }

                         // The CRLF after each part's data separates it from the next boundary
                         // line.
                         outStream.Write(bytesCrLf, 0, bytesCrLf.Length);
                    }
                    outStream.Write(bytesTerminalBoundary, 0, bytesTerminalBoundary.Length);
               }
               catch
               {
                    // On any failure, disposes the data stream of every part built so far, then
                    // rethrows; streams already disposed inside the loop are disposed again.
                    foreach (MimePart part in parts)
                    {
                         if (part.Data != null) part.Data.Dispose();
                    }
                    throw;
               }

          }

          /// <summary>
          /// Base for one body part: it holds the part's headers and, after
          /// GenerateHeaderFooterData, the encoded header block.
          /// </summary>
          private abstract class MimePart
          {
               private readonly NameValueCollection _headers = new NameValueCollection();
               private byte[] _header;

               public abstract Stream Data { get; }
               public NameValueCollection Headers { get { return _headers; } }
               public byte[] Header { get { return _header; } }

               /// <summary>
               /// Builds "--boundary", then each header as "Name: value" on its own line, then an
               /// empty line, and stores it ASCII-encoded in Header. Line ends come from
               /// AppendLine, i.e. the environment's newline, and non-ASCII characters become '?'.
               /// </summary>
               public void GenerateHeaderFooterData(string boundary)
               {
                    StringBuilder stringData = new StringBuilder();
                    stringData.Append("--");
                    stringData.Append(boundary);
                    stringData.AppendLine();
                    foreach (string key in _headers.AllKeys)
                    {
                         stringData.Append(key);
                         stringData.Append(": ");
                         stringData.AppendLine(_headers[key]);
                    }
                    stringData.AppendLine();

                    _header = Encoding.ASCII.GetBytes(stringData.ToString());
               }
          }

          private class StringMimePart : MimePart
          {
               // ------------------------MULTIPART FORM BOUNDARY
               // Content-Disposition: form-data; name="field"
               //
               // meh
               private Stream _data;
               public string StringData
               {
                    set
                    {
                         // Text is ASCII-encoded into a new MemoryStream, so non-ASCII characters
                         // become '?'; a null value makes GetBytes throw.
                         _data = new MemoryStream(Encoding.ASCII.GetBytes(value));
                    }
               }

               public override Stream Data { get { return _data; } }
          }

          private class StreamMimePart : MimePart
          {
               // ------------------------MULTIPART FORM BOUNDARY
               // Content-Disposition: form-data; name="fileOne"; filename="m1-hand-thumb.jpg"
               // Content-Type: application/octet-stream
               //
               // ....JFIF.....d.d...REv17....Exif..MM.*..........((............1.........2...........i................d.......d..Adobe.d......................."......
               private Stream _data;
               public void SetStream(Stream stream)
               {
                    // Keeps the caller's stream itself, not a copy; WriteToStream disposes it
                    // after writing.
                    _data = stream;
               }
               public override Stream Data { get { return _data; } }
          }
     }
}
