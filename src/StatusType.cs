/// <summary>
/// The four statuses whose levels AchieveManager checks against achievement conditions.
/// </summary>
public enum StatusType
{
	Attack,
	Critical,
	Defense,
	health,
}
