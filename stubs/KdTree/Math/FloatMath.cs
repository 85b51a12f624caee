// Stand-in for the KdTree library: the arithmetic on float coordinates.
namespace KdTree.Math
{
    public class FloatMath : ITypeMath<float>
    {
        public int Compare(float a, float b)
        {
            return a.CompareTo(b);
        }

        public float DistanceSquaredBetweenPoints(float[] a, float[] b)
        {
            float sum = 0f;
            for (int i = 0; i < a.Length; i++)
            {
                float d = a[i] - b[i];
                sum += d * d;
            }
            return sum;
        }
    }
}
