/*
 * Reads one task step record from a binary stream: the task name, trigger and finish event names
 * with their parameters, a page and image name, a text id, a time limit and a progress type,
 * followed by two counted award arrays.
 */
using System.IO;

namespace StaticData.Data
{
	public class TaskStepData : BaseDataObject
	{
		public string mTaskName = string.Empty;
		public string mTriggerEventName = string.Empty;
		public string mTriggerEventParam = string.Empty;
		public string mPageName = string.Empty;
		public ushort mDispText;
		public string mDisplayImage = string.Empty;
		public int mTimeLimit;
		public string mFinishEventName = string.Empty;
		public string mFinishEventParam = string.Empty;
		public string mProgressType = string.Empty;
		public ushort[] mAwardItemID = new ushort[2];
		public int[] mAwardItemCount = new int[2];

		public override void ReadFromStream(BinaryReader br)
		{
			mID = br.ReadUInt16();
			mTaskName = br.ReadString();
			mTriggerEventName = br.ReadString();
			mTriggerEventParam = br.ReadString();
			mPageName = br.ReadString();
			mDispText = br.ReadUInt16();
			mDisplayImage = br.ReadString();
			mTimeLimit = br.ReadInt32();
			mFinishEventName = br.ReadString();
			mFinishEventParam = br.ReadString();
			mProgressType = br.ReadString();
			// The award ids and the award counts each carry their own 16-bit count and are read
			// one after the other; both arrays hold 2 slots, so each count must be at most 2, and
			// a count of 1 leaves the second slot at 0.
			ushort t_mAwardItemID_Count = br.ReadUInt16();
			for (ushort i = 0; i < t_mAwardItemID_Count; i++)
			mAwardItemID[i] = br.ReadUInt16();
			ushort t_mAwardItemCount_Count = br.ReadUInt16();
			for (ushort i = 0; i < t_mAwardItemCount_Count; i++)
			mAwardItemCount[i] = br.ReadInt32();
		}
	}
}
