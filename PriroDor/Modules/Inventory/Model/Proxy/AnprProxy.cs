/*
 * Sends camera frames as JPEG over HTTP POST to a plate-recognition server and publishes the US
 * and Canadian plates it finds in an AnprResponseNotification. On registration it reads the "lpr"
 * config section; only "server" mode changes the URL, device ID and timeout. ProcessBitmap counts
 * each frame as in flight and starts an async upload, guarded by an abort timer. OnGotResponse
 * parses the XML reply. Each failure path that is reached lowers the count again and sends an
 * empty response. An unauthorized reply sends an invalid-license notification instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.IO;
using System.Xml;

using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.EvraRen.Utility;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.PriroDor.Mobile.Common.View;
using ParkingLib.Stalls;
using Cybelor.PriroDor.Mobile.Common.Model.VO;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy
{
	public class AnprProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
	{
		/// <summary>
		/// Defaults used when there is no lpr section or it is not in server mode.
		/// </summary>
		string _url = "http://anpr1.parking.example:2020/lpr/process";
		int _timeout = 10000;
		/// <summary>
		/// Number of frames sent but not yet finished. It is changed with Interlocked because the
		/// callbacks run on other threads.
		/// </summary>
		int _frameCount;
		public int FrameCount { get { return _frameCount; } }

		string _deviceID;

		public override void OnRegister()
		{
			base.OnRegister();
			SetupServer();
		}

		private void SetupServer()
		{
			var sysConfig = Facade.RetrieveProxy<SystemConfigProxy>();
			XmlElement lprConfig = sysConfig.GetConfigSection("lpr");
			if (lprConfig == null) return;
			// Any mode other than "server" (compared in lower case) keeps the defaults and leaves
			// _deviceID null, so no dvc parameter is sent.
			string mode = lprConfig.GetAttribute("mode") ?? "";
			if (mode.ToLower() == "server")
			{
				_deviceID = sysConfig.DeviceID;
				string url = lprConfig.GetAttribute("serverUri");
				if (!String.IsNullOrEmpty(url)) _url = url;
				var timeout = lprConfig.GetAttribute("timeout");
				if (!String.IsNullOrEmpty(timeout))
				{
					// TryParse sets _timeout to 0 on failure, so the old value is put back; e.g.
					// "abc" keeps 10000.
					int retainPrevious = _timeout;
					if (!int.TryParse(timeout, out _timeout))
					{
						_timeout = retainPrevious;
					}
				}
			}
		}

		public void ProcessBitmap(byte[] imageBytes, bool highRes)
		{
			// Counted before any work, so FrameCount includes this frame until a callback or catch
			// lowers it.
			Interlocked.Increment(ref _frameCount);
			
			try
			{
				// Builds e.g. "…/lpr/process?id=123456&dvc=D1&h=6", with the current tick count as
				// id.
				string url = _url + "?id=" + Environment.TickCount;
				if (!String.IsNullOrEmpty(_deviceID)) url += "&dvc=" + _deviceID;
				if (highRes) url += "&h=6";
				HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(url);
				httpReq.AllowWriteStreamBuffering = true;
				httpReq.Method = "POST";
				httpReq.ContentType = "image/jpeg";
				httpReq.ContentLength = imageBytes.Length;
				httpReq.Timeout = _timeout;
				// HttpWebRequest.Timeout does not cover the Begin/End calls, so this one-shot
				// timer aborts the request after _timeout milliseconds. It is disposed once the
				// response callback runs.
				Timer abortTimer = new Timer(state => ((HttpWebRequest)state).Abort(), httpReq, _timeout, Timeout.Infinite);
				httpReq.BeginGetRequestStream(ar =>
				{
					try
					{
						using (var reqStream = httpReq.EndGetRequestStream(ar))
						{
							reqStream.Write(imageBytes, 0, imageBytes.Length);
						}
						// start the asynchronous operation to get the response
						httpReq.BeginGetResponse(r => { abortTimer.Dispose(); OnGotResponse(r); }, httpReq);
					}
					catch (Exception err)
					{
						// A failure while sending the body lowers the count and sends an empty
						// notification (Success false, Plates null).
						DebugLog.WriteException(err);
						Interlocked.Decrement(ref _frameCount);
						SendNotification(new AnprResponseNotification());
					}
				}, null);
			}
			catch (Exception)
			{
				// open failure
				SendNotification(new AnprResponseNotification());
				Interlocked.Decrement(ref _frameCount);
			}
		}

		private void OnGotResponse(IAsyncResult ar)
		{
			try
			{
				// The request comes back as the async state passed to BeginGetResponse.
				HttpWebRequest req = (HttpWebRequest)ar.AsyncState;
				using (WebResponse resp = req.EndGetResponse(ar))
				{
					using (Stream stream = resp.GetResponseStream())
					{
						using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
						{
							XmlDocument doc = new XmlDocument();
							doc.XmlResolver = null;
							doc.Load(sr);
							// Keeps only plate elements under the root result whose country is US
							// or CA. For example, a US plate "ABC123" and an MX plate yield
							// ["ABC123"]. No matches still report Success true with an empty
							// array.
							XmlNodeList plateDataList = doc.SelectNodes("/result/plate[@country='US' or @country='CA']");
							List<string> plates = (from XmlElement plate in plateDataList select plate.GetAttribute("text")).ToList();
							SendNotification(new AnprResponseNotification(plates.ToArray(), true));
						}
					}
				}
			}
			catch (WebException exception)
			{
				// The exception is logged here only when SetNetworkStatus(false) returns true.
				if (NetworkProxy.SetNetworkStatus(false))
				{
					DebugLog.WriteException(exception);
				}
				
				bool unauthorized = ProxyServiceHelper.Unauthorized( exception);
				if (exception.Response != null) exception.Response.Close();
				// An unauthorized reply sends the license notification instead of a plate
				// response. The finally block still lowers the count.
				if (unauthorized)
				{
					SendNotification(new ShellInvalidLicenseNotification());
					return;
				}

				SendNotification(new AnprResponseNotification());
				DebugLog.WriteException(exception);
			}
			catch (Exception exception)
			{
				DebugLog.WriteException(exception);
				SendNotification(new AnprResponseNotification());
			}
			finally
			{
				// Runs for every response callback, including the early return above, so each
				// answered frame is counted down once.
				Interlocked.Decrement(ref _frameCount);
			}
		}
	}

	/// <summary>
	/// Carries recognized plates to listeners. The parameterless form means failure: Success is
	/// false and Plates is null, so listeners must check Plates before using it.
	/// </summary>
	public class AnprResponseNotification : Notification
	{
		public static string NAME = "AnprResponseNotification";
		public string[] Plates;
		public AnprResponseNotification() : base(NAME) { }
		public bool Success { get; set; }
		public AnprResponseNotification(string[] plates, bool success) : base(NAME) { Plates = plates; Success = success; }
	}
}
