// Stand-in for the OpenCVCompact face-tracking plug-in: a landmark point as the tracker hands it on.
namespace OpenCVCompact
{
    public class Point
    {
        public double x;
        public double y;

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
