/*
 * Reads one item record: an id, two 16-bit text ids, an item type stored as a 16-bit number, a
 * per-level use limit, a cooldown and one float parameter.
 */
using System.IO;

namespace StaticData.Data
{
	using EItemFunctionType = GlobalDefine.EItemFunctionType;
	public class ItemData : BaseDataObject
	{
		public ushort mDispName;
		public ushort mDesc;
		public EItemFunctionType mItemType;
		public int mMaxUseCntPerLevel;
		public float mCDTime;
		public float mfParam1;

		public override void ReadFromStream(BinaryReader br)
		{
			mID = br.ReadUInt16();
			mDispName = br.ReadUInt16();
			mDesc = br.ReadUInt16();
			mItemType = (EItemFunctionType) (br.ReadUInt16());
			mMaxUseCntPerLevel = br.ReadInt32();
			mCDTime = br.ReadSingle();
			mfParam1 = br.ReadSingle();
		}
	}
}
