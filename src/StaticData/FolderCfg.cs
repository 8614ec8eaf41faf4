/*
 * Holds the XML and binary folder prefixes as shared static state; each setter appends a backslash
 * when one is missing, so "Data" becomes "Data\" and callers can append a file name directly.
 */
using System;

namespace StaticData
{	
	public class FolderCfg
	{
		private static string BinPath = "Xml\\";
		private static string XmlPath = ".\\Xml\\";
		
		public static string XmlFolder()
		{
			return XmlPath;
		}
		
		public static void SetXmlFolder(string folder)
		{
			XmlPath = folder;
			if(!XmlPath.EndsWith("\\"))
			{
				XmlPath += "\\";
			}
		}
		
		public static string BinFolder()
		{
			return BinPath;
		}
		
		public static void SetBinFolder(string folder)
		{
			BinPath = folder;
			if(!BinPath.EndsWith("\\"))
			{
				BinPath += "\\";
			}
		}
	}
}
