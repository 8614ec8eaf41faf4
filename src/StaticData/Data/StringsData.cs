/*
 * Reads one text entry: an id, a reference name, then a counted list of strings that must have at
 * most three items to fit mStrings.
 */
using System.IO;

namespace StaticData.Data
{
	public class StringsData : BaseDataObject
	{
		public string mRefName = string.Empty;
		public string[] mStrings = new string[3];

		public override void ReadFromStream(BinaryReader br)
		{
			mID = br.ReadUInt16();
			mRefName = br.ReadString();
			ushort t_st_Count = br.ReadUInt16();
			for (ushort i = 0; i < t_st_Count; i++)
			{
				mStrings[i] = br.ReadString();
			}
		}
	}
}
