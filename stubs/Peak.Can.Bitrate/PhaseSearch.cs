// Stand-in for the imported bit-rate search library, written from the program's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peak.Can.Bitrate
{
    /// <summary>
    /// The search of one bit phase, shared by both seekers.
    /// </summary>
    internal static class PhaseSearch
    {
        /// <summary>
        /// One result per clock, prescaler and quanta count that meets the target; ordered by clock,
        /// then prescaler.
        /// </summary>
        internal static SingleBitrate[] Run(BitrateType type, ClockFrequency[] frequencies, int target, bool allowTolerance,
            double tolerance, FilterOptions filterBy, double minimumSamplePoint, double maximumSamplePoint,
            uint minimumQuanta, uint maximumQuanta, uint sjw)
        {
            CalculationLimits.DataRanges limits = CalculationLimits.GetLimits(type);
            bool byQuanta = filterBy.HasFlag(FilterOptions.TimeQuanta);
            uint fromQuanta = byQuanta ? Math.Max(minimumQuanta, limits.MinimumTimeQuanta) : limits.MinimumTimeQuanta;
            uint toQuanta = byQuanta ? Math.Min(maximumQuanta, limits.MaximumTimeQuanta) : limits.MaximumTimeQuanta;
            List<SingleBitrate> results = new List<SingleBitrate>();

            if (frequencies == null || target <= 0)
            {
                return results.ToArray();
            }

            foreach (ClockFrequency frequency in frequencies.Distinct().OrderBy(f => f))
            {
                for (uint brp = 1; brp <= limits.MaximumPrescaler; brp++)
                {
                    for (uint quanta = fromQuanta; quanta <= toQuanta; quanta++)
                    {
                        long clocksPerBit = (long)brp * quanta;
                        bool exact = (long)frequency % clocksPerBit == 0 && (long)frequency / clocksPerBit == target;
                        bool tolerated = allowTolerance && Math.Abs((double)frequency / clocksPerBit - target) * 100 / target <= tolerance;
                        if (!exact && !tolerated)
                        {
                            continue;
                        }

                        SingleBitrate result = Split(type, frequency, brp, quanta, limits, filterBy, minimumSamplePoint, maximumSamplePoint, sjw);
                        if (result != null)
                        {
                            results.Add(result);
                        }
                    }
                }
            }

            return results.ToArray();
        }

        /// <summary>
        /// The TSEG1/TSEG2 split of quanta - 1 whose sample point lies nearest the middle of the
        /// wanted range, or null where the filters refuse it. With the SJW filter on, only splits
        /// whose TSEG2 holds the SJW are candidates.
        /// </summary>
        private static SingleBitrate Split(BitrateType type, ClockFrequency frequency, uint brp, uint quanta, CalculationLimits.DataRanges limits,
            FilterOptions filterBy, double minimumSamplePoint, double maximumSamplePoint, uint sjw)
        {
            double middle = (minimumSamplePoint + maximumSamplePoint) / 2;
            bool bySjw = filterBy.HasFlag(FilterOptions.SynchronizationJumpWidth);
            uint bestTseg1 = 0;

            if (bySjw && sjw > limits.MaximumSynchronizationJumpWidth)
            {
                return null;
            }

            for (uint tseg1 = limits.MinimumTseg1; tseg1 <= limits.MaximumTseg1 && tseg1 < quanta - 1; tseg1++)
            {
                uint tseg2 = quanta - 1 - tseg1;
                if (tseg2 > limits.MaximumTseg2 || (bySjw && sjw > tseg2))
                {
                    continue;
                }
                if (bestTseg1 == 0 || Math.Abs(100.0 * (1 + tseg1) / quanta - middle) < Math.Abs(100.0 * (1 + bestTseg1) / quanta - middle))
                {
                    bestTseg1 = tseg1;
                }
            }

            if (bestTseg1 == 0)
            {
                return null;
            }

            uint bestTseg2 = quanta - 1 - bestTseg1;
            double samplePoint = 100.0 * (1 + bestTseg1) / quanta;
            if (filterBy.HasFlag(FilterOptions.SamplePoint) && (samplePoint < minimumSamplePoint || samplePoint > maximumSamplePoint))
            {
                return null;
            }

            uint resultSjw = bySjw ? sjw : Math.Min(bestTseg2, limits.MaximumSynchronizationJumpWidth);
            return new SingleBitrate(type, frequency, brp, bestTseg1, bestTseg2, resultSjw, SampleMode.OneSample);
        }
    }
}
