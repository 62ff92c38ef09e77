using System;
using System.Collections.Generic;
using System.Net;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Gps;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.Model.VO;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class GpsProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        public class GpsPositionChangedNotification : Notification
        {
            public static string NAME = "Proxy/Gps/Position_Changed";

            public GpsPositionChangedNotification(IGpsPosition position)
                : base(NAME, position)
            {
            }
            public IGpsPosition Position
            {
                get { return (IGpsPosition)Body; }
            }
        }
        private GPSDataBinaryFile _gpsBinaryFile;
        private IGpsPosition _lastPosition;
        private DateTime _lastNote;
        private ZestClient _zest_GpsService;
        public override void OnRegister()
        {
            base.OnRegister();
            var fileSys = Facade.RetrieveProxy<FileSystemProxy>();
            _gpsBinaryFile = new GPSDataBinaryFile(fileSys.GetDataFilePath("GPSData"), typeof (GPSDataDC));
            _gpsBinaryFile.Open();
            _zest_GpsService = new ZestClient
                                   {
                                       ContentType = "multipart/form-data",
                                       CompressPostedData = true
                                   };
            ProxyServiceHelper.SetupZestClient(_zest_GpsService, "Ping.ashx/UploadGpsData");
        }
        public override void OnRemove()
        {
            base.OnRemove();
            _gpsBinaryFile.Close();
        }
        public void Start()
        {
            _lastNote = DateTime.MinValue;
        }
        public void AddNewGpsPosition()
        {
            if (Position == null)
            {
                return;
            }
            if (_lastPosition == null ||
                (_lastPosition != null && _lastPosition.Latitude != Position.Latitude && _lastPosition.Longitude != Position.Longitude
                && _gpsBinaryFile.RecordCount < 1000))
            {
                _lastPosition = Position;
                lock (_gpsBinaryFile)
                {
                    _gpsBinaryFile.AppendRecord(new GPSDataDC
                                                    {
                                                        DateRecorded = DateTime.UtcNow,
                                                        Latitude = Convert.ToDecimal(Position.Latitude),
                                                        Longitude = Convert.ToDecimal(Position.Longitude),
                                                        DeviceID = Facade.RetrieveProxy<SystemConfigProxy>().DeviceID
                                                    });
                }
            }
        }
        public IGpsPosition Position { get; private set; }
        public IGpsDeviceState DeviceState { get; private set; }
        public void UploadGpsData()
        {
            lock (_gpsBinaryFile)
            {
                try
                {
                    var data = new List<GPSDataVO>();
                    if (_gpsBinaryFile.RecordCount == 0)
                    {
                        return;
                    }
                    _gpsBinaryFile.TransactionBegin();
                    foreach (GPSDataDC dataDC in _gpsBinaryFile)
                    {
                        data.Add(new GPSDataVO(dataDC));
                        _gpsBinaryFile.DeleteRecord(dataDC.RecordNumber);
                    }
                    var body = new MultipartBody();
                    var arrayOfData = new ArrayOfGPSData { Items = data.ToArray() };
                    body.Files.Add(new GZipUploadFile(arrayOfData, "gpsData", "text/json"));
                    var response = _zest_GpsService.Send(body);
                    if (response != HttpStatusCode.OK)
                        throw new Exception("Unable to upload Gps data to server. Server response was: " + _zest_GpsService.ResponseText);

                    _gpsBinaryFile.TransactionCommit();
                    _gpsBinaryFile.MarkAsClean();
                }
                catch (Exception ex)
                {
                    DebugLog.WriteException(ex);
                    _gpsBinaryFile.TransactionRollback();
                }
            }
        }

        public void GPSLocationChanged(object sender, LocationChangedEventArgs args)
        {
            Position = args.Position;
            if (_lastNote < DateTime.Now.AddSeconds(-30))
            {
                _lastNote = DateTime.Now;
                SendNotification(new GpsPositionChangedNotification(Position));
            }
        }
        public void GPSDeviceStateChanged(object sender, DeviceStateChangedEventArgs args)
        {
            DeviceState = args.DeviceState;
        }
    }
}
