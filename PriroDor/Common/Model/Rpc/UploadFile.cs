using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Common.Model.Rpc
{
     /// <summary>
     /// Encapsulates an uploaded file to be transmitted as part of a REST 
     /// call.
     /// </summary>
     public class UploadFile
     {
          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceData">Input data to be uploaded.</param>
          /// <param name="destFileName">Remote file name.</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public UploadFile(Stream sourceData, string destFileName, string fieldName, string contentType)
          {
               Data = sourceData;
               FieldName = fieldName;
               FileName = destFileName;
               ContentType = contentType;
          }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceData">Input data to be uploaded.</param>
          /// <param name="fieldName">The name of the form field.</param>
          /// <param name="contentType">The content-type of the form field.</param>
          public UploadFile(Stream sourceData, string fieldName, string contentType)
               : this(sourceData, fieldName, fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceBytes">Input data to be uploaded.</param>
          /// <param name="fieldName">The name of the form field.</param>
          /// <param name="contentType">The content-type of the form field.</param>
          public UploadFile(byte[] sourceBytes, string fieldName, string contentType)
               : this(new MemoryStream(sourceBytes), fieldName, fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceFile">Source file path to be uploaded</param>
          /// <param name="destFileName">Remote file name.</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public UploadFile(string sourceFile, string destFileName, string fieldName, string contentType)
               : this(File.OpenRead(sourceFile), destFileName, fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceFile">Source file path to be uploaded</param>          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public UploadFile(string sourceFile, string fieldName, string contentType)
               : this(File.OpenRead(sourceFile), Path.GetFileName(sourceFile), fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceFile">Source file path to be uploaded</param>
          public UploadFile(string sourceFile)
               : this(File.OpenRead(sourceFile), Path.GetFileName(sourceFile), Path.GetFileNameWithoutExtension(sourceFile), "application/octet-stream")
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="objectToSerialize">An object to serialize and transmit as the MimePart body</param>
          /// <param name="destFileName">Remote file name.</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public UploadFile(Object objectToSerialize, string destFileName, string fieldName, string contentType)
               : this(new MemoryStream(), destFileName, fieldName, contentType)
          {
               SerializeObject(objectToSerialize, Data);
               Data.Position = 0;
          }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="objectToSerialize">A string containing text to be used as the MimePart body</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public UploadFile(Object objectToSerialize, string fieldName, string contentType)
               : this(objectToSerialize, fieldName, fieldName, contentType)
          { }

          protected UploadFile() { }


          /// <summary>
          /// Input data to be uploaded.
          /// </summary>
          public Stream Data { get; protected set; }

          /// <summary>
          /// Remote field name
          /// </summary>
          public string FieldName { get; protected set; }

          /// <summary>
          /// Remote file name
          /// </summary>
          public string FileName { get; protected set; }

          /// <summary>
          /// Content type of the source data
          /// </summary>
          public string ContentType { get; protected set; }

          protected void SerializeObject(Object obj, Stream writeTo)
          {
               if (ContentType.Contains("/xml"))
               {
                    var serializer = XmlSerializerHelper.GetSerializer(obj.GetType());
                    serializer.Serialize(writeTo, obj);
               }
               else
               {
                    // [NOTE] Do not use DataContractJsonSerializer on CF!
                    var json = LitJson.JsonMapper.ToJson(obj);
                    var jsonBytes = Encoding.ASCII.GetBytes(json);
                    writeTo.Write(jsonBytes, 0, jsonBytes.Length);
               }
          }
     }

     /// <summary>
     /// Encapsulates a gzip compressed upload file field to be transmitted as part of a REST 
     /// call.
     /// </summary>
     public class GZipUploadFile : UploadFile
     {
          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceData">Input data to be uploaded.</param>
          /// <param name="destFileName">Remote file name.</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public GZipUploadFile(Stream sourceData, string destFileName, string fieldName, string contentType)
          {
               Data = new MemoryStream();
               if (sourceData != null)
               {
                    using (var gz = new System.IO.Compression.GZipStream(Data, System.IO.Compression.CompressionMode.Compress, true))
                    {
                         byte[] bytes = new byte[8192];
                         int length;
                         while (0 < (length = sourceData.Read(bytes, 0, bytes.Length)))
                         {
                              gz.Write(bytes, 0, length);
                         }
                    }
                    Data.Position = 0;
               }

               FieldName = fieldName;
               FileName = destFileName;
               ContentType = contentType.Contains("gzip") ? contentType : contentType + "; gzip";
          }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceData">Input data to be uploaded.</param>
          /// <param name="fieldName">The name of the form field.</param>
          /// <param name="contentType">The content-type of the form field.</param>
          public GZipUploadFile(Stream sourceData, string fieldName, string contentType)
               : this(sourceData, fieldName, fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceBytes">Input data to be uploaded.</param>
          /// <param name="fieldName">The name of the form field.</param>
          /// <param name="contentType">The content-type of the form field.</param>
          public GZipUploadFile(byte[] sourceBytes, string fieldName, string contentType)
               : this(new MemoryStream(sourceBytes), fieldName, fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceFile">Source file path to be uploaded</param>
          /// <param name="destFileName">Remote file name.</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public GZipUploadFile(string sourceFile, string destFileName, string fieldName, string contentType)
               : this(new MemoryStream(File.ReadAllBytes(sourceFile)), destFileName, fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="GZipUploadFile" />.
          /// </summary>
          /// <param name="sourceFile">Source file path to be uploaded</param>          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public GZipUploadFile(string sourceFile, string fieldName, string contentType)
               : this(new MemoryStream(File.ReadAllBytes(sourceFile)), Path.GetFileName(sourceFile), fieldName, contentType)
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="sourceFile">Source file path to be uploaded</param>
          public GZipUploadFile(string sourceFile)
               : this(new MemoryStream(File.ReadAllBytes(sourceFile)), Path.GetFileName(sourceFile), Path.GetFileNameWithoutExtension(sourceFile), "application/octet-stream")
          { }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="objectToSerialize">An object to serialize and transmit as the MimePart body</param>
          /// <param name="destFileName">Remote file name.</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public GZipUploadFile(Object objectToSerialize, string destFileName, string fieldName, string contentType)
               : this((Stream)null, destFileName, fieldName, contentType)
          {
               using (var gz = new System.IO.Compression.GZipStream(Data, System.IO.Compression.CompressionMode.Compress, true))
               {
                    SerializeObject(objectToSerialize, gz);
               }
               Data.Position = 0;
          }

          /// <summary>
          /// Initializes a new instance of <see cref="UploadFile" />.
          /// </summary>
          /// <param name="objectToSerialize">A string containing text to be used as the MimePart body</param>
          /// <param name="fieldName">Form field name.</param>
          /// <param name="contentType">Form field content-type.</param>
          public GZipUploadFile(Object objectToSerialize, string fieldName, string contentType)
               : this(objectToSerialize, fieldName, fieldName, contentType)
          { }

     }
}
