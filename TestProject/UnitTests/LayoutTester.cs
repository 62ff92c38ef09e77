/*
 * Launcher activity for manual layout and printer checks. OnCreate makes sure the TestFacade
 * singleton exists, inflates the Main layout and sends exitTestButton clicks to a test print on a
 * CpclPrinter bound to this activity.
 */
using System;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;
using Cybelor.EvraRen.MVC.Interfaces;
using Android.Provider;
using Android.Preferences;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using KioskCore;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory;
using Cybelor.PriroDor.Mobile.Printers;
using Cybelor.PriroDor.Mobile.Modules.Inventory.View;
using Cybelor.PriroDor.Mobile.Common.View.Printing;

namespace UnitTests
{
    [Activity(Label = "Layout", MainLauncher = true, Icon="@drawable/icon")]
    public class LayoutTester : Android.App.Activity
    {
        Button _payButton;
        CpclPrinter _prn;

        int count = 1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Calling GetInstance triggers TestFacade's static constructor, so the singleton
            // exists before the layout or printer uses the facade.
            TestProject.Startup.TestFacade.GetInstance();
            SetContentView(TestProject.Resource.Layout.Main);

            Button button = FindViewById<Button>(TestProject.Resource.Id.exitTestButton);
            button.Click += Onclick;

            _prn = new CpclPrinter();
            _prn.ShellInstance = this;
        }

        void OpenDialog(object sender, EventArgs e)
        {

            var view = new InventoryDialog(new InventoryPackage());

            // Shows an InventoryDialog built from a newly constructed InventoryPackage as a
            // fragment tagged "Dialog".
            view.Show(this.FragmentManager, "Dialog");
        }


        void Onclick(object sender, EventArgs e)
        {
            _prn.TestPrint();
        }

        void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        void OnButtonClick(object sender, EventArgs e)
        {
            PrintTest();
        }

  
        void PrintTest()
        {

            // Requests the test print through a notification on the global facade instead of
            // calling _prn directly.
            Facade.Instance.SendNotification(new PrintTestNotification());
        }




        class PictureCallback : Java.Lang.Object, global::Android.Hardware.Camera.IPictureCallback
        {
            /// <summary>
            /// Only writes "test" to the console; the picture bytes and camera are not used.
            /// </summary>
            public void OnPictureTaken(byte[] data, global::Android.Hardware.Camera camera)
            {
                global::System.Console.Write("test");
            }
        }
    }
}
