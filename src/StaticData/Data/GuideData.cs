/*
 * Reads one guide record from a binary stream: an id, the guide's name, the next guide's name, a
 * 16-bit description number and a show-once flag.
 */
using System.IO;

namespace StaticData.Data
{
	public class GuideData : BaseDataObject
	{
		public string mGuideName = string.Empty;
		public string mNextGuideName = string.Empty;
		public ushort mDesc;
		public bool mShowOnlyOnce;

		public override void ReadFromStream(BinaryReader br)
		{
			mID = br.ReadUInt16();
			mGuideName = br.ReadString();
			mNextGuideName = br.ReadString();
			mDesc = br.ReadUInt16();
			mShowOnlyOnce = br.ReadBoolean();
		}
	}
}
