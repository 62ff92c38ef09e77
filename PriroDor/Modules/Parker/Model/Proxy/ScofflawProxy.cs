/*
 * Keeps a local binary file of scofflaw records in step with the server and looks up plates in it.
 * ScofflawJW is the node type LitJson builds while parsing a download. Each array element it
 * receives through Add becomes a ScofflawDC and goes to the static ProcessScofflawDC callback,
 * which ScofflawProxy points at its own method that appends to the file. On a 200 reply the proxy
 * first stops the index loader and replaces the file, then records stream in, and completion
 * stores the reply's x_serial as the file version. Searches run on the thread pool, wait for the
 * index and any download, then read by PrimaryTag.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Cybelor.EvraRen.BinaryFile;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.Rpc;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Parker.Controller;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;
using LitJson;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy
    {
    /// <summary>
    /// JSON node that LitJson fills through IOrderedDictionary and IList. Object members go through
    /// the indexer into _innerDic, scalars go into _value, and array elements go to Add, which
    /// converts them instead of storing them. The many members that throw NotSupportedException
    /// mean a wrapper cannot be written back to JSON, counted or indexed by position.
    /// </summary>
    public class ScofflawJW : IJsonWrapper, IOrderedDictionary, IList
        {
        #region static methods
        /// <summary>
        /// Reads a member of an object node and unwraps it to T. The entry is itself a ScofflawJW,
        /// so its stored scalar is taken and converted: Guid and DateTime are parsed from strings,
        /// decimal goes through Convert.ToDecimal, and other types are unboxed as stored. For
        /// example, a JSON number 42.75 held as a double becomes 42.75m.
        /// </summary>
        public static T GetPropertyValue<T> (object ob, string property)
            {
            var propertyValue = ((IDictionary) ob) [property];
            // A JSON null or absent member is returned cast to T, which gives null for reference
            // types such as string.
            if (propertyValue == null)
                {
                return (T) propertyValue;
                }

            var value = ((ScofflawJW) ((IDictionary) ob) [property]).InternalValue;
            if (typeof (T) == typeof (Guid))
                {
                value = new Guid ((string) value);
                }

            if (typeof(T) == typeof(DateTime))
                {
                value = DateTime.Parse((string) value);
                }

            if (typeof(T) == typeof(decimal))
                {
                value = Convert.ToDecimal(value);
                }

            // For int, string and the like the value must already be boxed as exactly T, since
            // unboxing does no conversion.
            return (T) value;
            }
        #endregion


        private IList _innerList;
        private IDictionary _innerDic;
        private Object _value;
        /// <summary>
        /// Static and shared by every wrapper, so whichever proxy assigned it last receives every
        /// parsed record.
        /// </summary>
        public static Action <ScofflawDC> ProcessScofflawDC;
        /// <summary>
        /// Set through SetJsonType; the Is* properties and GetJsonType read it.
        /// </summary>
        private JsonType type;


        /// <summary>
        /// Called for each element of a JSON array. The element must be an object node. Its four
        /// members are read with GetPropertyValue into a new ScofflawDC, which is passed to the
        /// callback. Nothing is added to _innerList and 1 is returned every time, so the parsed
        /// array stays empty and the records are not kept in memory.
        /// </summary>
        public Int32 Add (Object value)
            {
            var entry = (IDictionary) value;
            var scofflawDC = new ScofflawDC
                {
                ActionID = GetPropertyValue<Guid> (entry, "ActionID"),
                PrimaryTag = GetPropertyValue<string> (entry, "PrimaryTag"),
                TotalAmountOwed = GetPropertyValue<Decimal> (entry, "TotalAmountOwed"),
                TotalNotices = GetPropertyValue<int> (entry, "TotalNotices")
                };
            if (ProcessScofflawDC != null)
                {
                ProcessScofflawDC (scofflawDC);
                }

            return 1;
            }

        private Object InternalValue
            {
            get { return _value; }
            }

        public Boolean IsArray
            {
            get { return (type == JsonType.Array); }
            }

        public Boolean IsBoolean
            {
            get { return (type == JsonType.Boolean); }
            }

        public Boolean IsDouble
            {
            get { return (type == JsonType.Double); }
            }

        public Boolean IsInt
            {
            get { return (type == JsonType.Int); }
            }

        public Boolean IsLong
            {
            get { return (type == JsonType.Long); }
            }

        public Boolean IsObject
            {
            get { return (type == JsonType.Object); }
            }

        public Boolean IsString
            {
            get { return (type == JsonType.String); }
            }

        void IDictionary.Clear ()
            {
            _innerList.Clear();
            }

        IDictionaryEnumerator IOrderedDictionary.GetEnumerator()
            {
            return _innerDic.GetEnumerator();
            }

        void IOrderedDictionary.RemoveAt(Int32 idx)
            {
            _innerList.RemoveAt(idx);
            }

        IDictionaryEnumerator IDictionary.GetEnumerator()
            {
            return _innerDic.GetEnumerator();
            }

        void IDictionary.Remove(Object key)
            {
            _innerDic.Remove(key);
            }

        Object IDictionary.this[Object key]
            {
            get
                {
                return _innerDic [key];
                }
            set
                {
                _innerDic [key] = value;
                }
            }

        public ICollection Keys
            {
            get
                {
                return _innerDic.Keys;
                }
            }

        public ICollection Values
            {
            get
                {
                return _innerDic.Values;
                }
            }

        Boolean IDictionary.IsReadOnly
            {
            get
                {
                return _innerDic.IsReadOnly;
                }
            }

        Boolean IDictionary.IsFixedSize
            {
            get
                {
                return _innerDic.IsFixedSize;
                }
            }

        IEnumerator IEnumerable.GetEnumerator()
            {
            return _innerList.GetEnumerator();
            }

        Boolean IList.Contains(Object value)
            {
            return _innerList.Contains(value);
            }

        Boolean IDictionary.Contains(Object key)
            {
            return _innerDic.Contains(key);
            }

        void IList.Clear()
            {
            _innerList.Clear();
            }

        public void Add(object key, object value)
            {
            throw new NotSupportedException();
            }


        public int IndexOf(object value)
            {
            throw new NotSupportedException();
            }

        public void Insert(int index, object value)
            {
            throw new NotSupportedException();
            }

        void IList.RemoveAt(Int32 index)
            {
            _innerList.RemoveAt(index);
            }

        Boolean IList.IsReadOnly
            {
            get
                {
                return _innerList.IsReadOnly;
                }
            }

        Boolean IList.IsFixedSize
            {
            get
                {
                return _innerList.IsFixedSize;
                }
            }

        void IList.Remove(Object value)
            {
            _innerList.Remove(value);
            }

        Object IOrderedDictionary.this[Int32 idx]
            {
            get
                {
                throw new NotSupportedException();
                }
            set
                {
                throw new NotSupportedException();
                }
            }

        public void CopyTo(Array array, Int32 index)
            {
            throw new NotSupportedException();
            }


        public Int32 Count
            {
            get
                {
                throw new NotSupportedException();
                }
            }

        public Object SyncRoot
            {
            get { throw new NotSupportedException(); }
            }


        public Boolean IsSynchronized
            {
            get { throw new NotSupportedException(); }
            }


        public void Insert(Int32 idx, Object key, Object value)
            {
            throw new NotSupportedException();
            }

        Object IList.this[Int32 index]
            {
            get
                {
                throw new NotSupportedException();
                }
            set
                {
                throw new NotSupportedException();
                }
            }


        public String ToJson()
            {
            throw new NotSupportedException();
            }

        public void ToJson(JsonWriter writer)
            {
            throw new NotSupportedException();
            }


        /// <summary>
        /// Each getter unboxes _value to its exact type, so a value set with SetInt must be read
        /// with GetInt.
        /// </summary>
        public Boolean GetBoolean()
            {
            return (Boolean) _value;
            }

        public Double GetDouble()
            {
            return (Double) _value;
            }

        public Int32 GetInt()
            {
            return (Int32) _value;
            }

        public JsonType GetJsonType()
            {
            return type;
            }

        public Int64 GetLong()
            {
            return (Int64) _value;
            }

        public String GetString()
            {
            return (String) _value;
            }

        public void SetBoolean(Boolean val)
            {
            _value = val;
            }

        public void SetDouble(Double val)
            {
            _value = val;
            }

        public void SetInt(Int32 val)
            {
            _value = val;
            }

        /// <summary>
        /// Creates the node's backing collection. Only Array gets a list; every other type, scalars
        /// included, gets an empty dictionary. Both collections start null, so list or dictionary
        /// members must not be used before this is called.
        /// </summary>
        public void SetJsonType(JsonType jtype)
            {
            if (jtype == JsonType.Array)
                {
                _innerList = new ArrayList();
                }

            else
                {
                _innerDic = new Dictionary<Object, Object>();
                }

            type = jtype;
            }

        public void SetLong(Int64 val)
            {
            _value = val;
            }

        public void SetString(String val)
            {
            _value = val;
            }
        }

    /// <summary>
    /// Owns the scofflaw file and its PrimaryTag index, downloads replacements and answers plate
    /// searches. It coordinates three threads: the low-priority index loader, the HTTP response
    /// thread that rewrites the file, and the thread-pool searches.
    /// </summary>
    public class ScofflawProxy : Cybelor.EvraRen.MVC.Patterns.Proxy
        {
        /// <summary>
        /// Stays unsignaled until the index loader finishes or is aborted. It is then set once and
        /// the field is cleared, so null means there is nothing to wait for.
        /// </summary>
        private AutoResetEvent _indexLoadHandle = new AutoResetEvent (false);
        /// <summary>
        /// Guards the start of a download so that concurrent callers share one request.
        /// </summary>
        private readonly object _lock = new object();


        /// <summary>
        /// Blocks the caller while a download is running, so the index loader does not read a file
        /// that is being replaced.
        /// </summary>
        public ScofflawFile ScofflawFile
            {
            get
                {
                if (_rpcContext_CheckScofflaws != null && !_rpcContext_CheckScofflaws.IsComplete)
                    {
                    _rpcContext_CheckScofflaws.WaitHandle.WaitOne();
                    }

                return _scofflawFile;
                }
            }

        private BinaryFileIndex _fileStoreIndexByPrimaryTag;
        private ScofflawFile _scofflawFile;
        private readonly ZestClient _zest_CheckScofflaws;
        /// <summary>
        /// Non-null while a request is in flight; DownloadScofflaws_Complete completes and clears
        /// it.
        /// </summary>
        private AsyncRpcContext _rpcContext_CheckScofflaws;
        /// <summary>
        /// Becomes true on the first DownloadScofflawFile call and stays true, so a search triggers
        /// the download only once per proxy.
        /// </summary>
        private bool _downloadStarted;
        private readonly Thread _indexLoadThread;
        /// <summary>
        /// True while a search is queued or running.
        /// </summary>
        private bool _searchInProgress;


        /// <summary>
        /// Wires the client callbacks, points the static ScofflawJW callback at this proxy and
        /// opens the file. Unless only online lookup is configured, it then starts building the
        /// index in the background.
        /// </summary>
        public ScofflawProxy()
            {
            // OK carries a new file and NotModified means the local file is current.
            // ClearOldScofflaws runs before the body is parsed.
            _zest_CheckScofflaws = new ScofflawZestClient
                {
                Callback = DownloadScofflaws_Complete,
                Accept = new[] {"text/json"},
                ExpectedReturnCodes = new[] {HttpStatusCode.OK, HttpStatusCode.NotModified},
                OnBeforeResponseParse = ClearOldScofflaws
                };

            ScofflawJW.ProcessScofflawDC = ProcessScofflawDC;

            ProxyServiceHelper.SetupZestClient (_zest_CheckScofflaws, "Services/ParkerProxyService.ashx/CheckScofflaws");

            InitBinaryFiles();

            if (Facade.RetrieveProxy<SystemConfigProxy>().OnlineScofflawOnly == false)
                {
                _indexLoadThread = new Thread (AsyncLoadFileIndex) {Priority = ThreadPriority.Lowest};
                _indexLoadThread.Start();
                }
            else
                {
                // In online-only mode no index is built.
                _fileStoreIndexByPrimaryTag = null;
                }
            }


        /// <summary>
        /// Runs on the index thread. It reads the file through the ScofflawFile property, so it
        /// first waits for any download in progress.
        /// </summary>
        private void AsyncLoadFileIndex()
            {
                {
                try
                    {
                    _fileStoreIndexByPrimaryTag = new BinaryFileIndex (ScofflawFile, "PrimaryTag");
                    }
                catch (Exception ex)
                    {
                    // A failed build is logged and leaves the index null.
                    DebugLog.WriteException (ex);
                    }

                finally
                    {
                    // Wakes waiters even after a failure, and clears the handle so later searches
                    // do not wait.
                    if (_indexLoadHandle != null)
                        {
                        _indexLoadHandle.Set();
                        _indexLoadHandle = null;
                        }
                    }
                }
            }

        /// <summary>
        /// Opens the data file. If opening fails, the file is deleted and created afresh. A second
        /// failure is not caught and reaches the caller.
        /// </summary>
        private void InitBinaryFiles()
            {
            FileSystemProxy fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();

                {
                try
                    {
                    _scofflawFile =
                        new ScofflawFile (fileSystemProxy.GetDataFilePath ("Scofflaw({0}).bin"), typeof (ScofflawDC));
                    _scofflawFile.Open();
                    }
                catch (Exception e)
                    {
                    // remove the file and open it again to create a new file
                    DebugLog.WriteException (e);
                    // The name to delete is built by formatting the path pattern with the
                    // ScofflawFile BinaryFileAttribute.
                    string fileName = String.Format (
                        fileSystemProxy.GetDataFilePath ("Scofflaw({0}).bin"),
                        Attribute.GetCustomAttribute (typeof (ScofflawFile), typeof (BinaryFileAttribute)));

                    if (File.Exists (fileName))
                        {
                        File.Delete (fileName);
                        }

                    _scofflawFile =
                        new ScofflawFile (fileSystemProxy.GetDataFilePath ("Scofflaw({0}).bin"), typeof (ScofflawDC));
                    _scofflawFile.Open();
                    }
                }
            }

        /// <summary>
        /// Queues a plate search for the given state. A request made while another search is
        /// running is dropped, not queued.
        /// </summary>
        public void FillScofflawForPrimaryTag(InventoryState inventoryState)
            {
                {
                if (_searchInProgress == false)
                    {
                    _searchInProgress = true;
                    ThreadPool.QueueUserWorkItem (ScofflawSearchAsync, inventoryState);
                    }
                }
            }

        /// <summary>
        /// Searches in a fixed order: start the download if none was started, wait for the index,
        /// wait for the download, then read the record whose PrimaryTag equals the plate. The
        /// result is null when the loaded record is not a ScofflawDC. It is stored on the state and
        /// announced with ScofflawSearchCompleteNotification.
        /// </summary>
        private void ScofflawSearchAsync (object state)
            {
                {
                    try
                    {
                    var context = (InventoryState) state;
                    if (_downloadStarted == false)
                        {
                        DownloadScofflawFile();
                        }

                    // Keeps a local reference because the loader or AbortScofflawIndexing may
                    // clear the field after signaling it.
                    AutoResetEvent fileResetEvent = _indexLoadHandle;             // store current load state
                    if (_indexLoadHandle != null)
                        {
                        SendNotification(
                            new ShellLoadingNotification("Loading scofflaw ..."));

                        // A loading message is shown while the index is being built.
                        fileResetEvent.WaitOne();
                        SendNotification(new ShellLoadingNotification (false));
                        }

                    if (_rpcContext_CheckScofflaws != null)
                        {
                        SendNotification(new ShellLoadingNotification(true, "Downloading scofflaw ..."));
                        // Waiting on the download context lets the lookup see the new file.
                        _rpcContext_CheckScofflaws.WaitHandle.WaitOne();

                        SendNotification (new ShellLoadingNotification (false));
                        }

                    var scofflaw = _fileStoreIndexByPrimaryTag.LoadRecord(context.Plate) as ScofflawDC;

                    context.ScofflawInfo = scofflaw;
                    SendNotification(new ScofflawSearchCompleteNotification(context));
                    }
                catch (Exception e)
                    {
                    DebugLog.WriteException(e);
                    throw;
                    }

                finally
                    {
                    // Cleared even on failure so that a later request can start a search.
                    _searchInProgress = false;
                    }
                }
            }

        /// <summary>
        /// Start or join asynchronous download of scofflaw file.  
        /// </summary>
        public AsyncRpcContext DownloadScofflawFile()
            {
            // Sets _downloadStarted and checks the context under one lock, so concurrent calls
            // either join the running request or start exactly one.
            lock (_lock)
                {
                _downloadStarted = true;

                // Return the context if an update is already in progress
                if (_rpcContext_CheckScofflaws != null && !_rpcContext_CheckScofflaws.IsComplete)
                    {
                    return _rpcContext_CheckScofflaws;
                    }

                // Setup the request
                FileSystemProxy filesystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
                // The stored version of the local file is sent as version; a NotModified reply
                // leaves the file as it is.
                long fileVersion = filesystemProxy.GetFileVersion (_scofflawFile.PathName);
                _rpcContext_CheckScofflaws =
                    _zest_CheckScofflaws.SendAsync (new {version = fileVersion});

                return _rpcContext_CheckScofflaws;
                }
            }

        /// <summary>
        /// Stops the index loader if it has not finished. The handle is copied first, then set in
        /// finally even if Abort throws, so waiters are released; after that the field is cleared.
        /// </summary>
        void AbortScofflawIndexing()
            {
            AutoResetEvent sH = _indexLoadHandle;
            if (_indexLoadHandle != null)
                {
                try
                    {
                    _indexLoadThread.Abort();
                    }

                catch (Exception e)
                    {
                    DebugLog.WriteException (e);
                    }

                finally
                    {
                    // release Semaphore for any waiters
                    sH.Set();
                    _indexLoadHandle = null;
                    }
                }
            }

        /// <summary>
        /// Runs on the response thread before the body is parsed, and only a 200 reply replaces
        /// data. The loader is stopped, the file is closed and deleted, a new empty file is created
        /// and a new index is made on it. The records parsed next are then appended to the fresh
        /// file.
        /// </summary>
        void ClearOldScofflaws (HttpStatusCode code)
            {
            if (code != HttpStatusCode.OK)
                {
                return;
                }


            // abort the background index loader
            AbortScofflawIndexing();

            _fileStoreIndexByPrimaryTag = null;

            //  close out and delete the file
            _scofflawFile.Close();
            File.Delete (_scofflawFile.PathName);

            //  reinit to create file
            InitBinaryFiles();

            //  prime the index loader
            _fileStoreIndexByPrimaryTag = new BinaryFileIndex (_scofflawFile, "PrimaryTag");
            }

        /// <summary>
        /// Called for each parsed array element through ScofflawJW.Add, on the response thread. The
        /// record is marked clean, then appended.
        /// </summary>
        void ProcessScofflawDC (ScofflawDC dc)
            {
            dc.RecordInfo.MarkAsClean();
            _scofflawFile.AppendRecord (dc);
            }

        /// <summary>
        /// Completion callback of the download. A 200 reply stores its x_serial, if present, as the
        /// file version that the next request sends. Any other status only updates the file
        /// timestamp.
        /// </summary>
        public void DownloadScofflaws_Complete (ZestClient zest)
            {
            var locationZestClient = (ScofflawZestClient) zest;

                try
                {
                FileSystemProxy fileSystemProxy = Facade.RetrieveProxy<FileSystemProxy>();
                HttpStatusCode code = zest.CompleteAsync();

                if (code == HttpStatusCode.OK)
                    {
                    if (((IDictionary) locationZestClient.ScofflawJsonWrapper) ["x_serial"] != null)
                        {
                        long serial = ((ScofflawJW) ((IDictionary) locationZestClient.ScofflawJsonWrapper) ["x_serial"]).GetLong();
                        fileSystemProxy.SetFileVersion (_scofflawFile.PathName, serial);
                        }
                    }

                else
                    {
                    fileSystemProxy.UpdateFileTimestamp (_scofflawFile.PathName);
                    }

                // Reaching this point marks the network as available.
                NetworkProxy.SetNetworkStatus (true);
                }

            catch (WebException e)
                {
                NetworkProxy.SetNetworkStatus (false);
                // An unauthorized reply raises the invalid-license notification and returns here.
                if (ProxyServiceHelper.Unauthorized (e))
                    {
                    SendNotification (new ShellInvalidLicenseNotification());
                    return;
                    }
                }

            catch (Exception e)
                {
                DebugLog.WriteException (e);
                SendNotification (new ShellExceptionNotification (e));
                }

            if (_rpcContext_CheckScofflaws == null)
                {
                return;
                }

            // Completing the context releases the searches and ScofflawFile getters that wait on
            // it. Clearing it lets the next DownloadScofflawFile send a new request.
            _rpcContext_CheckScofflaws.SetComplete();
            _rpcContext_CheckScofflaws = null;
            }


        /// <summary>
        /// Stops the index loader and closes the file when the proxy is removed.
        /// </summary>
        public override void OnRemove()
            {
            base.OnRemove();

            AbortScofflawIndexing();
            //  close the file (has no effect if already closed)
            if ((_scofflawFile != null) && _scofflawFile.IsOpen())
                {
                _scofflawFile.Close();
                }
            }
        }
    }
