using System;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>The file's own header: <see cref="Dirty"/> is set while the file holds changes not yet sent.</summary>
    public class BinaryFileHeader
    {
        public bool Dirty { get; internal set; }
    }
}
