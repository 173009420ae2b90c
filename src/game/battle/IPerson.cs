using System.Collections.Generic;

namespace game.battle
{
	/// <summary>
	/// Character contract: set up from an untyped list, then read or change stats keyed by
	/// PersonParamType as int or bool values.
	/// </summary>
	public interface IPerson
	{
		void SetCharacter (List<object> listParams);
		
		void ChangeParam (PersonParamType type, int delta);
		void ChangeParam (PersonParamType type, bool value);
		
		int GetInt (PersonParamType type);
		
		bool GetBoolean(PersonParamType type);
		
		int GetId ();
	}
}
