/*
 * Android activity that shows the camera preview for plate reading and collects the plate the user
 * picks. Camera setup runs through ResumeCamera, InitPreview and StartPreview, and PauseCamera
 * releases the camera on pause, on resolution change or when the plate field is tapped. Every
 * preview frame is passed on through PreviewFrameChanged. Recognised plates arrive through
 * OnPlateRead and fill up to four buttons that copy a plate into the text field. The Notice, Save
 * and Permit buttons check the field and raise ActionSubmitted with the chosen action.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using SurfaceView = Android.Views.SurfaceView;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Lpr
{
    [Activity(Label = "Lpr",ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class LprView : MicroFormView
	{
		/// <summary>
		/// Plates already received, so a repeated plate does not take a second button; emptied only
		/// by Clear.
		/// </summary>
		private readonly Java.Util.HashSet _readPlates = new Java.Util.HashSet();
		
		private ISurfaceHolder _previewHolder;
		private Camera _camera;
		
		/// <summary>
		/// True once parameters have been applied to the open camera; reset on pause so the next
		/// open sets the camera up again.
		/// </summary>
		private bool _cameraConfigured;
		private bool _inPreview;
        
		private Button _btnPlate1;
		private Button _btnPlate2;
		private Button _btnPlate3;
		private Button _btnPlate4;
		private Button _btnNotice;
		private Button _btnSave;
		private Button _btnPermit;
		private Button _btnClear;
		private Button _btnResumeLpr;
		private ImageButton _btnTorch;
        private ImageButton _btnClearText;

        private TextView _txtPlate;

		private Camera.Size _previewSize;

		/// <summary>
		/// Accepts 1 to 12 uppercase letters or digits: "ABC123" passes, while "AB-12", lowercase
		/// text or an empty field fails.
		/// </summary>
		private readonly Regex _noticeRegex = new Regex("^[A-Z0-9]{1,12}$");
        private bool _connected = true;
        private InventoryAction _selectedMode = InventoryAction.InventoryEntry;


	    /// <summary>
	    /// Requested camera image size; kept in step with the mediator's scaling target by the
	    /// resolution toggle.
	    /// </summary>
	    private int _imageWidth = 320;
	    private int _imageHeight = 240;

	    public event Action<string> PlateChanged;

        public event Action<bool> ResolutionToggle;

	    private void OnPlateChanged(string plate)
	    {
	        var handler = PlateChanged;
	        if (handler != null)
	        {
	            handler(plate);
	        }
	    }

        public event Action<string,InventoryAction> ActionSubmitted;
        
        private void OnSubmitAction(string plate,InventoryAction actionType)
        {
			// Stops the live preview before validating, so the camera is paused even when the
			// plate is then rejected.
			OnPlateClick(null,null);	
			if (!ValidateInput()) return;

            var handler = ActionSubmitted;
            if (handler != null)
            {
                handler(plate,actionType);
            }
        }

        /// <summary>
        /// Does nothing unless a listener is attached. Otherwise it releases the camera, tells the
        /// listener, changes the image size and reopens the camera, and the reopened camera is set
        /// up again with the new size.
        /// </summary>
        private void OnResolutionToggle(object sender, CompoundButton.CheckedChangeEventArgs checkedChangeEventArgs)
		{
            var handler = ResolutionToggle;
            if (handler != null)
            {
            	PauseCamera();
                handler(checkedChangeEventArgs.IsChecked);
                if (checkedChangeEventArgs.IsChecked)
                {
	                _imageHeight = 480;
	                _imageWidth = 640;
                }
                else
                {
	                _imageHeight = 240;
	                _imageWidth = 320;

                }
            	ResumeCamera();
            }
		}
        
        private bool ValidateInput()
        {
            // An invalid plate shows an error on the field and stops the submit; a valid one
            // clears any earlier error.
            if (! _noticeRegex.IsMatch(_txtPlate.Text))
            {
            	_txtPlate.SetError("Invalid Plate",null);
                return false;
            }
            _txtPlate.Error = null;
            return true;
        }

		public event Action<byte[], Camera> PreviewFrameChanged;		
		/// <summary>
		/// Set when the fourth plate button is filled; the mediator stops sending frames while it
		/// is true.
		/// </summary>
		public bool PlatePreviewFull { get; set; }
		public bool Rotate;

        public void SetServerConectivity(bool connected)
        {
            // Acts only when the state changes, so repeated responses with the same result cause
            // no UI work. The change is posted through InvokeOnUIThread.
            if (connected != _connected)
            {
                _connected = connected;

                InvokeOnUIThread(()=>
                {	
                    FindViewById(Resource.Id.LprTxtError).Visibility = connected ? ViewStates.Gone : ViewStates.Visible;
                });
            }
            
        }

	    public void Clear()
	    {
	        _btnPlate1.Text = "";
			_btnPlate2.Text = "";
			_btnPlate3.Text = "";
			_btnPlate4.Text = "";
			_txtPlate.Text = "";            
        	
	        // Resetting these two lets the mediator send frames again and lets plates already seen
	        // fill the buttons again.
	        PlatePreviewFull = false;
            _readPlates.Clear();
	    }

        protected override void SetCurrentViewContent()
        {
            base.SetCurrentViewContent();
            SetContentView(Resource.Layout.LprView);
        }

        protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			
            var preview = FindViewById<SurfaceView>(Resource.Id.LprSurfacePreview);
			_previewHolder = preview.Holder;
			
            // When the surface changes, the preview is set up and started again through
            // OnSurfaceChanged.
            _previewHolder.AddCallback(new Shell.View.Camera.LightCameraView.SurfaceHolderCallback
			{
				OnSurfaceChanged = OnSurfaceChanged
			});

            _previewHolder.SetType(SurfaceType.PushBuffers);
            
            _btnClear = FindViewById<Button>(Resource.Id.LprBtnClr);
			_btnPlate1 = FindViewById<Button>(Resource.Id.LprBtn1);
			_btnPlate2 = FindViewById<Button>(Resource.Id.LprBtn2);
			_btnPlate3 = FindViewById<Button>(Resource.Id.LprBtn3);
			_btnPlate4 = FindViewById<Button>(Resource.Id.LprBtn4);
			_btnClearText = FindViewById<ImageButton>(Resource.Id.LprBtnClrTxt);
			_btnNotice = FindViewById<Button>(Resource.Id.LprBtnNotice);
			_btnTorch = FindViewById<ImageButton>(Resource.Id.LprBtnTorch);
			_btnSave = FindViewById<Button>(Resource.Id.LprBtnSave);
			_btnPermit = FindViewById<Button>(Resource.Id.LprBtnPermit);

			_txtPlate = FindViewById<EditText>(Resource.Id.LprTxtPlate);
			// Capitalises letters as they are typed, to match the uppercase-only plate pattern.
			_txtPlate.InputType = Android.Text.InputTypes.TextFlagCapCharacters;
			_txtPlate.Click += OnPlateClick;
			_btnTorch.Click +=  OnTorchClick;

			_btnResumeLpr = FindViewById<Button>(Resource.Id.LprBtnResume);
			_btnResumeLpr.Click +=  OnResumeClick;

			_btnPlate1.Click += OnPlateButtonClick;
			_btnPlate2.Click += OnPlateButtonClick;
			_btnPlate3.Click += OnPlateButtonClick;
			_btnPlate4.Click += OnPlateButtonClick;

			_btnClear.Click += OnClearClick;
            _btnNotice.Click += OnModeSelected;
            _btnSave.Click += OnModeSelected;
            _btnPermit.Click += OnModeSelected;

            _btnClearText.Click += delegate { _txtPlate.Text = ""; };

            // Every change to the text field, typed or set from a plate button, raises
            // PlateChanged.
            _txtPlate.AfterTextChanged +=  (sender, args) => OnPlateChanged(_txtPlate.Text);

			var resToggle = FindViewById<ToggleButton>(Resource.Id.LprToggleRes);
			resToggle.CheckedChange += OnResolutionToggle;


        }
        
        private void OnTorchClick(object sender, EventArgs e)
        {
		   	if (_camera != null)
		   	{                    
				// A flash mode that is unset or "off" switches to "torch"; any other value
				// switches to "off". The button icon follows the new mode.
				if (_flashMode == "off" || string.IsNullOrEmpty(_flashMode))
				{
					_flashMode = "torch";
				}
				else
				{
					_flashMode = "off";
				}

                var parameters = _camera.GetParameters();
                if (_flashMode == "torch")
                {
                    parameters.FlashMode = "torch";
            		_btnTorch.SetImageResource(Resource.Drawable.flash_on);
                }
                else
                {
                    parameters.FlashMode = "off";
            		_btnTorch.SetImageResource(Resource.Drawable.flash_off);
                }
				_camera.SetParameters(parameters);
			}
        }

        private string _flashMode; 

        private void OnResumeClick(object sender, EventArgs e)
        {
            ResumeCamera();
        }

        private void OnPlateClick(object sender, EventArgs e)
        {
            // Tapping the plate field while the preview runs releases the camera and shows the
            // resume button, so the user can type without frames arriving.
            if (_inPreview)
            {
                PauseCamera();
                _btnResumeLpr.Visibility = ViewStates.Visible;
            }
        }

        private void OnModeSelected(object sender, EventArgs e)
        {
            // Each action button sets the mode, and the current text is submitted at once with
            // that mode.
            if (sender == _btnNotice)
            {
                _selectedMode = InventoryAction.Notice;
            }

            if (sender == _btnPermit)
            {
                _selectedMode = InventoryAction.Permit;
            }

            if (sender == _btnSave)
            {
                _selectedMode = InventoryAction.InventoryEntry;
            }
            OnSubmitAction(_txtPlate.Text, _selectedMode);


        }

	    protected override void OnPause()
	    {
	        // Releases the camera whenever the activity leaves the foreground; OnResume opens it
	        // again.
	        PauseCamera();
	        base.OnPause();
	    }

        private void PauseCamera()
        {
            if (_camera != null)
            {
				// The torch goes off with the released camera, so the icon and the stored mode are
				// reset to match.
				_btnTorch.SetImageResource(Resource.Drawable.flash_off);
            	_flashMode = "off";
            	
                // The frame callback is removed before the preview stops and the camera is
                // released, so no frame is delivered for a released camera.
                _camera.SetPreviewCallback(null);
                _camera.StopPreview();
                _camera.Release();
                _camera = null;
              
				_inPreview = false;
			    _cameraConfigured = false;
            }

        }

	    protected override void OnResume()
	    {
	        base.OnResume();

            ResumeCamera();
	    }

        private void ResumeCamera()
        {
            _btnResumeLpr.Visibility = ViewStates.Gone;
            try
            {
                // Camera.Open with no argument opens the first back-facing camera. If opening or
                // setup throws, the error is only logged and the preview is not started.
                _camera = Camera.Open();
                
                // InitPreview does nothing until the surface exists; in that case OnSurfaceChanged
                // finishes the setup later.
                InitPreview();
                StartPreview();
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
            }
        }

        private void OnPlateButtonClick(object sender, EventArgs e)
		{
			_txtPlate.Text = ((Button) sender).Text;
            OnPlateChanged(_txtPlate.Text);
            
		}

		private void OnClearClick(object sender, EventArgs e)
		{
            Clear();
		}

		private void OnSurfaceChanged(int width, int height)
	    {
			//Just re-init
	        InitPreview();
			StartPreview();
	    }

	    private void StartPreview()
	    {
	        // The preview starts only after InitPreview has configured the camera, so a camera
	        // with no usable preview size never shows a preview.
	        if (_cameraConfigured && _camera != null)
            {
                _camera.StartPreview();
                _inPreview = true;
            }
        }

		private void InitPreview()
        {
            if (_camera != null && _previewHolder.Surface != null)
            {
                // Parameters are applied once per opened camera, but the display and frame
                // callback below are set again on every call.
                if (!_cameraConfigured)
                {
                    Camera.Parameters parameters = _camera.GetParameters();

                    var info = new Camera.CameraInfo();
                    Camera.GetCameraInfo(0, info);


                    var rotation = CameraHelper.GetDisplayOrientationDegrees(this);
                    // Gives the angle between the sensor and the display. For example, sensor 90
                    // and display 0 give (360+90-0)%360 = 90, so Rotate is true; sensor 270 and
                    // display 90 give 180, so Rotate is false.
                    var angle = (360 + info.Orientation - rotation ) % 360;

                    Rotate = angle == 90 || angle == 270;

                    //this app assumes portrait mode for the plate recognition
                    if (Rotate)
                    {
                        // With a rotated image only the width is passed to the helper; otherwise
                        // both width and height are.
                        _previewSize = CameraHelper.GetBestPreviewSize(this,_imageWidth,null,parameters);
                    }
                    else
                    {
                        _previewSize = CameraHelper.GetBestPreviewSize(this, _imageWidth, _imageHeight,parameters);
                    }
                    var imageSize = CameraHelper.GetBestImageResolution(_imageWidth, _imageHeight,parameters);

                    
                    // If no preview size is found, nothing is applied and _cameraConfigured stays
                    // false.
                    if (_previewSize != null)
                    {
                        _camera.SetDisplayOrientation(angle);
                        parameters.SetPreviewSize(_previewSize.Width,_previewSize.Height);
                        parameters.SetPictureSize(imageSize.Width,imageSize.Height);
                        // Continuous-video focus keeps refocusing while frames stream to the
                        // recognizer.
                        parameters.FocusMode = "continuous-video";
                        parameters.SetRotation(angle);

                        _camera.SetParameters(parameters);
                        _cameraConfigured = true;
                    }
                }
                try
				{
                    _camera.SetPreviewDisplay(_previewHolder);

                    // A new callback is made on each call and forwards every frame to
                    // OnPreviewFrameChanged.
                    var previewCallback = new Cybelor.EvraRen.Utility.PreviewCallback();
                    previewCallback.FrameChanged += OnPreviewFrameChanged;
                    _camera.SetPreviewCallback(previewCallback);
                            
				}
				catch (Exception t)
				{
                    DebugLog.WriteException(t);
				}
            }
        }



		private void OnPreviewFrameChanged(byte[] arg1, Camera arg2)
		{
		    var handler = PreviewFrameChanged;
		    if (handler != null)
		    {
		        handler(arg1, arg2);
		    }
		}		 


        public void OnPlateRead(string plate)
        {
            // Checking and adding to the read set happen on the calling thread; only the button
            // update is posted to the UI thread.
            if (!_readPlates.Contains(plate))
            {
                _readPlates.Add(plate);

            	InvokeOnUIThread(() =>
                {
                    // Fills the first empty button in order 1 to 4. Filling the fourth sets
                    // PlatePreviewFull, and once all four are filled a new plate is added to the
                    // set but not shown.
                    if (string.IsNullOrEmpty(_btnPlate1.Text))
                    {
                        _btnPlate1.Text = plate;
                    }
                    else if (string.IsNullOrEmpty(_btnPlate2.Text))
                    {
                        _btnPlate2.Text = plate;
                    }
                    else if (string.IsNullOrEmpty(_btnPlate3.Text))
                    {
                        _btnPlate3.Text = plate;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(_btnPlate4.Text))
                        {
                            _btnPlate4.Text = plate;
                            PlatePreviewFull = true;
                        }
                    }
                });
           	}
        }
    }

	
}
