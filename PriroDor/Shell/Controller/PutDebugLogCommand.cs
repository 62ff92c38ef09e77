/*
 * Uploads the debug log files through DeviceProxy and deletes each one after it uploads, stopping
 * at the first failure so it and the rest stay on disk. Nothing is sent when the file list is null
 * or there is no HTTP access.
 */
using System;
using System.IO;
using System.Text;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    public class PutDebugLogCommand : SimpleCommand
    {
        public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
        {
            var debugFiles = DebugLog.DebugFiles;

            if (debugFiles == null)
            {
                DebugLog.WriteLine(DebugLevel.Info, "The debug files are null");
                return;
            }

            DebugLog.WriteLine(DebugLevel.Info, "Found {0} debug files.", debugFiles.Length);

            var networkProxy = Facade.RetrieveProxy<NetworkProxy>();
            if (!networkProxy.HasHttpAccess)
            {
                DebugLog.WriteLine(DebugLevel.Info, "Could not upload debug files because there is no network connection.");
                return;
            }

            foreach (var debugFile in debugFiles)
            {
                DebugLog.WriteLine(DebugLevel.Info, "Uploading {0} debug file.", debugFile);

                if (File.Exists(debugFile))
                {
                    // The file is read whole as ASCII, and the reader is disposed before the
                    // delete below so the file is no longer held open.
                    using (var streamReader = new StreamReader(debugFile, Encoding.ASCII))
                    {
                        if (!PutToServer(streamReader.ReadToEnd()))
                        {
                            DebugLog.WriteLine(DebugLevel.Info, "Uploading of {0} failed.", debugFile);
                            // Breaking out skips the delete, so the failed file and every later
                            // one are kept.
                            break;
                        }
                        DebugLog.WriteLine(DebugLevel.Info, "Uploading of {0} was successful.", debugFile);
                    }

                    if (File.Exists(debugFile))
                        File.Delete(debugFile);
                }
            }
        }

        /// <summary>
        /// Any exception from the upload becomes false, so the loop above stops instead of
        /// throwing.
        /// </summary>
        private bool PutToServer(string debugStr)
        {
            var deviceProxy = Facade.RetrieveProxy<DeviceProxy>();
            try
            {
                return deviceProxy.PutDebugLog(debugStr);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
