using System.Collections.Generic;

/// <summary>
/// Base of the config tables. Rows are tab-separated with the key in the first column; blank lines
/// and lines starting with '#' are skipped. The table is made, initialised and loaded on first use.
/// </summary>
public class ConfigTableController<T> where T : ConfigTableController<T>, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
                _instance.Init();
                _instance.LoadFile();
            }
            return _instance;
        }
    }

    protected string _filename;
    protected string[] _fileList = new string[0];
    protected bool _isCacheEnabled;

    private string _content = string.Empty;
    private Dictionary<string, IndexNode> _indexDict = new Dictionary<string, IndexNode>();
    private Dictionary<string, CacheNode> _cacheDict = new Dictionary<string, CacheNode>();

    protected virtual void Init()
    {
        _isCacheEnabled = true;
    }

    /// <summary>
    /// Reads every file in _fileList into one text; subclasses then parse it all or index it.
    /// </summary>
    protected virtual void LoadFile()
    {
        var sb = new System.Text.StringBuilder();
        foreach (var file in _fileList)
        {
            sb.Append(Utils.ReadConfigFile(file)).Append('\n');
        }
        _content = sb.ToString();
    }

    /// <summary>
    /// Calls back for each row with its offset and length in the loaded text.
    /// </summary>
    private void ForEachRow(System.Action<string[], int, int> onRow)
    {
        int offset = 0;
        foreach (var line in _content.Split('\n'))
        {
            var row = line.TrimEnd('\r');
            if (row.Trim().Length > 0 && row[0] != '#')
            {
                onRow(row.Split('\t'), offset, row.Length);
            }
            offset += line.Length + 1;
        }
    }

    protected void LoadAll()
    {
        ForEachRow((cols, offset, length) => OnParseRow(cols));
    }

    protected virtual void OnParseRow(string[] cols)
    {
    }

    protected void CreateConfigFileWithIndex()
    {
        ForEachRow((cols, offset, length) => _indexDict[cols[0]] = new IndexNode(cols[0], offset, length));
    }

    /// <summary>
    /// Parses the row of that key with the parser, kept in the cache while caching is on; null for a
    /// key the index lacks.
    /// </summary>
    protected ConfigTableRow GetDataByIndex(string key, System.Func<string[], ConfigTableRow> parser)
    {
        CacheNode cached;
        if (_cacheDict.TryGetValue(key, out cached))
        {
            return cached.Data;
        }
        IndexNode node;
        if (!_indexDict.TryGetValue(key, out node))
        {
            return null;
        }
        var row = parser(_content.Substring(node.offset, node.length).Split('\t'));
        if (_isCacheEnabled)
        {
            _cacheDict[key] = new CacheNode(key, row);
        }
        return row;
    }
}
