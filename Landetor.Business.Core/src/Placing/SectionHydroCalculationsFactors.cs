/*
 * Provides two static lookups: a correction factor chosen by number of exits from a fixed table,
 * and a pressure-drop factor read from a three-level table keyed by efficiency, tube diameter and
 * tube type. The static constructor fills the pressure-drop rows once, in ascending efficiency,
 * before either method runs. GetPressureDropFactor finds the two efficiency rows around its input
 * and interpolates linearly between them. Each row resolves diameter and then tube type, falling
 * back to its edge entries or to 0 when a key is missing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Landetor.Business.Core.Placing
{
    public static class SectionHydroCalculationsFactors
    {
        /// <summary>
        /// Indexed directly by exit count: index 2 gives 0.639, and any count of 10 or more yields
        /// the last entry, 0.408. Indices 0 and 1 both hold 1.
        /// </summary>
        private static double[] exitsFactorsTable = new double []{
            1,
            1,
            0.639,
            0.535,
            0.486,
            0.457,
            0.435,
            0.425,
            0.415,
            0.409,
            0.408            
        };

        /// <summary>
        /// Innermost level of the lookup: one drop percentage for one tube type.
        /// </summary>
        private class tubeTypePressureDrop
        {
            public double DropPercentage { get; set; }
            public int TubeType { get; set; }

            public tubeTypePressureDrop()
            {

            }

            public tubeTypePressureDrop(int type, double drop)
            {
                TubeType = type;
                DropPercentage = drop;
            }
        }

        /// <summary>
        /// Middle level: maps each tube type to its drop for a single tube diameter.
        /// </summary>
        private class tubeDiameterPressureDrop
        {
            public int TubeDiameter { get; set; }
            public Dictionary<int, tubeTypePressureDrop> TubeTypeDropList { get; private set; }

            /// <summary>
            /// Dictionary.Add throws ArgumentException if two drops share a tube type, so each type
            /// may appear only once per diameter.
            /// </summary>
            public tubeDiameterPressureDrop(int tubeDiameter, IEnumerable<tubeTypePressureDrop> drops)
            {
                TubeTypeDropList = new Dictionary<int, tubeTypePressureDrop>();
                TubeDiameter = tubeDiameter;

                foreach (var drop in drops)
                {
                    TubeTypeDropList.Add(drop.TubeType, drop);
                }
            }

            /// <summary>
            /// An unknown tube type gives 0 rather than throwing; every row built in the static
            /// constructor lists only type 6, so any other type yields 0.
            /// </summary>
            public double GetDropPercent(int tubeType)
            {
                if (TubeTypeDropList.ContainsKey(tubeType))
                {
                    return TubeTypeDropList[tubeType].DropPercentage;
                }
                else
                {
                    return 0;
                }

            } 
        }

        /// <summary>
        /// Outer level: one efficiency value with its drops keyed by tube diameter; the static list
        /// holds one of these per efficiency.
        /// </summary>
        private class efficiencyPressureDrop
        {
            public double Efficiency { get; set; }
            public Dictionary<int, tubeDiameterPressureDrop> TubeDiameterDropList { get; private set; }

            /// <summary>
            /// As with tube types, a repeated diameter makes Add throw, so each diameter appears
            /// once per efficiency.
            /// </summary>
            public efficiencyPressureDrop(double efficiency, IEnumerable<tubeDiameterPressureDrop> drops)
            {
                TubeDiameterDropList = new Dictionary<int, tubeDiameterPressureDrop>();
                Efficiency = efficiency;

                foreach (var drop in drops)
                {
                    TubeDiameterDropList.Add(drop.TubeDiameter, drop);
                }
            }

            /// <summary>
            /// An exact diameter key is used directly. Otherwise the first and last entries in the
            /// dictionary's enumeration order act as clamps: the rows add 25 first and 90 last, so
            /// diameter 20 reads the 25 entry and diameter 110 the 90 entry.
            /// </summary>
            public double GetDropPercent(int tubeDiameter, int tubeType)
            {
                if (TubeDiameterDropList.ContainsKey(tubeDiameter))
                {
                    return TubeDiameterDropList[tubeDiameter].GetDropPercent(tubeType);
                }
                else
                {
                    // First() throws on an empty dictionary, so every efficiency row needs at
                    // least one diameter.
                    KeyValuePair<int, tubeDiameterPressureDrop> first = TubeDiameterDropList.First();
                    if (tubeDiameter < first.Key)
                    {
                        return first.Value.GetDropPercent(tubeType);
                    }

                    KeyValuePair<int, tubeDiameterPressureDrop> last = TubeDiameterDropList.Last();
                    if (tubeDiameter > last.Key)
                    {
                        return last.Value.GetDropPercent(tubeType);
                    }
                    return 0;
                }

            } 
        }

        /// <summary>
        /// Filled once by the static constructor; GetPressureDropFactor scans it by index and
        /// relies on Efficiency rising from one row to the next.
        /// </summary>
        private static IList<efficiencyPressureDrop> pressureDropList;

        /// <summary>
        /// Adds eight rows with efficiencies 1 to 8 in that order, each listing diameters 25
        /// through 90 with a single type-6 drop. Within a row the drop never rises as diameter
        /// grows, and for a fixed diameter it never falls as efficiency grows.
        /// </summary>
        static SectionHydroCalculationsFactors()
        {
            pressureDropList = new List<efficiencyPressureDrop>();
            double eff1 = 1;
            efficiencyPressureDrop f;
            // Each row must be added to pressureDropList in efficiency order, or the scan in
            // GetPressureDropFactor picks the wrong neighbours.
            f = //Efficiency 1
                new efficiencyPressureDrop(eff1,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.004) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0015) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0005) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0001) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.00001) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.00001) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.00001) })});

            pressureDropList.Add(f);

            f = //Efficiency 2
                new efficiencyPressureDrop(2,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.015) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.005) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0017) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0005) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0002) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0001) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.00001) })});

            pressureDropList.Add(f);

            f = //Efficiency 3
                new efficiencyPressureDrop(3,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.05) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0105) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0035) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.001) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0005) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0001) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0001) })});

            pressureDropList.Add(f);

            f = //Efficiency 4
                new efficiencyPressureDrop(4,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.018) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.006) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.002) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0007) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0002) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0001) })});

            pressureDropList.Add(f);

            f = //Efficiency 5
                new efficiencyPressureDrop(5,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.009) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.003) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.001) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0005) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.00015) })});

            pressureDropList.Add(f);

            f = //Efficiency 6
                new efficiencyPressureDrop(6,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0125) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0045) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0015) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.00055) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0002) })});

            pressureDropList.Add(f);

            f = //Efficiency 7
                new efficiencyPressureDrop(7,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0165) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.006) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.002) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0009) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.00025) })});

            pressureDropList.Add(f);

            double eff2 = 8;
            f = //Efficiency 8
                new efficiencyPressureDrop(eff2,
                    new tubeDiameterPressureDrop[]{
                        new tubeDiameterPressureDrop(25, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),       
                        new tubeDiameterPressureDrop(32, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.1) }),
                        new tubeDiameterPressureDrop(40, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.022) }),
                        new tubeDiameterPressureDrop(50, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0075) }),
                        new tubeDiameterPressureDrop(63, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0025) }),
                        new tubeDiameterPressureDrop(75, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.001) }),
                        new tubeDiameterPressureDrop(90, new tubeTypePressureDrop[] {new tubeTypePressureDrop(6, 0.0003) })});

            pressureDropList.Add(f);
        }

        /// <summary>
        /// Example: 3 exits gives 0.535; 0 gives 1 through the explicit check, and 1 gives 1 from
        /// the table itself.
        /// </summary>
        public static double GetExitsNumberCorrectionFactor(int numberOfExits)
        {
            if (numberOfExits == 0)
                return 1;

            // Clamps large counts to the table's last value instead of indexing past its end.
            if (numberOfExits >= exitsFactorsTable.Length)
                return exitsFactorsTable.Last();

            return exitsFactorsTable[numberOfExits];
        }

        /// <summary>
        /// Scans for the first row whose Efficiency is strictly greater than the input; that row
        /// becomes upper and the one before it lower. Because the comparison is strict, an input
        /// equal to a row's efficiency makes that row lower with s1 = 0, so its value is returned
        /// exactly: efficiency 2 picks rows 2 and 3.
        /// </summary>
        public static double GetPressureDropFactor(double efficiency, int tubeDiameter, int tubeType)
        {
            efficiencyPressureDrop lower = null;
            efficiencyPressureDrop upper = null;

            for (int i = 0; i < pressureDropList.Count; i++)
            {
                var t = pressureDropList[i];
                if (efficiency < t.Efficiency)
                {
                    // i is 0 only when efficiency is below the first row's value of 1, which
                    // leaves lower null.
                    if (i > 0)
                    {
                        lower = pressureDropList[i - 1];
                    }
                    upper = pressureDropList[i];
                    break;
                }
            }

            // Efficiency of 8 or more matches no row and uses the highest row without extrapolating.
            if (lower == null && upper == null)
            {
                return pressureDropList.Last().GetDropPercent(tubeDiameter, tubeType);
            }
            // Efficiency below 1 takes the first row's value unchanged; nothing is extrapolated
            // downward.
            if (lower == null && upper != null)
            {
                return upper.GetDropPercent(tubeDiameter, tubeType);
            }

            // Both neighbours resolve diameter and tube type first, so the interpolation runs
            // between their final values.
            double lowerValue = lower.GetDropPercent(tubeDiameter, tubeType);
            double upperValue = upper.GetDropPercent(tubeDiameter, tubeType);

            // gap is nonzero as long as rows hold distinct ascending efficiencies; with the rows
            // built above, every gap is 1.
            double gap = upper.Efficiency - lower.Efficiency;
            double s1 = (efficiency - lower.Efficiency) / gap;

            double drop = upperValue - lowerValue;

            // Example: efficiency 2.5, diameter 40, type 6 gives lower 0.0017 and upper 0.0035, so
            // s1 = 0.5 and the result is 0.0017 + 0.0018 * 0.5 = 0.0026.
            double result = lowerValue + drop * s1;

            return result;
        }
    }
}
