/*
 * Tracks completion of one asynchronous call and lets threads wait on it through a lazily created
 * event. SetComplete and the WaitHandle getter are ordered so that a waiter is released whichever
 * of them runs first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Common.Model.Rpc
{
    public class AsyncRpcContext : IDisposable
    {
        private AutoResetEvent _waitHandle;
        private bool _disposed;

        public AsyncRpcContext()
        {
            StateItems = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        public IDictionary<string, object> StateItems
        { get; private set; }

        public IAsyncResult InnerAsyncResult
        { get; set; }

        /// <summary>
        /// CompareExchange makes racing callers share one event, and the losing caller closes its
        /// spare. Setting the event when the call is already complete covers a SetComplete that ran
        /// before any handle existed. Because this is an AutoResetEvent, each Set releases one
        /// waiter.
        /// </summary>
        public WaitHandle WaitHandle
        { get {
                if (_waitHandle != null)
                    return _waitHandle;

                AutoResetEvent newWaitHandle = new AutoResetEvent(false);
                if (Interlocked.CompareExchange(ref _waitHandle, newWaitHandle, null) != null)
                    newWaitHandle.Close();

                if (IsComplete)
                    _waitHandle.Set();

                return _waitHandle;
        } }

        public bool IsComplete
        { get; private set; }

        public void SetComplete()
        {
            IsComplete = true;

            // The flag is written before the handle is read, pairing with the getter's check so
            // that completion is not missed.
            Thread.MemoryBarrier();

            if (_waitHandle != null)
                _waitHandle.Set();
        }

        /// <summary>
        /// Reading each WaitHandle creates any missing events before the combined wait.
        /// </summary>
        public static bool WaitAll(AsyncRpcContext[] waitList, int msTimeout)
        {
            List<WaitHandle> waitHandles = new List<WaitHandle>();
            foreach (var ctx in waitList)
                waitHandles.Add(ctx.WaitHandle);

            return ThreadUtils.WaitAll(waitHandles, msTimeout);
        }

        /// <summary>
        /// Repeat calls do nothing; the finalizer goes through the same path.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            if (_waitHandle != null)
            {
                _waitHandle.Close();
                _waitHandle = null;
            }
            
            _disposed = true;
            GC.SuppressFinalize(this);
        }

        ~AsyncRpcContext()
        {
            if (!_disposed)
                Dispose();
        }
    }
}
