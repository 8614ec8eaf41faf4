/*
 * Opens files wrapped in binary writers or readers. Any exception while opening is logged and
 * turned into a null return, so callers must check for null. On success the caller owns the stream
 * and must close it.
 */
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// IO工具箱
/// </summary>
public class IOHelper
{
    /// <summary>
    /// 创建文件二进制流写入器
    /// </summary>
    /// <param name="filePathName">文件全名(完整路径名)</param>
    /// <returns>文件二进制流写入器</returns>
    public static BinaryWriter CreateFileStreamWriter(string filePathName, FileMode fm = FileMode.Create)
    {
        try
        {
            // With the default FileMode.Create, an existing file is truncated.
            FileStream _fs = new FileStream(filePathName, fm);
            // Closing or disposing the writer also closes this FileStream.
            BinaryWriter bw = new BinaryWriter(_fs);
            return bw;
        }
        catch (Exception errStr)
        {
            Debug.LogError(errStr.ToString());
            return null;
        }
    }

    /// <summary>
    /// 创建文件二进制流读取器
    /// </summary>
    /// <param name="filePathName">文件全名(完整路径名)</param>
    /// <returns>文件二进制流读取器</returns>
    public static BinaryReader CreateFileStreamReader(string filePathName)
    {
        try
        {
            // FileMode.Open throws when the file does not exist, which gives the logged null path.
            FileStream _fs = new FileStream(filePathName, FileMode.Open);
            BinaryReader br = new BinaryReader(_fs);
            return br;
        }
        catch (Exception errStr)
        {
            Debug.LogError(errStr.ToString());
            return null;
        }
    }
}
