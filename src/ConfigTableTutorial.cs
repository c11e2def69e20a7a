/*
 * Serves tutorial rows by id with caching turned off. LoadFile calls CreateConfigFileWithIndex,
 * and GetConfigByID hands ParseRow to GetDataByIndex to build a TTutorial.
 */
using UnityEngine;

public class TTutorial:ConfigTableRow{
	public string id;
	public string content;
	
}
public class ConfigTableTutorial : ConfigTableController<ConfigTableTutorial>
	{
		protected override void Init()
		{
			base.Init();
			_filename = "tutorial";
			_fileList = new string[] { "tutorial" };
			_isCacheEnabled = false;
		}
		protected override void LoadFile()
		{
			base.LoadFile();
			CreateConfigFileWithIndex();
		}

		private ConfigTableRow ParseRow(string[] cols)
		{
			TTutorial instance = new TTutorial();
			int i = 0;
			// Columns are read in order, first id and then content; any extra columns are ignored.
			instance.id = cols[i++];
			instance.content = cols[i++];
			return instance;
		}

		public TTutorial GetConfigByID(string id)
		{
			// The as cast yields null if the returned row is not a TTutorial.
			return GetDataByIndex(id, ParseRow) as TTutorial;
		}
			
}
