/*
 * Plain serializable record types for database rows: a named integer with a description, daily
 * body readings, period begin and end dates, emoji image paths, and named string shop settings.
 * They hold no logic; the screens read and write BaseInfo and ShopInfo rows through
 * DataBaseHandler.
 */
using System;

namespace Database
{
[Serializable]
public class BaseInfo
{
	public string	name		= string.Empty;
	public int		value;
	public string	desc		= string.Empty;
}

[Serializable]
public class BodyInfo
{
	public int date;
	public float temperature;
	public float weight;
	public int flowrate;
	public int mood = -1;
}

[Serializable]
public class PeriodInfo
{
	public int begin_date;
	public int end_date;
}

[Serializable]
public class EmojImageInfo
{
	public int		index;
	public string	filePaths= string.Empty;
	public string	FirstSnapShotPath=string.Empty;
	public string	GifPath= string.Empty;
	public int		isLandscape;
}

[Serializable]
public class ShopInfo
{
	public string	name= string.Empty;
	public string	value= string.Empty;
}

}
