/*
 * Plain value type holding a captcha's id, url and key strings.
 */
using VK.Core;

namespace com.calroRix.VkUnityPlugin
{
	public struct VKCaptcha
	{
		public string id;
		public string url;
		public string key;
	}
}
