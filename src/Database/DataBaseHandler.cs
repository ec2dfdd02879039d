using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The app's SQLite store, persistentDataPath/database.db, made from StreamingAssets/database.sql on
/// first use. PeriodInfoMap (by begin date) and BodyInfoMap (by date) mirror their tables; every
/// update writes the row and then the map.
/// </summary>
public class DataBaseHandler
{
	private static DataBaseHandler s_instance;

	private SqliteConnection m_connection;
	private string m_path;

	public Dictionary<int, Database.PeriodInfo> PeriodInfoMap = new Dictionary<int, Database.PeriodInfo>();
	public Dictionary<int, Database.BodyInfo> BodyInfoMap = new Dictionary<int, Database.BodyInfo>();

	public static DataBaseHandler Instance()
	{
		if (s_instance == null)
			s_instance = new DataBaseHandler();
		return s_instance;
	}

	/// <summary>
	/// Opens the database (creating it on a new file) and reloads both maps.
	/// </summary>
	public void InIt()
	{
		string path = Path.Combine(Application.persistentDataPath, "database.db");
		if (m_connection == null || m_path != path)
		{
			if (m_connection != null)
				m_connection.Dispose();
			bool isNew = !File.Exists(path);
			m_path = path;
			m_connection = new SqliteConnection("Data Source=" + path);
			m_connection.Open();
			if (isNew)
				_Execute(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "database.sql")));
		}

		PeriodInfoMap.Clear();
		foreach (Database.PeriodInfo info in _Query("SELECT begin_date, end_date FROM period_info", _ReadPeriodInfo))
			PeriodInfoMap[info.begin_date] = info;
		BodyInfoMap.Clear();
		foreach (Database.BodyInfo info in _Query("SELECT date, temperature, weight, flowrate, mood FROM body_info", _ReadBodyInfo))
			BodyInfoMap[info.date] = info;
	}

	public Database.BaseInfo GetBaseInfo(string name)
	{
		return _First(_Query("SELECT name, value, \"desc\" FROM base_info WHERE name = $p0", _ReadBaseInfo, name));
	}

	public void UpdateBaseInfo(string name, int value, string desc)
	{
		_Execute("INSERT OR REPLACE INTO base_info (name, value, \"desc\") VALUES ($p0, $p1, $p2)", name, value, desc);
	}

	public Database.BodyInfo GetBodyInfo(int date)
	{
		return _First(_Query("SELECT date, temperature, weight, flowrate, mood FROM body_info WHERE date = $p0", _ReadBodyInfo, date));
	}

	public void UpdateBodyInfo(int date, Database.BodyInfo info)
	{
		_Execute("INSERT OR REPLACE INTO body_info (date, temperature, weight, flowrate, mood) VALUES ($p0, $p1, $p2, $p3, $p4)",
			date, info.temperature, info.weight, info.flowrate, info.mood);
		BodyInfoMap[date] = GetBodyInfo(date);
	}

	public Database.PeriodInfo GetPeriodInfo(int beginDate)
	{
		return _First(_Query("SELECT begin_date, end_date FROM period_info WHERE begin_date = $p0", _ReadPeriodInfo, beginDate));
	}

	public void UpdatePeriodInfo(int beginDate, int endDate)
	{
		_Execute("INSERT OR REPLACE INTO period_info (begin_date, end_date) VALUES ($p0, $p1)", beginDate, endDate);
		PeriodInfoMap[beginDate] = new Database.PeriodInfo { begin_date = beginDate, end_date = endDate };
	}

	public void DeletePeriodInfo(int beginDate)
	{
		_Execute("DELETE FROM period_info WHERE begin_date = $p0", beginDate);
		PeriodInfoMap.Remove(beginDate);
	}

	public string GetContent(int id)
	{
		return _First(_Query("SELECT text FROM content WHERE id = $p0", reader => reader.GetString(0), id));
	}

	public Database.ShopInfo GetShopInfo(string name)
	{
		return _First(_Query("SELECT name, value FROM shop_info WHERE name = $p0",
			reader => new Database.ShopInfo { name = reader.GetString(0), value = reader.GetString(1) }, name));
	}

	public void UpdateShopInfo(string name, string value)
	{
		_Execute("INSERT OR REPLACE INTO shop_info (name, value) VALUES ($p0, $p1)", name, value);
	}

	// Private Functions
	private static Database.BaseInfo _ReadBaseInfo(SqliteDataReader reader)
	{
		return new Database.BaseInfo { name = reader.GetString(0), value = reader.GetInt32(1), desc = reader.GetString(2) };
	}

	private static Database.BodyInfo _ReadBodyInfo(SqliteDataReader reader)
	{
		return new Database.BodyInfo { date = reader.GetInt32(0), temperature = reader.GetFloat(1), weight = reader.GetFloat(2),
			flowrate = reader.GetInt32(3), mood = reader.GetInt32(4) };
	}

	private static Database.PeriodInfo _ReadPeriodInfo(SqliteDataReader reader)
	{
		return new Database.PeriodInfo { begin_date = reader.GetInt32(0), end_date = reader.GetInt32(1) };
	}

	private static T _First<T>(List<T> rows) where T : class
	{
		return rows.Count > 0 ? rows[0] : null;
	}

	private SqliteCommand _Command(string sql, object[] values)
	{
		SqliteCommand command = m_connection.CreateCommand();
		command.CommandText = sql;
		for (int i = 0; i < values.Length; i++)
			command.Parameters.AddWithValue("$p" + i, values[i]);
		return command;
	}

	private void _Execute(string sql, params object[] values)
	{
		using (SqliteCommand command = _Command(sql, values))
			command.ExecuteNonQuery();
	}

	private List<T> _Query<T>(string sql, Func<SqliteDataReader, T> read, params object[] values)
	{
		List<T> rows = new List<T>();
		using (SqliteCommand command = _Command(sql, values))
		using (SqliteDataReader reader = command.ExecuteReader())
		{
			while (reader.Read())
				rows.Add(read(reader));
		}
		return rows;
	}
}
