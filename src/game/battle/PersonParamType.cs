/*
 * Stat keys with explicit values 0 to 6, INDEX and LEVEL first.
 */
namespace game.battle
{
	public enum PersonParamType
	{
		INDEX = 0,
		LEVEL = 1,
		
		HIT_POINT = 2,
		ATTACK = 3,
		DEFENCE = 4,
		STAND = 5,
		SPEED = 6
	}
}
