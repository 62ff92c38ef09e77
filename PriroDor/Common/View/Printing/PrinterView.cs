/*
 * Base for Bluetooth printers: subclasses render images and test pages, while this class connects
 * over RFCOMM to the bonded device named in the registry and writes text, bytes and control codes.
 * Every write calls Open, which reuses a live connection or retries connecting, and then pushes a
 * shared close deadline five seconds out. Close starts at most one background thread, which
 * disconnects after that deadline, so consecutive jobs share one connection. CloseNow disconnects
 * at once under the same lock.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.Imaging;
using Cybelor.EvraRen.Imaging.Filters;
using Cybelor.EvraRen.Printing;
using Cybelor.EvraRen.Utility;
using Java.IO;
using UUID = Java.Util.UUID;
using Brushes = Cybelor.EvraRen.FluidUI.Controls.Brushes;

namespace Cybelor.PriroDor.Mobile.Common.View.Printing
{
	public abstract class PrinterView: IDisposable
	{
		/// <summary>
		/// Standard Bluetooth Serial Port Profile UUID, used for the printer's RFCOMM stream.
		/// </summary>
		private const string BT_COMM_UUID_STR = "00001101-0000-1000-8000-00805F9B34FB";
		/// <summary>
		/// Guards the deadline, the close thread and teardown, which callers share with the
		/// background closer.
		/// </summary>
		private readonly object _lock = new object();

		private Thread _closeThread;
		/// <summary>
		/// Disconnect deadline; every write and every Close moves it to now plus five seconds.
		/// </summary>
		private DateTime _closeThreadTime;
		/// <summary>
		/// Built on first translation from the config's codes element, with keys like "[cut]".
		/// </summary>
		private Hashtable ControlCodes;
		protected XmlElement XConfig;
		private BluetoothSocket _socket;
		public Activity ShellInstance;
		private bool _isOpen;
		private BinaryWriter _writer;

		public event EventHandler<PrinterEventArgs> PrinterEvent;

		/// <summary>
		/// Printer name stored in the registry; null when no shell activity is set.
		/// </summary>
		protected string Name
		{
			get
			{
				if (ShellInstance == null)
					return null;

				string name;
				RegistryHelper.TryGetRegistryValue(ShellInstance, "PriroDor", "PrinterName", out name);
				return name;
			}
		}

		public abstract void PrintImage(Bitmap image, int? x, int? y);

		public abstract void TestPrint();

		public void PrintImage(Bitmap image)
		{
			PrintImage(image, null, null);
		}

		public abstract bool Supports(PrintRenderTypes type);

		/// <summary>
		/// Disposing disconnects immediately instead of waiting for the close deadline.
		/// </summary>
		public virtual void Dispose()
		{
			CloseNow();
		}

		protected virtual void OnPrinterEvent(PrinterEventArgs eventArgs)
		{
			if (PrinterEvent != null)
				PrinterEvent(this, eventArgs);
		}

		public virtual void Configure(XmlElement xConfig)
		{
			XConfig = xConfig;
		}

		/// <summary>
		/// Returns an unconnected socket for the bonded device whose name matches exactly, or null
		/// when none matches or when an exception is caught and logged.
		/// </summary>
		BluetoothSocket BtConnect(string name)
		{
			var adapter = BluetoothAdapter.DefaultAdapter;
			try
			{
				DebugLog.WriteInfo("Trying to find bluetooth device: {0}.", name);
				if (adapter.BondedDevices.Any())
				{
					DebugLog.WriteInfo("Found {0} bound devices.", adapter.BondedDevices.Count);
					BluetoothDevice device = adapter.BondedDevices.Where(dvc => dvc.Name == name && dvc.BondState == Bond.Bonded).FirstOrDefault();
					if (device == null)
					{
						DebugLog.WriteInfo("Could not find device with name: {0}.", name);
						return null;
					}

					var socket = device.CreateRfcommSocketToServiceRecord(UUID.FromString(BT_COMM_UUID_STR));
					DebugLog.WriteInfo("Created socket: {0}.", socket);
					return socket;
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteException(ex);
				return null;
			}
			return null;
		}

		public virtual void ConfigureSerialPort()
		{
		}

		#region Read / Write commands

		/// <summary>
		/// Each child of codes maps its element name in brackets to its inner text after
		/// TranslateCString. Configure must run first; a repeated element name makes Hashtable.Add
		/// throw.
		/// </summary>
		void ReadControlCodes()
		{
			ControlCodes = new Hashtable();
			XmlNodeList codeNodes = XConfig.SelectNodes("codes/*");
			if (codeNodes != null)
			{
				foreach (XmlNode codeNode in codeNodes)
				{
					ControlCodes.Add("[" + codeNode.Name + "]", codeNode.InnerText.TranslateCString());
				}
			}
		}

		/// <summary>
		/// Calls BtConnect up to three times while no socket exists; an exception is logged and
		/// rethrown. If no socket results, the printer name is deleted from the registry.
		/// </summary>
		void CreateSocket()
		{
			for (int i = 0; i < 3 && _socket == null; i++)
			{
				try
				{
					if (_socket == null)
						_socket = BtConnect(Name);
				}
				catch (Exception ex)
				{
					_socket = null;
					DebugLog.WriteException(ex);
					throw;
				}
			}

			if (_socket == null)
			{
				DebugLog.WriteInfo("Deleting registry key.");
				RegistryHelper.DeleteRegistryKey(ShellInstance, "PriroDor", "PrinterName");
			}
				
		}

		/// <summary>
		/// Replaces each bracketed key: with "[cut]" mapped to X, "Hi[cut]" becomes "HiX". Keys are
		/// applied in Hashtable enumeration order.
		/// </summary>
		public virtual string TranslateControlCodes(string source)
		{
			var builder = new StringBuilder(source);

			if (ControlCodes == null)
				ReadControlCodes();

			if (ControlCodes != null)
				foreach (string key in ControlCodes.Keys)
				{
					builder.Replace(key, ControlCodes[key].ToString());
				}
			return builder.ToString();
		}

		/// <summary>
		/// Close only schedules the disconnect, so text printed soon after reuses the connection.
		/// </summary>
		public virtual void PrintText(string text)
		{
			Write(TranslateControlCodes(text));
			Close();
		}

		#endregion

		#region Misc functions
		
		/// <summary>
		/// An integer average of the channels below 192 counts as black: (200, 200, 100) averages
		/// 166, so it is black.
		/// </summary>
		public bool IsBlack(Color c)
		{
			if ((c.R + c.G + c.B)/3 < 192)
				return true;
			else
				return false;
		}

		#endregion

		#region Low level functions

		public virtual void NewLine()
		{
			Write("\r\n");
		}

		public virtual void NewLine(int count)
		{
			while (count-- > 0)
				NewLine();
		}

		public virtual bool IsOpen()
		{
			return _isOpen;
		}

		public virtual bool CanPrint
		{
			get { return true; }
		}

		/// <summary>
		/// Reuses the connection while a writer exists and the remote device is still bonded, and
		/// extends the deadline.
		/// </summary>
		public virtual bool Open()
		{
			try
			{
				if (_socket != null && _writer != null &&
					_socket.RemoteDevice != null &&
					_socket.RemoteDevice.BondState == Bond.Bonded)
				{
					//receipts may be printed at consecutive times
					UpdateCloseTimeout();
					DebugLog.WriteInfo("Socket is open, continue printing.");
					_isOpen = true;
					return true;
				}

//check if we have the socket created
				if (_socket == null)
					CreateSocket();

				bool flag = false;
				int noOfTries;
				// Tries to connect up to three times. Each failure closes the socket while
				// ignoring errors, starts discovery, creates a new socket and waits one second.
				for (noOfTries = 0; noOfTries < 3; noOfTries++)
				{
					try
					{
						if (_socket != null)
						{
							DebugLog.WriteInfo("Trying to connect to socket: {0}.", _socket);
							_socket.Connect();
							flag = true;
							break;
						}
					}
					catch (Exception)
					{
						try { _socket.Close(); } catch (Exception) { }
						_socket = null;
						BluetoothAdapter.DefaultAdapter.StartDiscovery();
						CreateSocket();
						Thread.Sleep(1000);
					}
				}

				if (flag && _socket != null)
				{
					_writer = new BinaryWriter(_socket.OutputStream);
					_isOpen = true;
					

					return true;
				}

				CloseNow();
			}
			catch (Exception ex)
			{
				DebugLog.WriteException(ex);
				_isOpen = false;
			}
			return false;
		}

		/// <summary>
		/// The text is dropped when Open fails, and the deadline is extended either way.
		/// Encoding.ASCII turns non-ASCII characters into question marks.
		/// </summary>
		public virtual void Write(string text)
		{
			if (Open())
			{
				var bytes = Encoding.ASCII.GetBytes(text);
				_writer.Write(bytes);
				_writer.Flush();
			}
			UpdateCloseTimeout();
		}

		public virtual void Write(byte[] bytes, int len)
		{

			if (Open())
			{
				Write(bytes, 0, len);
			}
			UpdateCloseTimeout();

		}

		public virtual void Write(char b)
		{
			if (Open())
			{
				_writer.Write(b);
				_writer.Flush();
			}
			UpdateCloseTimeout();
		}

		public virtual void Write(byte b)
		{
			if (Open())
			{
				_writer.Write(b);
				_writer.Flush();
			}
			UpdateCloseTimeout();
		}

		public virtual void Write(byte[] bytes)
		{
			Write(bytes, 0, bytes.Length);
		}

		public virtual void Write(byte[] bytes, int offset, int len)
		{
			if (Open())
			{
				_writer.Write(bytes, offset, len);
				_writer.Flush();
			}
			UpdateCloseTimeout();
		}

		#endregion

		#region Control and thread functions

		/// <summary>
		/// Without a socket or an open connection nothing happens. Otherwise the deadline is
		/// extended and a closer thread is started unless one is already running.
		/// </summary>
		public virtual void Close()
		{
			if (_socket == null)
				return;
			//timeout the close call
			if (_isOpen)
			{
				lock (_lock)
				{
					UpdateCloseTimeout();
					if (_closeThread == null)
					{
						_closeThread = new Thread(CloseSometime) {IsBackground = true};
						_closeThread.Start();
					}
				}
			}
		}

		public void UpdateCloseTimeout()
		{
			lock (_lock)
			{
				DebugLog.WriteInfo("Updating close timeout");
				_closeThreadTime = DateTime.Now + TimeSpan.FromSeconds(5);
			}
		}

		/// <summary>
		/// Wakes every five seconds and disconnects once past the deadline, so the link drops five
		/// to ten seconds after the last write. Passing true keeps CloseNow from aborting this
		/// thread.
		/// </summary>
		public void CloseSometime()
		{
			while (true)
			{
				Thread.Sleep(5000);
				lock (_lock)
				{
					if (DateTime.Now > _closeThreadTime)
					{
						DebugLog.WriteInfo("Closing bluetooth.");
						CloseNow(true);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Each close step logs its own errors so that later steps still run; every connection
		/// field is then cleared, so the next Open starts fresh.
		/// </summary>
		public void CloseNow(bool fromBgThread = false)
		{
			lock (_lock)
			{
				try
				{
					if (_writer != null)
					{
						_writer.Close();
						_writer.Dispose();
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteException(ex);
				}

				try
				{
					if (_socket != null)
					{
						_socket.Close();
						_socket.Dispose();
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteException(ex);
				}
				try
				{
					if (fromBgThread == false)
					{
						if (_closeThread != null)
							_closeThread.Abort();
					}
				}
				catch (Exception ex)
				{
					DebugLog.WriteException(ex);
				}

				_isOpen = false;
				_socket = null;
				_closeThread = null;
				_writer = null;
			}
		}
		#endregion

		protected Bitmap GenerateTestImage()
		{
			var img = new Bitmap(150, 40);
			string str = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);

			using (Graphics g = Graphics.FromImage(img))
			{
				Font font = Skin.Current.GetFont(SkinFont.Default);
				Color color = Skin.Current.GetColor(SkinColor.PanelForeColor);
				SizeF size = g.MeasureString(str, font);

				var x = (img.Width - size.Width) / 2;
				var y = (img.Height - size.Height) / 2;
				g.DrawString(str, font, Brushes.GetBrush(color), x, y);
			}
			return img;
		}

		/// <summary>
		/// Throws if no connection opens. Items print in layout order: text by index into Texts,
		/// and any other item is cast to LayoutImage and decoded from Images. PrintText's Close
		/// only schedules the disconnect.
		/// </summary>
		public virtual void PrintPrintFile(PrintFile printFile)
		{
			if (!Open())
				throw new Exception("Could not connect to printer");
			foreach (var item in printFile.PrintLayout.LayoutItems)
			{
				if (item is PrintFile.Layout.LayoutText)
					PrintText(printFile.Texts[item.No]);
				else
				{
					var imgitm = (PrintFile.Layout.LayoutImage)item;
					PrintImage(new Bitmap(new MemoryStream(printFile.Images[item.No])), imgitm.X, imgitm.Y);
				}
			}
			Close();
		}

		/// <summary>
		/// Rows hold one bit per pixel, with the leftmost pixel in the high bit: x = 10, y = 2 and
		/// stride 4 set bit 5 (mask 0x20) of byte 9.
		/// </summary>
		protected void SetPixel(byte[] data, int stride, int x, int y)
		{
			int rowOffset = y * stride;
			int bytePos = x / 8;
			int bitPos = x % 8;
			data[rowOffset + bytePos] |= (byte)(1 << (7 - bitPos));
		}

		/// <summary>
		/// Converts to grayscale with RMY weights and applies Floyd-Steinberg dithering. Each row
		/// then packs eight source bytes into one target byte, high bit first, and sets a bit
		/// wherever the dithered value is 0.
		/// </summary>
		unsafe protected UnmanagedImage ImageToMonochrome(Bitmap source, System.Drawing.Imaging.PixelFormat pxFormat)
		{
			var monochrome = new FloydSteinbergDithering();
			UnmanagedImage monochromeImage;
			UnmanagedImage grayscaleImage;
			using (var unmanagedImage = UnmanagedImage.FromManagedImage(source))
			{
				grayscaleImage = Grayscale.CommonAlgorithms.RMY.Apply(unmanagedImage);
			}
			using (var processedImage = monochrome.Apply(grayscaleImage))
			{
				monochromeImage = UnmanagedImage.Create(
					processedImage.Width,
					processedImage.Height,
					UnmanagedPixelFormat.Monochrome);
				for (int i = 0; i < processedImage.Height; i++)
				{
					byte* source_scanline = (byte*)processedImage.ImageData.ToPointer() + (i*processedImage.Stride);

					var target = monochromeImage;
					byte* target_scanline = (byte*)target.ImageData.ToPointer() + (i*target.Stride);

					// for all pixels
					for (int j = 0; j < processedImage.Width; j += 8)
					{
						for (int j1 = 7; j1 >= 0; j1--)
						{
							if (*source_scanline++ == 0)
								(*target_scanline) |= (byte) (1 << j1);
						}
						target_scanline++;
					}
				}
			}
			return monochromeImage;
		}

		/// <summary>
		/// Fits src inside dest, keeps its aspect ratio and centres it: 300 by 100 into 150 by 150
		/// is wider, so it is drawn 150 by 50 at y = 50.
		/// </summary>
		protected void ScaleBitmap(Bitmap dest, Bitmap src)
		{
			var srcdim = new Rectangle(); // source dimensions
			var destdim = new Rectangle {Width = dest.Width, Height = dest.Height};
			Graphics g = Graphics.FromImage(dest);
			try
			{
				// set source dimension values 
				srcdim.Width = src.Width;
				srcdim.Height = src.Height;

				// determine x/y ratio's of the source bitmap
				float sourcexy = (float) src.Width/src.Height;
				float destxy = (float) dest.Width/dest.Height;

				if (sourcexy > destxy)
				{
					// source is wider then output             
					destdim.Width = dest.Width;
					destdim.Height = ((int) (dest.Width/sourcexy));
					destdim.X = 0;
					destdim.Y = (dest.Height - destdim.Height)/2; // center image          
				}
				else
				{
					// source is taller, taller then output        
					destdim.Height = dest.Height;
					destdim.Width = ((int) (dest.Height*sourcexy));
					destdim.X = (dest.Width - destdim.Width)/2; // center image          
					destdim.Y = 0;
				}

				// draw the source image Scaled 
				g.DrawImage(src, destdim, srcdim, GraphicsUnit.Pixel);
			}
			finally
			{
				g?.Dispose();
			}
		}
	}
}
