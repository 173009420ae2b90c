using InfiniteWorld;
using UnityEngine;

public static class Utils
{
    // The server numbers the world's 50x50 chunks row by row; local chunk (0, 0) is id 1224.
    private static int ChanksInARow
    {
        get { return StaticData.sizeMap / StaticData.RowsInAMap; }
    }

    public static int ConvertLocalChankToServer(Point point)
    {
        int offset = ChanksInARow / 2 - 1;
        return point.X + offset + ChanksInARow * (point.Y + offset);
    }

    public static Point ConvertServerChankToLocal(int id)
    {
        int offset = ChanksInARow / 2 - 1;
        return new Point(id % ChanksInARow - offset, id / ChanksInARow - offset);
    }

    // Depth-first search of root and all its descendants for a transform with this name.
    public static Transform FindTransform(Transform root, string name)
    {
        if (root.name == name)
            return root;
        for (int i = 0; i < root.childCount; i++)
        {
            Transform found = FindTransform(root.GetChild(i), name);
            if (found != null)
                return found;
        }
        return null;
    }

    // Russian plural form: 1 день, 2 дня, 5 дней, 11 дней, 21 день.
    public static string GetDeclension(int number, string one, string few, string many)
    {
        int n = Mathf.Abs(number) % 100;
        if (n >= 11 && n <= 14)
            return many;
        n %= 10;
        if (n == 1)
            return one;
        return n >= 2 && n <= 4 ? few : many;
    }
}
