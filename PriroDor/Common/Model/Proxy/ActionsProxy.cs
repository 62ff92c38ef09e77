/*
 * Keeps a local Actions.xml in step with the server and reads single actions from it.
 * DownloadActionsFile sends the version serial stored for the file. The DownloadActions_Complete
 * callback saves an OK response and records its x-serial attribute as the new version, or only
 * touches the file timestamp on NotModified, then completes and clears the pending context.
 * GetActionById waits on that context, so a lookup made during a download reads the file only
 * after the callback has run.
 */
using System;
using System.Net;
using System.Xml;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.Model.VO;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class ActionsProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
    {
        private const string ACTIONS_FILE = "Actions.xml";

        private readonly ZestClient _zest_CheckActionsXml;
        /// <summary>
        /// Non-null only while a request is in flight; the completion callback clears it.
        /// </summary>
        private AsyncRpcContext _rpcContext_CheckActionsXml;

        public ActionsProxy()
        {
            _zest_CheckActionsXml = new ZestClient
            {
                Callback = DownloadActions_Complete,
                Accept = new[] { "text/xml" },
                ExpectedReturnCodes = new[] { HttpStatusCode.OK, HttpStatusCode.NotModified }
            };

            ProxyServiceHelper.SetupZestClient(_zest_CheckActionsXml, "Services/ParkerProxyService.ashx/CheckActionsXml");
        }

        /// <summary>
        /// While a request is pending it returns that same context, so concurrent callers share one
        /// request instead of starting another.
        /// </summary>
        public AsyncRpcContext DownloadActionsFile()
        {
            if (_rpcContext_CheckActionsXml != null)
            {
                return _rpcContext_CheckActionsXml;
            }

            FileSystemProxy fs = Facade.RetrieveProxy<FileSystemProxy>();

            long serial = fs.GetFileVersion(ACTIONS_FILE);

            return _rpcContext_CheckActionsXml = _zest_CheckActionsXml.SendAsync(new { _serial = serial });
        }

        public void DownloadActions_Complete(ZestClient zest)
        {
            try
            {
                FileSystemProxy fs = Facade.RetrieveProxy<FileSystemProxy>();
                string actionsFilePath = fs.GetDataFilePath(ACTIONS_FILE);

                HttpStatusCode status = zest.CompleteAsync();

                if (status == HttpStatusCode.OK)
                {
                    XmlDocument xmlDocument = zest.ResponseXml;
                    // The document is saved before its serial is read. A missing or non-numeric
                    // x-serial makes long.Parse throw, and the general handler below reports it,
                    // with the file already updated but its version unchanged.
                    xmlDocument.Save(actionsFilePath);

                    if (xmlDocument.DocumentElement != null)
                    {
                        long serial = long.Parse(xmlDocument.DocumentElement.GetAttribute("x-serial"));
                        fs.SetFileVersion(ACTIONS_FILE, serial);
                    }
                }
                else
                {
                    fs.UpdateFileTimestamp(ACTIONS_FILE);
                }
            }
            catch (System.Net.WebException ex)
            {
                if (ProxyServiceHelper.Unauthorized(ex))
                {
                    SendNotification(new ShellInvalidLicenseNotification());
                    return;
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
                SendNotification(new ShellExceptionNotification(ex));
            }

            // Reached after a successful run and after the general exception handler, which
            // releases any GetActionById callers waiting on the handle.
            if (_rpcContext_CheckActionsXml != null)
            {
                _rpcContext_CheckActionsXml.SetComplete();
                _rpcContext_CheckActionsXml = null;
            }
        }

        /// <summary>
        /// Loads the file from disk on every call. Returns null for a null ID, or when the Action
        /// built from the file has no ActionID.
        /// </summary>
        public Action GetActionById(Guid? actionId)
        {
            if (_rpcContext_CheckActionsXml != null)
            {
                _rpcContext_CheckActionsXml.WaitHandle.WaitOne();
            }

            if (!actionId.HasValue)
            {
                return null;
            }

            FileSystemProxy fs = Facade.RetrieveProxy<FileSystemProxy>();
            string actionsFilePath = fs.GetDataFilePath(ACTIONS_FILE);

            XmlDocument xmlActions = new XmlDocument();
            xmlActions.Load(actionsFilePath);

            Action action = new Action(xmlActions, actionId.Value);
            return action.ActionID.HasValue ? action : null;
        }

    }
}
