/*
 * Dialog answers; YES is 0 and so the default, NO is 1.
 */
namespace game.battle
{
	public enum TypeDialogAction
	{
		YES,
		NO
	}
}
