// Stand-in for Unity's Random: random numbers from one seedable generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static int seed { set { rng = new System.Random(value); } }

        // Whole numbers: min included, max excluded.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        // Fractions: both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;
        public static float value => (float)rng.Next(0, (1 << 24) + 1) / (1 << 24);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double r = System.Math.Sqrt(rng.NextDouble()), t = rng.NextDouble() * 2 * System.Math.PI;
                return new Vector2((float)(r * System.Math.Cos(t)), (float)(r * System.Math.Sin(t)));
            }
        }
    }
}
