/*
 * Collects math helpers: z-dropping and z-zeroing vector conversions, random ranges and
 * directions, and a small seeded generator. It also has maximum and city-block distances, Min/Max
 * search with a comparison, and per-frame interpolation steps timed by Singleton.TimeMachine.
 * Rounding helpers and easing curves that map progress 0..1 to 0..1 complete the set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class VectorExtensions
{
    public static Vector3 ToVector3(this Vector2 v2)
    {
        return new Vector3(v2.x, v2.y, 0.0f);
    }

    /// <summary>
    /// Drops z; Animal's free walk uses this to aim in the XY plane.
    /// </summary>
    public static Vector2 ToVector2(this Vector3 v3)
    {
        return new Vector2(v3.x, v3.y);
    }
}
public class MathUtils
{
    public class Random
    {

        /// <summary>
        /// Is a deterministic generator: the same seed always yields the same sequence.
        /// </summary>
        public class PseudoRandomGenerator
        {
            uint _seed;
            const uint _randMax = 32767;

            public PseudoRandomGenerator(uint seed = 1)
            {
                _seed = seed;
            }

            public uint GetNext()
            {
                // Mixes the low 16 bits with the high 16 bits and keeps 15 bits, so results lie in
                // 0..32767; for example, seed 1 gives 36969, which returns 4201.
                _seed = 36969 * (_seed & 65535) + (_seed >> 16);
                return _seed & _randMax;
            }

            public float Range(float min, float max)
            {
                // Maps 0..32767 linearly onto min..max, so both ends can be returned.
                return GetNext() / (float)_randMax * (max - min) + min;
            }
        }

        private static System.Random _random = new System.Random();

        /// <summary>
        /// Includes max, because Next excludes its upper bound; for example, Range(0, 1) returns 0
        /// or 1.
        /// </summary>
        public static int Range(int min, int max)
        {
            return _random.Next(min, max + 1);
        }

        /// <summary>
        /// Returns a value in [min, max) using NextDouble. Equal bounds return min directly, and
        /// reversed bounds still give a value between them.
        /// </summary>
        public static float Range(float min, float max)
        {
            if (min == max)
                return min;

            return min + (float)_random.NextDouble() * (max - min);
        }

        public static int About(int number, int variation)
        {
            // About(10, 2) returns an int from 8 to 12 inclusive, while the float version returns
            // a value in [8, 12).
            return Range(number - variation, number + variation);
        }

        public static float About(float number, float variation)
        {
            return Range(number - variation, number + variation);
        }

        public static bool Bool()
        {
            // Range(0, 1) returns 0 or 1, so the result is true about half the time.
            return Range(0, 1) > 0;
        }

        public static float AngleRad()
        {
            // Resolves to the float overload because 2π is a float, giving [0, 2π).
            return Range(0, Mathf.PI*2);
        }

        public static float AngleDeg()
        {
            return Range(0.0f, 360.0f);
        }

        public static Vector2 UnitCircle()
        {
            var angle = Range(0, Mathf.PI * 2);
            // Cosine and sine of one angle always give a vector of length 1.
            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        }

        public static Vector3 UnitSphere()
        {
            // Picks a uniform height in [-1, 1] and a random longitude, then scales the circle at
            // that height by sqrt(1 - y²). A uniform height gives even coverage of the sphere, and
            // the height is stored in the z component.
            var longitude = Range(0.0f, 2.0f) * Mathf.PI;
            var y = Range(-1.0f, 1.0f);
            var circleRange = Mathf.Sqrt(1 - y * y);
            return new Vector3(circleRange*Mathf.Cos(longitude), circleRange*Mathf.Sin(longitude), y);
        }
    }

    public class Metrics
    {
        /// <summary>
        /// Returns the largest per-axis gap; for example, (0,0,0) and (3,-4,1) give 4.
        /// </summary>
        public static float distanceMaximumMetric(Vector3 v1, Vector3 v2)
        {
            float metricX = Mathf.Abs(v1.x - v2.x);
            float metricY = Mathf.Abs(v1.y - v2.y);
            float metricZ = Mathf.Abs(v1.z - v2.z);
            return Mathf.Max(new float[3] {metricX, metricY, metricZ});
        }

        public static float distanceXYMaximumMetric(Vector3 v1, Vector3 v2)
        {
            float metricX = Mathf.Abs(v1.x - v2.x);
            float metricY = Mathf.Abs(v1.y - v2.y);
            return Mathf.Max(metricX, metricY);
        }

        /// <summary>
        /// Sums the per-axis gaps; the same example gives 3 + 4 + 1 = 8.
        /// </summary>
        public static float distanceCityMetric(Vector3 v1, Vector3 v2)
        {
            float metricX = Mathf.Abs(v1.x - v2.x);
            float metricY = Mathf.Abs(v1.y - v2.y);
            float metricZ = Mathf.Abs(v1.z - v2.z);
            return (metricX + metricY + metricZ);
        }

        public static float distanceXYCityMetric(Vector3 v1, Vector3 v2)
        {
            float metricX = Mathf.Abs(v1.x - v2.x);
            float metricY = Mathf.Abs(v1.y - v2.y);
            return (metricX + metricY);
        }
    }


    public class Algorithms
    {
        /// <summary>
        /// Takes the first item, then switches to any later item the comparison ranks strictly
        /// smaller, so ties keep the earlier item. It expects at least one item.
        /// </summary>
        public static T Min<T>(IEnumerable<T> list, Comparison<T> comp)
        {
            var enumerator = list.GetEnumerator();
            enumerator.MoveNext();
            T item = enumerator.Current;
            while (enumerator.MoveNext())
            {
                if (comp(item, enumerator.Current)>0)
                    item = enumerator.Current;
            }
            return item;
        }

        public static T Max<T>(IEnumerable<T> list, Comparison<T> comp)
        {
            var enumerator = list.GetEnumerator();
            enumerator.MoveNext();
            T item = enumerator.Current;
            while (enumerator.MoveNext())
            {
                if (comp(item, enumerator.Current)<0)
                    item = enumerator.Current;
            }
            return item;
        }

        /// <summary>
        /// array[0] throws IndexOutOfRangeException for an empty array. Ties keep the earlier
        /// element.
        /// </summary>
        public static T Max<T>(T[] array, Comparison<T> comparer)
        {
            T max = array[0];
            for (int i = 1; i<array.Length;i++)
            {
                if(comparer(max, array[i]) < 0)
                {
                    max = array[i];
                }
            }
            return max;
        }
    }

    public class Interpolation
    {
        /// <summary>
        /// Holds the new value and the time still left, which the caller passes back on the next
        /// frame.
        /// </summary>
        public struct ValueChange
        {
            public float _value;
            public float _timeLeft;

            public ValueChange(float value, float timeLeft)
            {
                _value = value;
                _timeLeft = timeLeft;
            }
        }
        /// <summary>
        /// Takes one frame's step: it moves start by the fraction deltaTimeReal/totalTime of the
        /// remaining distance and reduces totalTime. For example, 0 to 10 over 1 with delta 0.1
        /// returns (1, 0.9). When time runs out, it returns stop with 0 time left.
        /// </summary>
        public static ValueChange InterpolateInRealTime(float start, float stop, float totalTime)
        {
            if(start == stop)
                return new ValueChange(stop, 0.0f);

            float timeToDivide = totalTime;

            totalTime -= Singleton.TimeMachine.deltaTimeReal;
            if (totalTime < 0.0f)
                return new ValueChange(stop, 0.0f);

            float moveBy = stop - start;

            float moveInTime = moveBy * (Singleton.TimeMachine.deltaTimeReal / timeToDivide);
            if (Mathf.Abs(moveBy) < moveInTime)
            {
                start = stop;
            }
            else
            {
                start += moveInTime;
            }

            return new ValueChange(start, totalTime);
        }

        /// <summary>
        /// Follows the same steps but uses game delta time, so it follows TimeMachine's game clock
        /// rather than real time.
        /// </summary>
        public static ValueChange InterpolateInGameTime(float start, float stop, float totalTime)
        {
            if (start == stop)
                return new ValueChange(stop, 0.0f);

            float timeToDivide = totalTime;

            totalTime -= Singleton.TimeMachine.deltaTimeGame;
            if (totalTime < 0.0f)
                return new ValueChange(stop, 0.0f);

            float moveBy = stop - start;

            float moveInTime = moveBy * (Singleton.TimeMachine.deltaTimeGame / timeToDivide);
            if (Mathf.Abs(moveBy) < moveInTime)
            {
                start = stop;
            }
            else
            {
                start += moveInTime;
            }

            return new ValueChange(start, totalTime);
        }
    }

    public static float RoundToNumberOfDecimalPlaces(float value, int decimalPlaces)
    {
        // Formats with that many decimals and parses the text back; for example, 3.14159 with 2
        // gives 3.14.
        return (float.Parse(value.ToString("F" + decimalPlaces)));
    }

    /// <summary>
    /// Divides by 10 until the value is no larger than 10^n, then truncates and restores the zeros.
    /// For example, 12345 with n=2 becomes 12.345 after three divisions, which gives 12 × 1000 =
    /// 12000.
    /// </summary>
    public static int RoundToSignificantNumbers(float value, int iSignificantNumbers)
    {
        if (iSignificantNumbers == 0)
        {
            return 0;
        }
        int zeroNeeded = 0;
        float transformedValue = value;
        int checkValue = (int)Mathf.Pow(10, iSignificantNumbers);
        if (value >= 0)
        {
            while (transformedValue > checkValue)
            {
                transformedValue = transformedValue / 10.0f;
                zeroNeeded++;
            }
        }
        else
        {
            while (transformedValue < (-checkValue))
            {
                transformedValue = transformedValue / 10.0f;
                zeroNeeded++;
            }
        }

        int retVal = ((int)transformedValue) * (int)Mathf.Pow(10, zeroNeeded);
        return retVal;
    }


    public static float GetSignOfValue(float fValue)
    {
        // Returns 1 or -1; for 0 the division 0/0 gives NaN.
        return fValue / Mathf.Abs(fValue);
    }

    public static Vector3 Vector3FromVector2(Vector2 v2)
    {
        return new Vector3(v2.x,v2.y,0.0f);
    }

    public static Vector2 Vector2FromVector3(Vector3 v3)
    {
        return new Vector2(v3.x,v3.y);
    }


    public class Progress
    {
        /// <summary>
        /// Each curve expects progress in 0..1 and returns 0 at 0 and 1 at 1.
        /// </summary>
        public static float Linear(float fTimeProgress)
        {
            return fTimeProgress;
        }
        public static float Accelerated(float fTimeProgress)
        {
            return fTimeProgress * fTimeProgress;
        }
        public static float DoubleAccelerated(float fTimeProgress)
        {
            return fTimeProgress * fTimeProgress * fTimeProgress * fTimeProgress;
        }
        /// <summary>
        /// Eases in over the first half and out over the second, and both halves meet at 0.5 with
        /// value 0.5.
        /// </summary>
        public static float AcceleratedSlowdown(float fTimeProgress)
        {
            if (fTimeProgress < 0.5f)
            {
                return fTimeProgress * fTimeProgress * 2;
            }
            else
            {
                return 1 - (fTimeProgress - 1) * (fTimeProgress - 1) * 2;
            }
        }

        /// <summary>
        /// Fast at first and slowing near the end; for example, 0.5 gives 0.75.
        /// </summary>
        public static float Slowdown(float fTimeProgress)
        {
            return 1 - (fTimeProgress - 1) * (fTimeProgress - 1);
        }

        public static float DoubleSlowdown(float fTimeProgress)
        {
            return 1 - (fTimeProgress - 1) * (fTimeProgress - 1) * (fTimeProgress - 1) * (fTimeProgress - 1);
        }
    }
}
