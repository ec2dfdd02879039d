/// <summary>
/// Content ids of the date popup's messages.
/// </summary>
public class CalendarMsg
{
	public const int DAY_LIMIT = 6;
	public const int NEW_PERIOD_HINT = 7;
	public const int MISS_START = 10;
}
