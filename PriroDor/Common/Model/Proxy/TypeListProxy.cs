/*
 * Fetches the type lists from the server with a version check, and keeps a local TypeLists.xml
 * copy for when the server reports no change or cannot be reached. LoadTypeListsAsync sends the
 * stored version and remembers the pending context. LoadTypeListsComplete picks the document to
 * parse, builds the list, completes and clears that context, and announces the result. TypeLists
 * makes callers wait on the context until that happens.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class TypeListProxy : EvraRen.MVC.Patterns.Proxy
    {
        private readonly Cybelor.PriroDor.Mobile.Common.Model.Rpc.ZestClient _zest_CheckTypeListsXml;
        private List<TypeList> _typeLists;

        /// <summary>
        /// Set while a request is pending; while it is set, further LoadTypeListsAsync calls return
        /// it rather than send again.
        /// </summary>
        private AsyncRpcContext _rpcContext_GetTypeListsXml;

        public TypeListProxy()
        {
            _zest_CheckTypeListsXml = new ZestClient()
            {
                Callback = LoadTypeListsComplete,
                Accept = new string[] { "text/xml" },
                ExpectedReturnCodes = new HttpStatusCode[] { HttpStatusCode.OK, HttpStatusCode.NotModified }
            };

            _zest_CheckTypeListsXml.SetupZestClient("Services/TypeListProxyService.ashx/CheckTypeListsXml");
        }

        /// <summary>
        /// Blocks indefinitely while a load is pending, then returns null if nothing usable was
        /// loaded.
        /// </summary>
        public IList<TypeList> TypeLists
        {
            get
            {
                if (_rpcContext_GetTypeListsXml != null)
                    _rpcContext_GetTypeListsXml.WaitHandle.WaitOne();
                return _typeLists;
            }
        }

        public AsyncRpcContext LoadTypeListsAsync()
        {
            if (_rpcContext_GetTypeListsXml != null)
                return _rpcContext_GetTypeListsXml;

            var facade = Facade;
            var fileSys = facade.RetrieveProxy<FileSystemProxy>();

            // Sending the stored version lets the server skip resending an unchanged file.
            long lastKnownVersion = fileSys.GetFileVersion(@"TypeLists.xml");
            return _rpcContext_GetTypeListsXml = _zest_CheckTypeListsXml.SendAsync(new { x_serial = lastKnownVersion });
        }

        private void LoadTypeListsComplete(ZestClient zest)
        {
            var facade = Facade;
            var fileSys = facade.RetrieveProxy<FileSystemProxy>();
            var fileName = fileSys.GetDataFilePath(@"TypeLists.xml");

            // Reset so that every failure path ends with a null list and an unsuccessful
            // notification.
            _typeLists = null;
            XmlDocument xml = null;

            try
            {
                var httpStatus = zest.CompleteAsync();
                switch (httpStatus)
                {
                    case HttpStatusCode.OK:
                        xml = zest.ResponseXml;
                        xml.Save(fileName);

                        // The stored version follows the root's x-serial, so the next request can
                        // be answered as unchanged. A root without that attribute makes long.Parse
                        // throw outside the WebException handler.
                        if (xml.DocumentElement != null)
                        {
                            long x_serial = long.Parse(xml.DocumentElement.GetAttribute("x-serial"));
                            fileSys.SetFileVersion(@"TypeLists.xml", x_serial);
                        }

                        break;

                    // For any status other than OK, such as NotModified, parse the cached copy and
                    // touch its timestamp so it stays usable as an offline fallback.
                    default:
                        xml = fileSys.LoadXmlDataFile(@"TypeLists.xml");
                        fileSys.UpdateFileTimestamp(@"TypeLists.xml");
                        break;
                }

                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException ex)
            {
                if (NetworkProxy.SetNetworkStatus(false))
                    Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);

                // On a 401 the load stops with an invalid-license notification, and no loaded
                // notification is sent.
                if (ex.Unauthorized())
                {
                    base.SendNotification(new ShellInvalidLicenseNotification());
                    return;
                }
                
                Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);

                //
                // try to load cached data
                //

                var dataFileTimestamp = fileSys.GetDataFileDateStamp(@"TypeLists.xml");
                if (dataFileTimestamp.HasValue)
                {
                    // The cached copy is used only if its timestamp is newer than now minus
                    // LOCAL_FILE_EXPIRE_DAYS days.
                    if (dataFileTimestamp > DateTime.Now.AddDays(-GlobalConstants.LOCAL_FILE_EXPIRE_DAYS))
                        xml = fileSys.LoadXmlDataFile(@"TypeLists.xml");
                }
            }

            // A relative path from the document node, so only List elements directly under a
            // TypeLists root are read.
            var xTypeLists = xml == null ? null: xml.SelectNodes(@"TypeLists/List");
            if (xTypeLists != null)
            {
                _typeLists = new List<TypeList>(xTypeLists.Count);
                foreach (XmlElement xTypeList in xTypeLists)
                    _typeLists.Add(new TypeList(xTypeList));
            }

            // Completion comes after the list is stored so that waiters in TypeLists read the new
            // value. Clearing the context allows a later reload.
            if (_rpcContext_GetTypeListsXml != null)
            {
                _rpcContext_GetTypeListsXml.SetComplete();
                _rpcContext_GetTypeListsXml = null;
            }

            base.SendNotification(new LoadedTypeListsNotification(_typeLists));
        }

        /// <summary>
        /// Nested and private, so only this proxy can build it; Success is false when the body is
        /// null.
        /// </summary>
        private class LoadedTypeListsNotification : Notification
        {
            public const string NAME = @"Proxy/TypeList/Loaded_TypeLists";

            public LoadedTypeListsNotification(IList<TypeList> typeLists)
                : base(NAME, typeLists)
            { }

            public bool Success
            { get { return Body is IList<TypeList>; } }

            public IList<TypeList> TypeLists
            { get { return (IList<TypeList>)Body; } }
        }
    }
}
