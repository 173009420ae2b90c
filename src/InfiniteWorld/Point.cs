/*
 * Holds an integer grid coordinate that compares by value, so it can key dictionaries and sets.
 */
namespace InfiniteWorld
{
    [System.Serializable]
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public override bool Equals(object obj)
        {
            return obj is Point && ((Point)obj).X == X && ((Point)obj).Y == Y;
        }

        public override int GetHashCode()
        {
            // X is multiplied by 397 before the XOR, so (1, 2) hashes to 397 ^ 2 = 399.
            return X * 397 ^ Y;
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ")";
        }
    }
}
