/*
 * Holds a mutable integer X and Y coordinate pair, default zero.
 */
namespace Toolkits.AStar
{
    public class Point2D
    {
        public int X;
        public int Y;

        public Point2D()
        {
        }

        public Point2D(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
