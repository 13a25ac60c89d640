/// <summary>
/// Six kinds of status text, from heals and damage to critical hits and gold.
/// </summary>
public enum StatusTextType
{
	Heal,
	HealMana,
	DamageMe,
	DamageEnemy,
	Critical,
	AddGold,
}
