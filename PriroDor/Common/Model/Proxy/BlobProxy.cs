/*
 * Caches images as files under the Images data folder and downloads missing ones on a background
 * thread. CheckImage and GetImage look for a file named by the image GUID. A miss in GetImage, or
 * in CheckImage when asked, queues the ID. The worker started in OnRegister dequeues IDs while the
 * network status is up, fetches each blob from the service and writes its bytes to disk.
 * OnRegister first deletes files whose last access is older than EXPIRATION_DAYS, and OnRemove
 * sets _timeToExit and wakes the worker so it can end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.Model.VO;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class BlobProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        public const string BLOB_PATH = "Images";
        /// <summary>
        /// At registration a file last accessed 31 days ago is deleted, while one accessed 29 days
        /// ago is kept.
        /// </summary>
        public const int EXPIRATION_DAYS = 30;

        private readonly ZestClient _zest_GetBlob;
        private readonly FileSystemProxy _fileProxy;
        /// <summary>
        /// Shared between callers and the worker thread; Enqueue and Dequeue run under a lock on
        /// the queue itself.
        /// </summary>
        private readonly Queue<Guid> _imagesQueue;
        /// <summary>
        /// Set by new IDs, RetryDownload and OnRemove; the worker blocks on it when the queue is
        /// empty or the network is down.
        /// </summary>
        private readonly AutoResetEvent _imagesPending;
        private bool _timeToExit;
        public BlobProxy()
        {
            _zest_GetBlob = new ZestClient { Accept = new[] { "text/json" } };
            ProxyServiceHelper.SetupZestClient(_zest_GetBlob, "Services/BlobProxyService.ashx/GetBlob");


            _fileProxy = Facade.RetrieveProxy<FileSystemProxy>();
            _imagesPending = new AutoResetEvent(false);
            _imagesQueue = new Queue<Guid>();

            // Created up front so the Directory.GetFiles calls in the other methods always have a
            // folder to read.
            string blobsRoot = _fileProxy.GetDataFilePath(BLOB_PATH);
            if (!Directory.Exists(blobsRoot))
            {
                Directory.CreateDirectory(blobsRoot);
            }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            CleanupOldFiles();
            ThreadPool.QueueUserWorkItem(WorkThread);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            _timeToExit = true;
            _imagesPending.Set();
        }

        /// <summary>
        /// Matches file names against the GUID's default ToString form (lowercase, hyphenated), so
        /// a file named in any other format is not found.
        /// </summary>
        public bool CheckImage(Guid imageID, bool downloadIfNotFound)
        {
            foreach (string filePath in Directory.GetFiles(_fileProxy.GetDataFilePath(BLOB_PATH)))
            {
                if (Path.GetFileName(filePath) == imageID.ToString())
                {
                    return true;
                }
            }

            if (downloadIfNotFound)
            {
                AddIDToQueue(imageID);
            }

            return false;
        }

        public Bitmap GetImage(Guid imageID)
        {
            foreach (string filePath in Directory.GetFiles(_fileProxy.GetDataFilePath(BLOB_PATH)))
            {
                if (Path.GetFileName(filePath) == imageID.ToString())
                {
                    // Update file access timestamp so it will stay in cache longer
                    APIHelper.SetLastWriteTime(filePath, DateTime.Now);
                    try
                    {
                        return new Bitmap(filePath);
                    }
                    catch (Exception ex)
                    {
                        // An unreadable file is logged and skipped; if no later file matches, the
                        // ID is queued for download again.
                        DebugLog.WriteLine(DebugLevel.Warning, "Invalid image file :{0}", filePath);
                        DebugLog.WriteException(ex);
                        continue;
                    }
                }
            }

            AddIDToQueue(imageID);
            return null;
        }

        /// <summary>
        /// Skips IDs that are already waiting, so repeated requests for one image cause a single
        /// download; a duplicate returns without signalling the worker.
        /// </summary>
        private void AddIDToQueue(Guid id)
        {
            lock (_imagesQueue)
            {
                foreach (Guid guid in _imagesQueue)
                {
                    if (guid == id)
                    {
                        return;
                    }
                }

                _imagesQueue.Enqueue(id);
            }
            _imagesPending.Set();
        }

        /// <summary>
        /// Deletion errors are logged, and the loop moves on to the next file.
        /// </summary>
        private void CleanupOldFiles()
        {
            foreach (string filePath in Directory.GetFiles(_fileProxy.GetDataFilePath(BLOB_PATH)))
            {
                FileInfo fi = new FileInfo(filePath);

                if (fi.LastAccessTime.AddDays(EXPIRATION_DAYS) < DateTime.Now)
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.WriteLine(DebugLevel.Warning, "Error deleting blob {0}:", fi);
                        DebugLog.WriteException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// A non-OK status or a null body drops the ID without retrying. The file is named by the
        /// BlobID in the response, and File.Create replaces any existing file with that name.
        /// </summary>
        private void GetBlob(Guid blobID)
        {
            try
            {
                HttpStatusCode rc = _zest_GetBlob.Send(new {blobID});

                if (rc != HttpStatusCode.OK)
                {
                    return;
                }

                BlobVO blob = _zest_GetBlob.GetResponseObject<BlobVO>();

                if (blob == null)
                {
                    return;
                }

                FileStream fs = File.Create(Path.Combine(_fileProxy.GetDataFilePath(BLOB_PATH), blob.BlobID.ToString()));
                if (fs != null)
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(blob.Data);
                    }
                }
            }
            catch (WebException ex)
            {
                // A message containing "500" is treated as a broken image: it is logged and not
                // retried.
                if (ex.Message != null && ex.Message.Contains("500")) // ignore broken image
                {
                    DebugLog.WriteException(ex);
                    return;
                }

                // Any other network error puts the ID back in the queue and marks the network as
                // down. The worker then waits on _imagesPending until it is woken while the status
                // is up again.
                AddIDToQueue(blobID);

                if (NetworkProxy.SetNetworkStatus(false))
                {
                    DebugLog.WriteException(ex);
                }

                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                    return;
                }

                DebugLog.WriteException(ex);
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
            }
        }

        /// <summary>
        /// Wakes the worker so queued IDs are tried again, for example once the network returns.
        /// </summary>
        public void RetryDownload()
        {
            _imagesPending.Set();
        }

        /// <summary>
        /// _timeToExit is checked only between passes, so an exit request takes effect after the
        /// current download or wait ends.
        /// </summary>
        private void WorkThread(object state)
        {
            while (!_timeToExit)
            {
                if (_imagesQueue.Count > 0 && NetworkProxy.GetNetworkStatus())
                {
                    Guid id;
                    lock (_imagesQueue)
                    {
                        id = _imagesQueue.Dequeue();
                    }
                    GetBlob(id);
                }
                else
                {
                    _imagesPending.WaitOne();
                }
            }
        }
    }
}
