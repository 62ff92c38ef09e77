using System;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>Raised by <see cref="BinaryFile.EventHandlerFileDirty"/> when a dirty record is stored.</summary>
    public class BinaryFileEventArgs : EventArgs
    {
    }
}
