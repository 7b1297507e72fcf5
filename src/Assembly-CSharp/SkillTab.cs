public enum SkillTab
{
	Combat,
	Gathering,
	Healing
}
