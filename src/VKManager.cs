// Flags of the four VK special tasks, 1 when done.
public class VKManager : Singleton<VKManager>
{
    public int[] specialWorks = new int[4];
}
