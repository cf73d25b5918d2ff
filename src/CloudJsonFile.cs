/*
 * Reads and writes whole JSON text files at fixed paths held in OVal: a cloud file, a local save
 * file, and the normal and free EX files. Each read creates an empty file when none exists and
 * returns an empty string; otherwise it returns the full contents. Each write replaces the file's
 * contents entirely.
 */
using System;
using System.IO;

using LitJson;

public class CloudJsonFile
{
    public CloudJsonFile()
	{
	}

    /// <summary>
    /// 读取cloud json文件
    /// </summary>
    public static string ReadCloudFile()
    {
        // A missing file is created empty, so the next read finds a file to open.
        FileInfo fileCloudJson = new FileInfo(OVal.cloudJsonPath);
        if (!fileCloudJson.Exists)
        {
            fileCloudJson.CreateText().Dispose();
            return string.Empty;
        }

        string contents = string.Empty;
        // Disposing the reader also closes the stream. The using block then disposes the stream
        // again, which does no harm.
        using (FileStream fileStream = new FileStream(OVal.cloudJsonPath, FileMode.Open))
        {
            StreamReader streamReader = new StreamReader(fileStream);
            contents = streamReader.ReadToEnd();
            streamReader.Close();
            streamReader.Dispose();
        }
        return contents;
    }

	/// <summary>
	/// 读取ls json文件
	/// </summary>
	public static string ReadLocalSaveFile()
	{
		FileInfo fileCloudJson = new FileInfo(OVal.localSaveJsonPath);
		if (!fileCloudJson.Exists)
		{
			fileCloudJson.CreateText().Dispose();
			return string.Empty;
		}
		
		string contents = string.Empty;
		using (FileStream fileStream = new FileStream(OVal.localSaveJsonPath, FileMode.Open))
		{
			StreamReader streamReader = new StreamReader(fileStream);
			contents = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader.Dispose();
		}
		return contents;
	}
	
	/// <summary>
	/// 写入本地存储到文件
	/// </summary>
	public static void WriteSaveFile(string sFrameInfo)
	{
		// FileMode.Create truncates an existing file, so the whole save is replaced rather than
		// appended to.
		using (FileStream fileStream = new FileStream(OVal.localSaveJsonPath, FileMode.Create))
		{
			StreamWriter streamWriter = new StreamWriter(fileStream);
			streamWriter.Write(sFrameInfo);
			streamWriter.Close();
			streamWriter.Dispose();
		}
	}

    /// <summary>
    /// 写入cloud文件
    /// </summary>
    public static void WriteCloudFile(string sFrameInfo,int i_Index=1)
    {
        // Behaves like WriteSaveFile, but replaces the whole cloud file.
        using (FileStream fileStream = new FileStream(OVal.cloudJsonPath, FileMode.Create))
        {
            StreamWriter streamWriter = new StreamWriter(fileStream);
            streamWriter.Write(sFrameInfo);
            streamWriter.Close();
            streamWriter.Dispose();
        }
    }

    /// <summary>
    /// 读取EX文件
    /// </summary>
    public static string ReadCloudNormalExFile()
    {
        FileInfo fileCloudJson = new FileInfo(OVal.cloudNormalEXJsonPath);
        if (!fileCloudJson.Exists)
        {
            fileCloudJson.CreateText().Dispose();
            return string.Empty;
        }

		string contents = string.Empty;
		using (FileStream fileStream = new FileStream(OVal.cloudNormalEXJsonPath, FileMode.Open))
        {
            StreamReader streamReader = new StreamReader(fileStream);
            contents = streamReader.ReadToEnd();
            streamReader.Close();
            streamReader.Dispose();
        }
        // Newlines are stripped from the EX contents, so a file written across several lines comes
        // back as one line; carriage returns are kept.
        return contents.Replace("\n", string.Empty);
    }

    /// <summary>
    /// 读取Free EX
    /// </summary>
    public static string ReadCloudFreeExFile()
    {
		FileInfo fileCloudJson = new FileInfo(OVal.cloudFreeEXJsonPath);
		if (!fileCloudJson.Exists)
		{
			fileCloudJson.CreateText().Dispose();
			return string.Empty;
		}
		
		string contents = string.Empty;
		using (FileStream fileStream = new FileStream(OVal.cloudFreeEXJsonPath, FileMode.Open))
		{
			StreamReader streamReader = new StreamReader(fileStream);
			contents = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader.Dispose();
		}
		return contents.Replace("\n", string.Empty);
    }

    /// <summary>
    /// 写入EX文件
    /// </summary>
    public static void WriteCloudEXFile(string sEX,bool isNormal)
    {
        // isNormal selects the normal EX path; otherwise the free EX path is used. Either file is
        // overwritten whole.
        if(isNormal){
            using (FileStream fileStream = new FileStream(OVal.cloudNormalEXJsonPath, FileMode.Create))
            {
                StreamWriter streamWriter = new StreamWriter(fileStream);
                streamWriter.Write(sEX);
                streamWriter.Close();
                streamWriter.Dispose();
            }
        }else{
            using (FileStream fileStream = new FileStream(OVal.cloudFreeEXJsonPath, FileMode.Create))
            {
                StreamWriter streamWriter = new StreamWriter(fileStream);
                streamWriter.Write(sEX);
                streamWriter.Close();
                streamWriter.Dispose();
            }
        }
    }
    
    /// <summary>
    /// 删除本地缓存文件.json
    /// </summary>
    public static void DeleteLocalCloudFile()
    {
        // Removes only the cloud file; the local save and EX files stay in place.
        if (File.Exists(OVal.cloudJsonPath))
        {
            File.Delete(OVal.cloudJsonPath);
        }
    }
}
