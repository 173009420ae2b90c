/*
 * Battle actions numbered 0 to 8 in declared order, ATTACK being the default.
 */
namespace game.battle
{
	public enum ActionType
	{
		ATTACK,
		SPECIAL_ATTACK,
		FLEE,
		MAGIC,
		HEAL,
		USE_EQUIPMENT,
		BACK,
		NONE,
		ATTACK_END
	}
}
