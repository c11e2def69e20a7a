/*
 * Static helpers that write and read whole text files, plus a log handler that writes messages to
 * log.txt in the working directory.
 */
using UnityEngine;
using System.IO;
public class FileUtil
{
    public static void Write(string content, string path)
    {
        // CreateText overwrites any existing file at the path.
        StreamWriter sw = File.CreateText(path);
        sw.Write(content);
        sw.Close();
    }

    public static string Load(string path)
    {
        return System.IO.File.ReadAllText(path);
    }

    /// <summary>
    /// Counts handled messages, so that only the first one in a run starts a fresh file.
    /// </summary>
    private static int logIndex = 0;
    //获取log日志
    public static void HandleLog(string logString, string stackTrace, LogType type)
    {
        //判断文件是否存在
        string m_LogFilePath = "log.txt";

        if (File.Exists(m_LogFilePath) && logIndex > 0)
        {
            //存在就获取文件流，并设置成可追加模式
            FileStream stream = new FileStream(m_LogFilePath, FileMode.Append);
            StreamWriter writer = new StreamWriter(stream);

            string str = (type == LogType.Error) ? "stackTrace =\n" + stackTrace + "\n " : string.Empty;

            writer.Write("{" + type + "} " + logString + "\n" + str);
            writer.Flush();
            writer.Close();
            stream.Close();
        }
        else
        {
            //不存在就创建一个新文件，并获取文件流
            FileStream stream = new FileStream(m_LogFilePath, FileMode.Create);
            StreamWriter writer = new StreamWriter(stream);

            string str = (type == LogType.Error) ? "stackTrace =\n" + stackTrace + "\n " : string.Empty;
            writer.Write("{" + type + "} " + logString + "\n" + str);
            writer.Flush();
            writer.Close();
            stream.Close();
        }
        logIndex++;
    }

}
