using System;

namespace Cybelor.EvraRen.BinaryFile
{
    /// <summary>
    /// The state kept beside each record: whether its slot is in use and whether it still has to be sent.
    /// It is stored in the slot, so a dirty mark survives a restart.
    /// </summary>
    public class RecordMetaInfo
    {
        internal const byte UsedFlag = 1;
        internal const byte DirtyFlag = 2;

        internal byte Flags;

        public RecordMetaInfo()
        {
        }

        internal RecordMetaInfo(byte flags)
        {
            Flags = flags;
        }

        public bool IsUsed()
        {
            return (Flags & UsedFlag) != 0;
        }

        public bool IsDirty()
        {
            return (Flags & DirtyFlag) != 0;
        }

        public void MarkAsDirty()
        {
            Flags |= DirtyFlag;
        }

        public void MarkAsClean()
        {
            Flags = (byte)(Flags & ~DirtyFlag);
        }
    }
}
