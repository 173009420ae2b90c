/*
 * Callback that receives a response as a single string.
 */
namespace VK.Core
{
	public delegate void ResponseCallback (string s);
}
