/*
 * Reads one unlock rule: its id, the stars needed, a lock type stored as a 16-bit number and two
 * integer parameters, the first of which UnlockMgr treats as a level number for Level locks.
 */
using System.IO;

namespace StaticData.Data
{
    using ELockType = GlobalDefine.ELockType;
    public class LockData : BaseDataObject
    {
        public int mNeedStarCount;
        public ELockType mLockType;
        public int mLockParam1;
        public int mLockParam2;

        public override void ReadFromStream(BinaryReader br)
        {
            mID = br.ReadUInt16();
            mNeedStarCount = br.ReadInt32();
            mLockType = (ELockType)(br.ReadUInt16());
            mLockParam1 = br.ReadInt32();
            mLockParam2 = br.ReadInt32();
        }
    }
}
