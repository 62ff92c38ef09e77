/*
 * Keeps the user list current from the server, cached in Users.xml, and holds the currently
 * selected user. LoadUsersAsync sends the stored version of the file and records the pending
 * context, returning it again to any caller who asks while it runs. When the request ends,
 * LoadUsersComplete saves a new document, or reuses the cache for a status other than OK. After a
 * network failure it loads the cache instead, if that has not expired. It then fills the list,
 * completes and clears the context, and sends LoadedUsersNotification. Users waits on the pending
 * context first.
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
    public class UserProxy : EvraRen.MVC.Patterns.Proxy
    {
        /// <summary>
        /// Treats NotModified like OK as an expected reply, so it reaches the callback instead of
        /// failing.
        /// </summary>
        private readonly Cybelor.PriroDor.Mobile.Common.Model.Rpc.ZestClient _zest_CheckUsersXml;
        private List<User> _users;
        private User _currentUser;

        private AsyncRpcContext _rpcContext_GetUsersXml;

        public UserProxy()
        {
            _zest_CheckUsersXml = new ZestClient()
            {
                Callback = LoadUsersComplete,
                Accept = new string[] { "text/xml" },
                ExpectedReturnCodes = new HttpStatusCode[] { HttpStatusCode.OK, HttpStatusCode.NotModified }
            };

            _zest_CheckUsersXml.SetupZestClient("Services/UserProxyService.ashx/CheckUsersXml");
        }

        /// <summary>
        /// Blocks with no timeout until a pending load completes, then returns whatever the
        /// callback left, which may be null.
        /// </summary>
        public IList<User> Users
        {
            get
            {
                if (_rpcContext_GetUsersXml != null)
                    _rpcContext_GetUsersXml.WaitHandle.WaitOne();
                return _users;
            }
        }

        public User CurrentUser
        {
            get { return _currentUser; }

            // Notifies on each assignment, including null or an unchanged user.
            set
            {
                _currentUser = value;
                base.SendNotification(new UserChangedNotification(value));
            }
        }

        /// <summary>
        /// Returns the in-flight context when one exists, so concurrent callers share a single
        /// request.
        /// </summary>
        public AsyncRpcContext LoadUsersAsync()
        {
            if (_rpcContext_GetUsersXml != null)
                return _rpcContext_GetUsersXml;

            var facade = Facade;
            var fileSys = facade.RetrieveProxy<FileSystemProxy>();

            long lastKnownVersion = fileSys.GetFileVersion(@"Users.xml");
            return _rpcContext_GetUsersXml = _zest_CheckUsersXml.SendAsync(new { x_serial = lastKnownVersion });
        }

        private void LoadUsersComplete(ZestClient zest)
        {
            var facade = Facade;
            var fileSys = facade.RetrieveProxy<FileSystemProxy>();
            var fileName = fileSys.GetDataFilePath(@"Users.xml");

            // Starts from null; the list becomes non-null only when a document is parsed below.
            _users = null;
            XmlDocument xml = null;

            try
            {
                var httpStatus = zest.CompleteAsync();
                switch (httpStatus)
                {
                    // For fresh data, overwrite the local copy, then record its x-serial as the
                    // known version. An absent or non-numeric x-serial throws FormatException,
                    // which is not a WebException.
                    case HttpStatusCode.OK:
                        xml = zest.ResponseXml;
                        xml.Save(fileName);

                        if (xml.DocumentElement != null)
                        {
                            long x_serial = long.Parse(xml.DocumentElement.GetAttribute("x-serial"));
                            fileSys.SetFileVersion(@"Users.xml", x_serial);
                        }

                        break;

                    // Any other status means the local copy is current, so it is loaded and its
                    // timestamp renewed.
                    default:
                        xml = fileSys.LoadXmlDataFile(@"Users.xml");
                        fileSys.UpdateFileTimestamp(@"Users.xml");
                        break;
                }

                NetworkProxy.SetNetworkStatus(true);
            }
            catch (WebException ex)
            {
                // Network state is marked down before choosing between the license path and the
                // cache path.
                if (NetworkProxy.SetNetworkStatus(false))
                    Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);

                // An unauthorized reply ends here with an invalid-license notification; the
                // loaded-users notification is not sent.
                if (ex.Unauthorized())
                {
                    base.SendNotification(new ShellInvalidLicenseNotification());
                    return;
                }
                
                Cybelor.EvraRen.Diagnostics.DebugLog.WriteException(ex);

                //
                // try to load cached data
                //

                var dataFileTimestamp = fileSys.GetDataFileDateStamp(@"Users.xml");
                if (dataFileTimestamp.HasValue)
                {
                    // A cache stamped within the last LOCAL_FILE_EXPIRE_DAYS days is loaded; an
                    // older one is not, and the list ends null.
                    if (dataFileTimestamp > DateTime.Now.AddDays(-GlobalConstants.LOCAL_FILE_EXPIRE_DAYS))
                        xml = fileSys.LoadXmlDataFile(@"Users.xml");
                }
            }

            // //User finds User elements anywhere in the document, not just under the root.
            var xUsers = xml == null ? null: xml.SelectNodes(@"//User");
            if (xUsers != null)
            {
                _users = new List<User>(xUsers.Count);
                foreach (XmlElement xUser in xUsers)
                    _users.Add(new User(xUser));
            }

            // Storing _users first means a thread woken in the Users getter reads the new list.
            if (_rpcContext_GetUsersXml != null)
            {
                _rpcContext_GetUsersXml.SetComplete();
                _rpcContext_GetUsersXml = null;
            }

            base.SendNotification(new LoadedUsersNotification(_users));
        }

        public class UserChangedNotification : Notification
        {
            public const string NAME = @"Proxy/User/User_Changed";

            public UserChangedNotification(User user)
                : base(NAME, user)
            { }

            public User NewUser
            {
                get { return (User)Body; }
            }
        }

        public class LoadedUsersNotification : Notification
        {
            public const string NAME = @"Proxy/User/Loaded_Users";

            public LoadedUsersNotification(IList<User> users)
                : base(NAME, users)
            { }

            /// <summary>
            /// Success is false for a null list, because null fails the is test.
            /// </summary>
            public bool Success
            {
                get { return Body is IList<User>; }
            }

            public IList<User> Users
            {
                get { return (IList<User>)Body; }
            }
        }
    }
}
