/*
 * Reads one in-app purchase record from a binary stream into public fields, in a fixed order that
 * must match the layout the data file was written with.
 */
using System.IO;

namespace StaticData.Data
{
	using EChannel = GlobalDefine.EChannel;
	using EIAPFunction = GlobalDefine.EIAPFunction;
	public class IAPData : BaseDataObject
	{
		public string mRefName = string.Empty;
		public EChannel mChanel;
		public float mPrice;
		public string mIAPID = string.Empty;
		public EIAPFunction mIAPFunction;
		public ushort mParamID;
		public int mParamCount;
		public bool mRemoveAd;
		public string mIAPName = string.Empty;
		public string mIAPDesc = string.Empty;

		public override void ReadFromStream(BinaryReader br)
		{
			mID = br.ReadUInt16();
			mRefName = br.ReadString();
			// Channel and function values are stored as 16-bit numbers and cast straight to their
			// enums; a number with no matching enum member is kept as is, without an error.
			mChanel = (EChannel) (br.ReadUInt16());
			mPrice = br.ReadSingle();
			mIAPID = br.ReadString();
			mIAPFunction = (EIAPFunction) (br.ReadUInt16());
			mParamID = br.ReadUInt16();
			mParamCount = br.ReadInt32();
			mRemoveAd = br.ReadBoolean();
			mIAPName = br.ReadString();
			mIAPDesc = br.ReadString();
		}
	}
}
