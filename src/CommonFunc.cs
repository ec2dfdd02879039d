/*
 * Static helpers: a deep copy made by an XML serialization round trip, conversions between second
 * counts since 1970 (local time) and DateTime, and reading or writing a single bit of an int used
 * as a set of flags.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class CommonFunc {
	/// <summary>
	/// T must be serializable by XmlSerializer, and only its public fields and properties carry
	/// over into the copy.
	/// </summary>
	public static T DeepCopy<T> (T obj)
	{
		object retval;
		using (MemoryStream ms = new MemoryStream())
		{
			XmlSerializer xml = new XmlSerializer(typeof(T));
			xml.Serialize(ms, obj);
			ms.Seek(0,SeekOrigin.Begin);
			retval = xml.Deserialize(ms);
			ms.Close();
		}
		return (T)retval;
	}
	
	public static System.DateTime GetDateTime(string timeStamp){
		System.DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); 
		// Appending seven zeros multiplies the seconds by 10^7 to get ticks; for example "60"
		// becomes 600000000 ticks, which is 60 s.
		long lTime = long.Parse(timeStamp + "0000000"); 
		System.TimeSpan toNow = new System.TimeSpan(lTime);
		return time.Add(toNow); 
	}

	public static int DateTimeToInt(System.DateTime time)
	{
		System.DateTime dt = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); 
		return (int)(time - dt).TotalSeconds;
	}

	public static int BitInInt (int data, int idx)
	{
		// Example: data 6 (binary 110) and idx 1 give 3 & 1 = 1.
		return (data>>idx) & 1;
	}

	public static void SetBitInInt (ref int data, int idx, int value)
	{
		// Any value other than 0 or 1 leaves data unchanged.
		if (value == 0) {
			data = data & ~(1<<idx);
		} else if (value == 1) {
			data = data | (1<<idx);
		}
	}
}
