/// <summary>
/// Defines the empty base type that parsed table rows derive from, plus two index records.
/// IndexNode places a row's data by offset and length under a string index. CacheNode holds a
/// parsed row together with the Unix time it was last read.
/// </summary>
public class ConfigTableRow
{
}
public class IndexNode {
	/// <summary>
	/// 用于表格索引
	/// </summary>
	public string index;
	/// <summary>
	/// 数据的开始偏移量（从0开始）
	/// </summary>
	public int offset;
	/// <summary>
	/// 数据的长度
	/// </summary>
	public int length;
	public IndexNode (string idx, int position, int len = 0)
	{
		index = idx;
		offset = position;
		length = len;
	}
}

public class CacheNode {
	/// <summary>
	/// 和IndexNode的Index相匹配
	/// </summary>
	public string index {
		private set;
		get;
	}

	/// <summary>
	/// 最近一次访问时间的Unix时间戳
	/// </summary>
	public int lastTimestamp {
		private set;
		get;
	}
	private ConfigTableRow data;

	public ConfigTableRow Data {
		get {
			// Each read of Data refreshes lastTimestamp, so it counts as a use; the private field
			// alone does not.
			lastTimestamp = DataManager.GetUnixTime ();
			return data;
		}
	}

	public CacheNode (string idx, ConfigTableRow row)
	{
		index = idx;
		lastTimestamp = DataManager.GetUnixTime ();
		data = row;
	}
}
