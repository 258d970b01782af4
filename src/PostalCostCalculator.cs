/*
 * Looks up postage prices in fixed weight-band tables, one table per PostalType. Each instance
 * built by the private constructor is one band: an inclusive range of whole grams and its integer
 * cost. CalculateCost normalises the weight and asks GetPostalPrices for a freshly built list of
 * bands for the chosen type. It then returns the cost of the single band that contains the weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaldeZo
{
    public class PostalCostCalculator
    {
        /// <summary>
        /// Lower bound of the band in grams, inclusive; each band starts one gram after the
        /// previous band ends.
        /// </summary>
        private double StartWeight { get; set; }
        /// <summary>
        /// Upper bound of the band in grams, inclusive.
        /// </summary>
        private double EndWeight { get; set; }
        /// <summary>
        /// Price for any weight inside the band, widened to double when CalculateCost returns it.
        /// </summary>
        private int Cost { get; set; }

        /// <summary>
        /// Leaves all three band values at zero; an instance made this way is never part of a price
        /// table.
        /// </summary>
        public PostalCostCalculator()
        {
            
        }

        /// <summary>
        /// Only the tables in GetPostalPrices create bands.
        /// </summary>
        private PostalCostCalculator(double startWeight, double endWeight, int cost)
        {
            StartWeight = startWeight;
            EndWeight = endWeight;
            Cost = cost;
        }

        /// <summary>
        /// ประเภทของการส่ง/จับลงทะเบียน
        /// </summary>
        public enum PostalType
        {
            /// <summary>
            /// ไปรษณีย์ธรรมดา
            /// </summary>
            Letter,
            /// <summary>
            /// จับลงทะเบียน
            /// </summary>
            RegisteredLetter,
            /// <summary>
            /// จับไม่ลงทะเบียน (ตอบรับ)
            /// </summary>
            cerifiedLetter,
            /// <summary>
            /// ไปรษณีย์ด่วนพิเศษ
            /// </summary>
            EMS
        };

        /// <summary>
        /// Zero, negative and fractional weights below 1 g all take the first band. For example,
        /// 0.3 g sent as Letter costs 3, and an EMS item of 1000.2 g rounds up to 1001 and costs
        /// 82.
        /// </summary>
        public static double CalculateCost(double weight, PostalType shippingType)
        {
            // ถ้าน้ำหนักน้อยกว่า 1 กรัม ให้เรียกผ่าน method นี้เท่านั้น มิงั้นอาจจะ Exception เพราะ ไม่มี if ใน method นี้ คำนวนค่าส่งไม่เจอ
            if (weight < 1) { weight = 1; }
            // A started gram counts whole, so 20.5 g falls in the band from 21 g.
            weight = Math.Ceiling(weight);

            // The bands leave gaps between whole grams (20 to 21), so the ceiling step is what
            // lets Single find a match. Single throws InvalidOperationException when no band
            // contains the weight: above 2000 g for the three letter types, above 20000 g for EMS,
            // and for any PostalType value outside the four handled cases.
            var cost = GetPostalPrices(shippingType).Single(c => c.StartWeight <= weight && c.EndWeight >= weight).Cost;

            return cost;
        }

        /// <summary>
        /// Builds a new list on every call, with bands in ascending order of weight.
        /// </summary>
        private static List<PostalCostCalculator> GetPostalPrices(PostalType shippingType)
        {
            List<PostalCostCalculator> postalFees = new List<PostalCostCalculator>();

            switch (shippingType)
            {
                // Each registered band costs 13 more than the Letter band of the same weight, for
                // example 16 against 3 up to 20 g.
                case PostalType.RegisteredLetter:

                    postalFees.Add(new PostalCostCalculator(1, 20, 16));
                    postalFees.Add(new PostalCostCalculator(21, 100, 18));
                    postalFees.Add(new PostalCostCalculator(101, 250, 22));
                    postalFees.Add(new PostalCostCalculator(251, 500, 28));
                    postalFees.Add(new PostalCostCalculator(501, 1000, 38));
                    postalFees.Add(new PostalCostCalculator(1001, 2000, 58));

                    break;
                // Each band here costs 3 more than the RegisteredLetter band of the same weight.
                case PostalType.cerifiedLetter:

                    postalFees.Add(new PostalCostCalculator(1, 20, 19));
                    postalFees.Add(new PostalCostCalculator(21, 100, 21));
                    postalFees.Add(new PostalCostCalculator(101, 250, 25));
                    postalFees.Add(new PostalCostCalculator(251, 500, 31));
                    postalFees.Add(new PostalCostCalculator(501, 1000, 41));
                    postalFees.Add(new PostalCostCalculator(1001, 2000, 61));

                    break;
                // Six bands covering 1 to 2000 g, priced from 3 up to 45.
                case PostalType.Letter:

                    postalFees.Add(new PostalCostCalculator(1, 20, 3));
                    postalFees.Add(new PostalCostCalculator(21, 100, 5));
                    postalFees.Add(new PostalCostCalculator(101, 250, 9));
                    postalFees.Add(new PostalCostCalculator(251, 500, 15));
                    postalFees.Add(new PostalCostCalculator(501, 1000, 25));
                    postalFees.Add(new PostalCostCalculator(1001, 2000, 45));

                    break;
                // From 1000 g upward the bands are 500 g wide. Starting at the 501 g band, each
                // price steps 15 up to 3000 g, 20 up to 5000 g, 25 up to 8000 g and 30 up to 10000
                // g. It then jumps 42 into the 10001 g band and steps 15 again up to 20000 g.
                case PostalType.EMS:

                    postalFees.Add(new PostalCostCalculator(1, 20, 32));
                    postalFees.Add(new PostalCostCalculator(21, 100, 37));
                    postalFees.Add(new PostalCostCalculator(101, 250, 42));
                    postalFees.Add(new PostalCostCalculator(251, 500, 52));
                    postalFees.Add(new PostalCostCalculator(501, 1000, 67));
                    postalFees.Add(new PostalCostCalculator(1001, 1500, 82));
                    postalFees.Add(new PostalCostCalculator(1501, 2000, 97));
                    postalFees.Add(new PostalCostCalculator(2001, 2500, 112));
                    postalFees.Add(new PostalCostCalculator(2501, 3000, 127));
                    postalFees.Add(new PostalCostCalculator(3001, 3500, 147));
                    postalFees.Add(new PostalCostCalculator(3501, 4000, 167));
                    postalFees.Add(new PostalCostCalculator(4001, 4500, 187));
                    postalFees.Add(new PostalCostCalculator(4501, 5000, 207));
                    postalFees.Add(new PostalCostCalculator(5001, 5500, 232));
                    postalFees.Add(new PostalCostCalculator(5501, 6000, 257));
                    postalFees.Add(new PostalCostCalculator(6001, 6500, 282));
                    postalFees.Add(new PostalCostCalculator(6501, 7000, 307));
                    postalFees.Add(new PostalCostCalculator(7001, 7500, 332));
                    postalFees.Add(new PostalCostCalculator(7501, 8000, 357));
                    postalFees.Add(new PostalCostCalculator(8001, 8500, 387));
                    postalFees.Add(new PostalCostCalculator(8501, 9000, 417));
                    postalFees.Add(new PostalCostCalculator(9001, 9500, 447));
                    postalFees.Add(new PostalCostCalculator(9501, 10000, 477));
                    postalFees.Add(new PostalCostCalculator(10001, 10500, 519));
                    postalFees.Add(new PostalCostCalculator(10501, 11000, 534));
                    postalFees.Add(new PostalCostCalculator(11001, 11500, 549));
                    postalFees.Add(new PostalCostCalculator(11501, 12000, 564));
                    postalFees.Add(new PostalCostCalculator(12001, 12500, 579));
                    postalFees.Add(new PostalCostCalculator(12501, 13000, 594));
                    postalFees.Add(new PostalCostCalculator(13001, 13500, 609));
                    postalFees.Add(new PostalCostCalculator(13501, 14000, 624));
                    postalFees.Add(new PostalCostCalculator(14001, 14500, 639));
                    postalFees.Add(new PostalCostCalculator(14501, 15000, 654));
                    postalFees.Add(new PostalCostCalculator(15001, 15500, 669));
                    postalFees.Add(new PostalCostCalculator(15501, 16000, 684));
                    postalFees.Add(new PostalCostCalculator(16001, 16500, 699));
                    postalFees.Add(new PostalCostCalculator(16501, 17000, 714));
                    postalFees.Add(new PostalCostCalculator(17001, 17500, 729));
                    postalFees.Add(new PostalCostCalculator(17501, 18000, 744));
                    postalFees.Add(new PostalCostCalculator(18001, 18500, 759));
                    postalFees.Add(new PostalCostCalculator(18501, 19000, 774));
                    postalFees.Add(new PostalCostCalculator(19001, 19500, 789));
                    postalFees.Add(new PostalCostCalculator(19501, 20000, 804));
                    
                    break;
                // Any other value returns an empty list, which makes CalculateCost throw.
                default:

                    break;
            }

            return postalFees;
        }
    }
}
