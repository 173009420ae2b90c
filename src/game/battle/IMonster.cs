namespace game.battle
{
	/// <summary>
	/// Monster contract extending IPerson with animation-end hooks, index and level setup, damage,
	/// action requests and removal.
	/// </summary>
	public interface IMonster : IPerson
	{
		void EndAttackAnimation ();
		void EndDamageAnimation ();
		void SetParam (int index, int lvl);
		
		void SetDamage (int damage);
		
		void GetAttackAction ();
		
		void GetSpecialAction ();
		
		void GetFleeAction ();
		
		void DeleteMonster ();
	}
}
