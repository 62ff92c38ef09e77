/*
 * Turns camera preview frames into small JPEG images for plate recognition and turns the user's
 * plate choice into a saved inventory record. Frames from the view's PreviewFrameChanged event are
 * converted, optionally rotated and scaled, and handed to the shared AnprProxy.
 * AnprResponseNotification results come back through the notification handler and are passed to
 * the view as plates. A submitted plate and action are handled on a background task that looks up
 * or creates the inventory record, saves it and, for two of the actions, sends a follow-up
 * notification. The target image size and the high-resolution flag are kept in step with the
 * view's resolution toggle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Widget;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Camera = Android.Hardware.Camera;
using Exception = System.Exception;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Lpr
{
	/// <summary>
	/// Mediator for LprView; OnRegister must run before any frame arrives, because it sets up the
	/// proxies and turns sending on.
	/// </summary>
	public class LprMediator : MicroFormMediator<LprView>
	{
		private AnprProxy _anprProxy;
		private InventoryProxy _inventoryProxy;

		/// <summary>
		/// Turned on at registration and turned off for good after the first failure while handling
		/// a frame; nothing here turns it back on.
		/// </summary>
		private bool _sendToServer;
		private bool _highRes;
		/// <summary>
		/// The defaults match the low-resolution branch of OnResolutionToggleChanged, so frames are
		/// scaled to 320x240 until the toggle is used.
		/// </summary>
		private int _lprWidth =320;
		private int _lprHeight=240;

		public override void OnRegister ()
		{
			base.OnRegister ();
			// Frames are dropped until this flag is set, so sending starts only once the mediator
			// is registered.
			_sendToServer = true;
			// Reuses an AnprProxy that is already registered and otherwise registers a new one, so
			// one proxy instance is shared through the facade.
			_anprProxy = Facade.RetrieveProxy<AnprProxy> ();

			if (_anprProxy == null) {
				_anprProxy = new AnprProxy ();
				Facade.RegisterProxy (_anprProxy);
			}

			_inventoryProxy = Facade.RetrieveProxy<InventoryProxy> ();
		}

		protected override void RegisterForNotifications ()
		{
			base.RegisterForNotifications ();

			// Routes ANPR results to OnAnprResponse; the name is the key in the Handlers table.
			Handlers.Add (AnprResponseNotification.NAME, OnAnprResponse);
		}

		private void OnAnprResponse (INotification notification)
		{
			var notice = (AnprResponseNotification)notification;
			
            // A failed response only marks the view as disconnected; plates from it are not shown.
            if (!notice.Success)
            {
                ViewComponent.SetServerConectivity(false);
            }
            else
            {
                ViewComponent.SetServerConectivity(true);

                foreach (var plate in notice.Plates) 
                {
                    // Each plate goes to the view as it stands, and the view's own read-plate set
                    // drops repeats.
                    ViewComponent.OnPlateRead (plate);
                }
            }
		}

        public override void OnViewCreated()
		{
			base.OnViewCreated();
            
            // Subscribes only after the base view setup, so ViewComponent exists when the handlers
            // are attached.
            ViewComponent.PreviewFrameChanged += OnFrameChanged;
			ViewComponent.ActionSubmitted += OnActionSubmitted;
			ViewComponent.ResolutionToggle += OnResolutionToggleChanged;
		}

		/// <summary>
		/// Keeps the scaling target in step with the view's camera image size: on gives 640x480,
		/// off gives 320x240. _highRes is passed on with every frame.
		/// </summary>
		void OnResolutionToggleChanged(bool highRes)
		{
			if (highRes) {
				_lprHeight = 480;
				_lprWidth = 640;
			} else {
				_lprHeight = 240;
				_lprWidth = 320;
			}
			_highRes = highRes;
		}

		private void OnActionSubmitted(string plate, InventoryAction action)
		{
			// The progress dialog is indeterminate and is dismissed in PostExecute, whatever the
			// action was.
			ProgressDialog progress = ProgressDialog.Show(ViewComponent, "Please wait", "Checking License Plate ...", true);
			var task = new AsyncTaskHandler();
			task.ProcessInBackground += delegate 
			{
				// Runs off the UI thread; the result tells PostExecute whether a new record was
				// made.
				var inventory = _inventoryProxy.SearchByPrimaryTag(plate);
				
				bool newRecord = false;
				if (inventory == null)
				{
					//create a new record
					inventory = _inventoryProxy.NewRecord(-1);
					newRecord = true;					
					inventory.Inventory = new Model.InventoryDC()
					{
						AreaID = Facade.RetrieveProxy<LocationProxy>().CurrentArea.AreaID,
						StartTime = Facade.RetrieveProxy<InventoryProxy>().InventoryHeader.InventoryOpenTime,
					        
					};
				} 				

				// InventoryEntry and Notice handle the record the same way: a new record gets its
				// vehicle data and an EndTime equal to StartTime, and an existing one only gets
				// LastSeen refreshed. They differ only in the notification sent afterwards.
				switch (action)
				{
						case InventoryAction.InventoryEntry:
							if (newRecord)
							{
							    _inventoryProxy.SaveVehicleData(inventory, plate, null);
                                inventory.Inventory.EndTime = inventory.Inventory.StartTime;
							}
							else
							{
							    inventory.Inventory.LastSeen = DateTime.Now;
							}

						   	inventory.Dirty = true;
                            _inventoryProxy.Save(inventory);

                            Common.Model.InventoryState state = new Common.Model.InventoryState()
                            {
                                Plate = plate
                            };

                            // The parker search receives the plate inside an InventoryState stored
                            // under the "State" key.
                            Dictionary<string, object> body = new Dictionary<string, object>()
                            {
                                {"State", state}
                            };

                            SendNotification(CommonNotifications.PARKER_SEARCHPARKER, body);
						    break;
						case InventoryAction.Notice:
                            if (newRecord)
                            {
                                _inventoryProxy.SaveVehicleData(inventory, plate, null);
                                inventory.Inventory.EndTime = inventory.Inventory.StartTime;
                            }
                            else
                            {
                                inventory.Inventory.LastSeen = DateTime.Now;
                            }

						    inventory.Dirty = true;
                            _inventoryProxy.Save(inventory);
                            SendNotification(CommonNotifications.INVENTORY_NOTICE_CLICKED, inventory);
						    break;
						case InventoryAction.Permit:
							// Permit takes the same steps for new and existing records: the
							// vehicle data is written with "PERMIT", the end time is recalculated
							// and the record is saved, with no notification.
							_inventoryProxy.SaveVehicleData(inventory, plate, "PERMIT");							
							_inventoryProxy.CalculateEndTime(null, inventory.Inventory);
							_inventoryProxy.Save(inventory);							
						    break;
				}

			    // Returns a Java Boolean because the background task's result is a Java object.
			    return newRecord ? Java.Lang.Boolean.True : Java.Lang.Boolean.False;
			};

			task.PostExecute += (newRecord) =>
			{
				progress.Dismiss();
				// Clearing the view also resets PlatePreviewFull, so frames are sent to the
				// recognizer again after a submit.
				ViewComponent.Clear();
				if (newRecord == Java.Lang.Boolean.True)
				{
					Toast.MakeText(ViewComponent, "Inventory entry created for plate " + plate, ToastLength.Long).Show();
				}
				else
				{
					Toast.MakeText(ViewComponent, "Inventory entry updated for plate " + plate, ToastLength.Long).Show();
				}

			};
			
			task.Execute();
		}

        private void OnFrameChanged(byte[] data, Camera camera)
        {	            	
			// Frames are skipped while sending is off or while all four plate buttons are filled.
			if (!_sendToServer || ViewComponent.PlatePreviewFull) return;

            var parameters = camera.GetParameters();
            var format = parameters.PreviewFormat;            
            
            // Converts the raw preview buffer into a Bitmap by compressing it to JPEG at quality
            // 90 and decoding it again, using the camera's current preview format and size.
            var image = new YuvImage(data,format,parameters.PreviewSize.Width,parameters.PreviewSize.Height,null);
            Bitmap bitmap;
            using (MemoryStream outstr = new MemoryStream())
            {
                image.CompressToJpeg(new Rect(0, 0, image.Width, image.Height), 90, outstr);
                image.Dispose();
                bitmap = BitmapFactory.DecodeByteArray(outstr.ToArray(), 0,(int)outstr.Length);
            }

			try
            {
				// Frames are sent only while the proxy's FrameCount is below 3; any other frame is
				// decoded and then discarded.
				if (_anprProxy.FrameCount < 3)
                {
                    // Rotate is set by the view when the camera's orientation differs from the
                    // display by 90 or 270 degrees, so the image is turned upright before
                    // recognition.
                    if (ViewComponent.Rotate)
                    {
                        var mtx = new Matrix();
                        mtx.PostRotate(90);
                        var rotated = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, mtx, true);
                        if (rotated != bitmap) bitmap.Dispose();
                        bitmap = rotated;
                    }
                    var stream = new MemoryStream();

                    Bitmap resizedBitmap;
                    // The check uses the camera's preview width, not the width of the possibly
                    // rotated bitmap. For example, a 640-wide preview with the low-resolution
                    // setting is scaled to 320x240, and a 320-wide one is sent without scaling.
                    if (parameters.PreviewSize.Width == _lprWidth)
                    {
                        resizedBitmap = bitmap;
                    }
                    else
                    {
                        resizedBitmap = Bitmap.CreateScaledBitmap(bitmap, _lprWidth, _lprHeight, false);
                        bitmap.Dispose();
                    }
                    resizedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                    resizedBitmap.Dispose();

                    var frame = stream.ToArray();
                    stream.Dispose();
                    
					// The JPEG bytes and the resolution flag go to the proxy, whose answer comes
					// back later as an AnprResponseNotification.
					_anprProxy.ProcessBitmap(frame,_highRes);
                }
                else
                {
                    bitmap.Dispose();
                }
            }
            catch (Exception e)
            {
                DebugLog.WriteException(e);
                // After any error no later frame is sent, and the user sees a modal message once.
                _sendToServer = false;
                SendNotification(new ShellModalDialogNotification(new MessageDialog{ Message = "An error has occured when trying to process the image." }));
            }
        }     
    }
}
