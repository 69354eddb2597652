using System;
using System.Collections.Generic;

namespace PlanReader
{
    /// <summary>
    /// A random order of the indexes 0..count-1: each index appears once.
    /// </summary>
    public class RandomGenerator
    {
        private static Random random = new Random();
        private List<int> randomNumber = new List<int>();

        public RandomGenerator(int count)
        {
            for (int i = 0; i < count; i++)
                randomNumber.Add(i);

            // Fisher-Yates: swaps each place with a random one at or before it.
            for (int i = count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                int swap = randomNumber[i];
                randomNumber[i] = randomNumber[j];
                randomNumber[j] = swap;
            }
        }

        public List<int> RandomNumber
        {
            get { return this.randomNumber; }
        }
    }
}
