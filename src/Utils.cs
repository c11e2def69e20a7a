/*
 * Holds static helpers for destroying objects, splitting key=value config lines, reading config
 * text through BundleMgr, hashing strings with MD5, and checking characters and player names.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public sealed class Utils
{
    public static void DestroyGameObject(GameObject go)
    {
        if (null != go)
        {
            UnityEngine.Object.Destroy(go);
            // Only the local parameter becomes null; the caller's reference is unchanged.
            go = null;
        }
    }

    public static string[] ParseConfigRow(string row)
    {
        // Blank lines and lines starting with # give null. The # test uses the untrimmed row, so "
        // #x" is not treated as a comment.
        if (string.IsNullOrEmpty(row.Trim()) || row[0] == '#')
        {
            return null;
        }

        // Exactly one '=' is needed: "a=b" gives [a,b], and "a=b=c" is rejected. Parts are not
        // trimmed, so "a = b" gives "a " and " b".
        string[] result = row.Trim().Split('=');
        if (result.Length != 2)
        {
            Debug.LogWarning("错误的配置：" + row);
            return null;
        }
        return result;
    }

    public static string ReadConfigFile(string path)
    {
        string strFile = string.Empty;
        // Because strFile starts empty, the bundle load runs on every call.
        if (string.IsNullOrEmpty(strFile))
        {
            // The path is appended to GlobalConfig.ConfigPath, and a missing asset returns an
            // empty string.
            TextAsset value = BundleMgr.Load<TextAsset>(GlobalConfig.ConfigPath + path);
            if (null == value)
            {
                return string.Empty;
            }
            strFile = value.text;
            UnityEngine.Debug.LogWarning("BundleMgr.Load:" + (path));
            
        }
        return strFile;
    }

    public static string MD5String(string s)
    {
        // ASCII encoding turns each non-ASCII character into '?', so such strings hash as if they
        // held '?'.
        byte[] bytes = Encoding.ASCII.GetBytes(s);

        MD5 MD5Service = new MD5CryptoServiceProvider();
        // The result is 32 uppercase hex digits with the dashes removed.
        return BitConverter.ToString(MD5Service.ComputeHash(bytes)).Replace("-", string.Empty);
    }

    public static bool IsNumberChar(int ch)
    {
        // Codes 48 to 57 are the ASCII digits '0' to '9'.
        return ch >= 48 && ch <= 57;
    }

    public static bool IsAlphabetChar(int ch)
    {
        // Codes 65 to 90 are 'A' to 'Z', and 97 to 122 are 'a' to 'z'.
        return ch >= 65 && ch <= 90 || ch >= 97 && ch <= 122;
    }

    public static bool IsChineseChar(int ch)
    {
        // 0x4E00 to 0x9FFF is the CJK Unified Ideographs block.
        return ch >= 0x4e00 && ch <= 0x9fff;
    }

    public static bool IsNumericString(string s)
    {
        double result;
        // Parses with the current culture's number format and accepts forms such as "-2.5" or
        // "1e3".
        return Double.TryParse(s, out result);
    }

    /// <summary>
    /// 国服里：玩家名称只能出现中文、英文、数字
    /// </summary>
    public static bool IsPlayerNameValid(string name)
    {
        // An empty name passes, since no character fails. Each UTF-16 char is checked separately,
        // so characters outside the Basic Multilingual Plane fail.
        foreach (var ch in name.ToCharArray())
        {
            int n = Convert.ToInt32(ch);
            if (!Utils.IsNumberChar(n) && !Utils.IsAlphabetChar(n) && !Utils.IsChineseChar(n))
                return false;
        }

        return true;
    }
}
