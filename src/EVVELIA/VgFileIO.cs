/*
 * Reads, writes, lists, copies and deletes files directly under Unity's persistent data folder,
 * and stores strings as LZMA-compressed files. Every method takes a bare file name and prepends
 * STORAGE_PATH to it. The compressed layout written by WriteCompressFile is the one DecompressFile
 * reads back: five LZMA property bytes, an eight-byte uncompressed length, then the encoded data,
 * with the text stored as UTF-16. A missing file or an I/O error surfaces as an exception; the
 * bool results only signal a rejected argument.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using SevenZip.Compression.LZMA;

namespace EVVELIA {
public class VgFileIO
{
    public VgFileIO() {}
    
    #region Base Variable
    /// <summary>
    /// Ends in a slash so callers can append a plain file name.
    /// </summary>
    private static readonly string STORAGE_PATH = Application.persistentDataPath + "/";
    #endregion

    public static void OutputLog(string message) 
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Creates or overwrites the file with the text, and returns true whenever no exception is
    /// thrown.
    /// </summary>
    public static bool Write(string fileName, string text) 
    {
        FileInfo fi = new FileInfo(STORAGE_PATH + fileName);
        using (StreamWriter sw = fi.CreateText()) {
            OutputLog("Write to " + STORAGE_PATH + fileName + " text:" + text);
            sw.Write(text);
            sw.Flush();
            sw.Close();
            return true;
        }
    }

    public static bool WriteLines(string fileName, string[] textLineArray) 
    {
        FileInfo fi = new FileInfo(STORAGE_PATH + fileName);
        using (StreamWriter sw = fi.CreateText()) {
            OutputLog("WriteLines to" + STORAGE_PATH + fileName);
            foreach (string text in textLineArray) {
                OutputLog(text);
                sw.WriteLine(text);
            }
            sw.Flush();
            sw.Close();
            return true;
        }
    }

    /// <summary>
    /// text must be non-null on entry, though its value is replaced by the whole file. A null
    /// string returns false without opening the file.
    /// </summary>
    public static bool Read(string fileName, ref string text) 
    {
        if (text == null) {
            return false;
        }
        FileInfo fi = new FileInfo(STORAGE_PATH + fileName);
        using (StreamReader sr = new StreamReader(fi.OpenRead())) {
            OutputLog("Read " + fileName);
            text = sr.ReadToEnd();
            sr.Close();
            return true;
        }
    }

    /// <summary>
    /// Clears the list first, then adds one string per line until Peek reports end of stream (-1).
    /// A trailing newline does not add an empty entry.
    /// </summary>
    public static bool ReadLines(string fileName, ref ArrayList textLineArrayList) 
    {
        if (textLineArrayList == null) {
            return false;
        }
        textLineArrayList.Clear();
        FileInfo fi = new FileInfo(STORAGE_PATH + fileName);
        using (StreamReader sr = new StreamReader(fi.OpenRead())) {
            OutputLog("ReadLines " + fileName);
            while (sr.Peek() != -1) {
                textLineArrayList.Add(sr.ReadLine());
            }
            sr.Close();
            return true;
        }
    }

    /// <summary>
    /// extension must include the dot, as Path.GetExtension returns it (for example ".json"). The
    /// comparison is case-sensitive, a null extension lists every file, and subfolders are not
    /// searched.
    /// </summary>
    public static void SearchFiles(string extension, ref ArrayList fileNameArrayList) 
    {
        if (fileNameArrayList == null) {
            return;
        }
        fileNameArrayList.Clear();
        string[] arry = Directory.GetFiles(STORAGE_PATH, "*", SearchOption.TopDirectoryOnly);
        foreach(string item in arry){
            string fileName = System.IO.Path.GetFileName(item);
            if (extension != null && !System.IO.Path.GetExtension(fileName).Equals(extension)) {
                continue;
            }
            fileNameArrayList.Add(fileName);
            OutputLog("SearchFiles:" + item);
        }
    }

    /// <summary>
    /// Null or empty names are ignored, and File.Delete does not throw when the file is absent.
    /// </summary>
    public static void RemoveFile(string fileName) 
    {
        if (fileName != null && fileName.Length > 0) {
            string path = STORAGE_PATH + fileName;
            OutputLog("removeFile " + path);
            File.Delete(path);
        }
    }

    /// <summary>
    /// Encoding.Unicode is UTF-16 little-endian, two bytes per character, so StreamToString must
    /// decode with the same encoding.
    /// </summary>
    public static Stream StringToStream(string str)
    {
        return new MemoryStream(Encoding.Unicode.GetBytes(str));
    }

    public static string StreamToString(Stream stream)
    {
        StreamReader sr = new StreamReader(stream, Encoding.Unicode);
        return sr.ReadToEnd();
    }

    public static bool WriteCompressFile(string jsonData, string outFile)
    {
        if (jsonData == null || string.IsNullOrEmpty(outFile)) {
            return false;
        }
        Stream iStream = StringToStream(jsonData);
        SevenZip.Compression.LZMA.Encoder encCoder = new SevenZip.Compression.LZMA.Encoder();
        using (FileStream Writer = new FileStream(STORAGE_PATH + outFile, FileMode.Create)) {
            encCoder.WriteCoderProperties(Writer);
            // Stores the uncompressed byte count in the machine's byte order. A 10-character
            // string is 20 bytes, so the header holds 20 and tells DecompressFile where the output
            // ends.
            Writer.Write(BitConverter.GetBytes(iStream.Length), 0, 8);
            encCoder.Code(iStream, Writer, iStream.Length, -1, null);
            Writer.Flush();
            Writer.Close();
            return true;
        }
    }

    public static string DecompressFile(string inFile)
    {
        if (string.IsNullOrEmpty(inFile)) {
            return string.Empty;
        }
        SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
        // Reads the header in the order WriteCompressFile wrote it, then hands the rest of the
        // stream to the decoder.
        using (FileStream Reader = new FileStream(STORAGE_PATH + inFile, FileMode.Open)) {
            byte[] properties = new byte[5];
            Reader.Read(properties, 0, 5);

            byte[] fileLengthBytes = new byte[8];
            Reader.Read(fileLengthBytes, 0, 8);
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            MemoryStream oStream = new MemoryStream();
            decoder.SetDecoderProperties(properties);
            decoder.Code(Reader, oStream, Reader.Length, fileLength, null);
            // Rewinds the output so StreamToString reads from the first decoded byte.
            oStream.Position = 0;
            string result = StreamToString(oStream);
            return result;
        }
    }

    /// <summary>
    /// Copies with overwrite and leaves the source file in place; null or empty names do nothing.
    /// </summary>
    public static void MoveFile(string fromFileName, string toFileName) 
    {
        if (fromFileName != null && fromFileName.Length > 0 &&
            toFileName != null && toFileName.Length > 0) {
            string fromPath =  STORAGE_PATH + fromFileName;
            string toPath =  STORAGE_PATH + toFileName;
            OutputLog("MoveFile fromFileName = " + fromPath + " toFileName = " + toPath);
            File.Copy(fromPath, toPath, true);
        }
    }
}
}
