using System.IO;

namespace StaticDataTool
{
    /// <summary>
    /// Hands the table bytes on as a stream, unchanged.
    /// </summary>
    public class FileDes
    {
        private static MemoryStream mStream;

        public static Stream DecryptDataToStream(byte[] data)
        {
            mStream = new MemoryStream(data);
            return mStream;
        }

        public static void CloseStream()
        {
            if (mStream != null) {
                mStream.Close();
                mStream = null;
            }
        }
    }
}
