/*
 * Loads game tables from binary resource files into one dictionary per record type, keyed by
 * record id. A lazily created shared instance holds the dictionaries, and LoadData must run before
 * anything reads them, UnlockMgr included. Each file is loaded as a TextAsset, turned into a
 * stream by StaticDataTool.FileDes, and read record after record until the stream runs out, with
 * each record type decoding its own fields through ReadFromStream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using StaticData.Data;

namespace StaticData
{
    /// <summary>
    /// Base for every table record; mID is the dictionary key, and each record type's
    /// ReadFromStream sets it as its first field.
    /// </summary>
    public abstract class BaseDataObject
    {
        public ushort mID;
        public abstract void ReadFromStream(BinaryReader br);
    }
    
    public class StaticDataMgr
    {
    	private static StaticDataMgr instance = null;
    	/// <summary>
    	/// Created on first read; a subclass can replace it through the protected setter.
    	/// </summary>
    	public static StaticDataMgr mInstance 
    	{ 
    		get
    		{
    			if(instance == null)
    			{
    				instance = new StaticDataMgr();
    			}
    	
    			return instance;
    		}
    		protected set
    		{
    			instance = value;
    		}
    	}
    
		/// <summary>
		/// A second call adds the same ids again, and Dictionary.Add then throws ArgumentException,
		/// which the loader does not catch.
		/// </summary>
		public void LoadData()
		{
            LoadDataBinWorker<GuideData>("Guide.bytes", mGuideDataMap);
            LoadDataBinWorker<IAPData>("IAP.bytes", mIAPDataMap);
            LoadDataBinWorker<ItemData>("Item.bytes", mItemDataMap);
            LoadDataBinWorker<LevelData>("Level.bytes", mLevelDataMap);
            LoadDataBinWorker<LockData>("Lock.bytes", mLockDataMap);
            LoadDataBinWorker<StringsData>("Strings.bytes", mStringsDataMap);
            LoadDataBinWorker<TaskStepData>("TaskStep.bytes", mTaskStepDataMap);

            Console.WriteLine("Read All Data Done!");
		}

        public Dictionary<System.UInt16, GuideData> mGuideDataMap = new Dictionary<System.UInt16, GuideData>();
        public Dictionary<System.UInt16, IAPData> mIAPDataMap = new Dictionary<System.UInt16, IAPData>();
        public Dictionary<System.UInt16, ItemData> mItemDataMap = new Dictionary<System.UInt16, ItemData>();
        public Dictionary<System.UInt16, LevelData> mLevelDataMap = new Dictionary<System.UInt16, LevelData>();
        public Dictionary<System.UInt16, LockData> mLockDataMap = new Dictionary<System.UInt16, LockData>();
        public Dictionary<System.UInt16, StringsData> mStringsDataMap = new Dictionary<System.UInt16, StringsData>();
        public Dictionary<System.UInt16, TaskStepData> mTaskStepDataMap = new Dictionary<System.UInt16, TaskStepData>();

        private System.IO.Stream OpenBinDataFile(string filename)
        {
            // Resources.Load takes paths without an extension, so the last 6 characters, ".bytes",
            // are cut: "Guide.bytes" becomes "Guide". It also takes '/' as its only separator.
            TextAsset binAsset = Resources.Load((FolderCfg.BinFolder() + filename.Substring(0, filename.Length - 6)).Replace('\\', '/')) as TextAsset;
            // If no resource matches the path, binAsset is null and reading .bytes throws before
            // the loader's try block is reached.
            return StaticDataTool.FileDes.DecryptDataToStream(binAsset.bytes);
        }

        private void LoadDataBinWorker<ClassType>(string filename, object dic, Action<ClassType> process = null)
            where ClassType : BaseDataObject, new()
        {
            // The map is passed as object and cast back; if its value type differs from ClassType,
            // the cast yields null and the first Add throws NullReferenceException.
            Dictionary<ushort, ClassType> dataMap = dic as Dictionary<ushort, ClassType>;
            System.IO.BinaryReader br = null;
            System.IO.Stream binInput = OpenBinDataFile(filename);
            br = new System.IO.BinaryReader(binInput);

            try
            {
                // Reads records until the reader runs past the end; the EndOfStreamException
                // caught below is the normal way out of this loop.
                while (true)
                {
                    ClassType record = new ClassType();
                    record.ReadFromStream(br);

                    // A repeated id throws ArgumentException, which neither catch handles, so
                    // loading stops for this table and for every table after it in LoadData.
                    dataMap.Add(record.mID, record);
                    if (process != null)
                    {
                        process.Invoke(record);
                    }
                }
            }
            catch (System.IO.EndOfStreamException)
            {
                // The end can also be reached partway through a record; that record is dropped
                // without notice, because Add only runs after a complete read.
                Console.WriteLine(filename + "Load Data Done");
            }
            catch (System.IO.IOException ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                // Closing the reader also closes binInput; CloseStream is then called on FileDes,
                // pairing with the DecryptDataToStream call in OpenBinDataFile.
                br.Close();
                StaticDataTool.FileDes.CloseStream();
            }
        }
    }
}
