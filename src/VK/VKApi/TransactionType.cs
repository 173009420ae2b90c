/*
 * Transaction filters numbered 0 to 3, with All as the default value.
 */
namespace VK.VKApi
{
	public enum TransactionType
	{
		All,
		UserToApp,
		AppToUser,
		UserToUser
	}
}
