/*
 * Shows device diagnostics as one list of rows: IP address, program version, and five further rows
 * that start blank, plus a Print Test button. Only the IP and the version are filled in here. The
 * other rows and the button are public fields, so the rows must be created in
 * SetCurrentViewContent before anything fills them or handles the button.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Cybelor.EvraRen.AndroidUI;
using Cybelor.EvraRen.AndroidUI.DynamicList;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Utility;
using Java.Net;
using Java.Util;
using Org.Apache.Http.Conn.Util;

namespace Cybelor.PriroDor.Mobile.Shell.View.Diagnostics
{
    [Activity(Label = "Diagnostics")]
    public class DiagnosticsView : MicroFormView
    {
        public PropertyView CurrentIp;
        public PropertyView ProgramVersion;
        public PropertyView LastConfigDownload;
        public PropertyView DeviceID;
        public PropertyView ProxyServerName;
        public PropertyView BaseURI;
        public PropertyView CurrentTime;
        public ButtonListItem PrintTest;
        
        protected override void SetCurrentViewContent()
        {
            base.SetCurrentViewContent();
            SetContentView(Resource.Layout.Diagnostics_Portrait);

            //Since the PropertyView can only be set in code, define all the fields dynamic
            var lstPropertyView = FindViewById<ListView>(Resource.Id.PropertyViewList);
            //Set values for IP Address and Version

            CurrentIp = new PropertyView(this, "IP Address", GetIpAddress());
            ProgramVersion = new PropertyView(this, "Program version #", FileSystemHelper.GetCurrentVersion());
            // These rows start empty; their public fields are the only way for other code to show
            // values in them.
            LastConfigDownload = new PropertyView(this, "Last Download", "");
            DeviceID = new PropertyView(this, "Device ID", "");
            ProxyServerName = new PropertyView(this, "Proxy", "");
            BaseURI = new PropertyView(this, "Base URI", "");
            CurrentTime = new PropertyView(this, "Device Time", "");
            PrintTest = new ButtonListItem(this) { Text = "Print Test"};

            var FormData = new List<Android.Views.View>()
                               {
                                   CurrentIp,
                                   ProgramVersion,
                                   LastConfigDownload,                                   
                                   DeviceID,
                                   ProxyServerName,
                                   BaseURI,
                                   CurrentTime,
                                   PrintTest
                               };
            lstPropertyView.Adapter = new DynamicDataAdapter(this, FormData);
        }

        public static string GetIpAddress()
        {
            try
            {
                var enumeratedInterfaces = NetworkInterface.NetworkInterfaces;
                while (enumeratedInterfaces.HasMoreElements)
                {
                    var networkInterface = (NetworkInterface)enumeratedInterfaces.NextElement();
                    var addresses = networkInterface.InetAddresses;
                    while (addresses.HasMoreElements)
                    {
                        var inetAddress = (InetAddress)addresses.NextElement();

                        if (!inetAddress.IsLoopbackAddress && inetAddress.HostAddress != "127.0.0.1")
                        {
                            var ip = inetAddress.HostAddress.ToUpper();
                            if (InetAddressUtils.IsIPv4Address(ip))
                                return ip;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
            }

            return "";
        }
    }
}
