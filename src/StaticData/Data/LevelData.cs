/*
 * Reads one level record from a binary stream, starting with a counted list of star ratios and
 * then the map name, rotation speed and ball counts.
 */
using System.IO;

namespace StaticData.Data
{
    public class LevelData : BaseDataObject
    {
        public float[] mStarBallCntRatio = new float[3];
        public string mMapName = string.Empty;
        public float mRotateSpeedRatio;
        public int mShootBallCount;
        public int mBallColorCount;
        public int mAddBallCount;

        public override void ReadFromStream(BinaryReader br)
        {
            mID = br.ReadUInt16();
            // The count must be at most 3, the length of mStrarBallCntRatio's array; a count of 2
            // fills slots 0 and 1 and leaves slot 2 at 0, and a count above 3 makes the indexer
            // throw IndexOutOfRangeException.
            ushort t_st_Count = br.ReadUInt16();
            for (ushort i = 0; i < t_st_Count; i++)
            {
                mStarBallCntRatio[i] = br.ReadSingle();
            }
            mMapName = br.ReadString();
            mRotateSpeedRatio = br.ReadSingle();
            mShootBallCount = br.ReadInt32();
            mBallColorCount = br.ReadInt32();
            mAddBallCount = br.ReadInt32();
        }
    }
}
